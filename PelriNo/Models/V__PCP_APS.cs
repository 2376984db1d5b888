/*
 * Holds a clinic's code, name and APMS_CLINIC like PATIENT_CLINIC_OM, plus INPUT_DATETIME as a
 * string and LOAD_UPD_DATE as DateTime?.
 */
using System;

namespace PelriNo.Models
{
    public class V__PCP_APS_OM
    {
        public string CLINIC_CODE { get; set; }
        public string CLINIC_NAME { get; set; }
        public string APMS_CLINIC { get; set; }
        public string INPUT_DATETIME { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
    }
}
