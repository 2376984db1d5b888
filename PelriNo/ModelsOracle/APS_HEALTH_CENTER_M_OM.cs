/*
 * Holds one health center row as strings, apart from the nullable LOAD_UPD_DATE. OVERBOOK_FLAG,
 * BLOCKING_FLAG and VALDN_FLAGS are plain text with no checks on their values.
 */
using System;

namespace PelriNo.Models
{
    public class APS_HEALTH_CENTER_M_OM
    {
        public string HEALTH_CENTER { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string OVERBOOK_FLAG { get; set; }
        public string BLOCKING_FLAG { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string VALDN_FLAGS { get; set; }
        public string HEALTH_CNTR_ARAB { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        public string SYSTEM_NO { get; set; }
        public string HC_CODE { get; set; }
    }
}
