/*
 * Holds one flat record in which every field is a string except LOAD_UPD_DATE, the only typed
 * date, which is null when not set.
 */
using System;

namespace PelriNo.Models
{
    public class Clinic_Info
    {
        public string HEALTH_CENTER { get; set; }
        public string CLINIC_NAME { get; set; }
        public string LATEST_SRL_NO { get; set; }
        /// <summary>
        /// LATEST_SRL_DATE, INPUT_DATE and INPUT_TIME are text, so sorting or comparing them works
        /// on characters, not on time values.
        /// </summary>
        public string LATEST_SRL_DATE { get; set; }
        public string PRINT_SRL_NO { get; set; }
        public string OVERBOOK_FLAG { get; set; }
        public string BLOCKING_FLAG { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string CLINIC_ID { get; set; }
        public string CLINIC_PARAMS { get; set; }
        public string CLINIC_NAME_ARAB { get; set; }
        public Nullable<DateTime> LOAD_UPD_DATE { get; set; }
        public string SYSTEM_NO { get; set; }
        public string HC_CODE { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string BLOCKING_FLAG_1 { get; set; }
        public string HEALTH_CNTR_ARAB { get; set; }
    }
}
