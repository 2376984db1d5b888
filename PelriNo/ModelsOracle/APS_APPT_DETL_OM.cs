/*
 * Holds one appointment row as settable properties with no logic, carrying health center and
 * clinic name fields next to the appointment columns. Every member except the nullable
 * LOAD_UPD_DATE is a string, including times, counts and serial numbers.
 */
using System;

namespace PelriNo.Models
{
    public class APS_APPT_DETL_OM
    {
        /// <summary>
        /// VISITDATETIME is text, so ordering appointments by it only works if every value uses one
        /// fixed-width format.
        /// </summary>
        public string VISITDATETIME { get; set; }
        public string PATNO { get; set; }
        public string FAMILY_CODE { get; set; }
        public string DOCTOR_ID { get; set; }
        public string DATE_ID { get; set; }
        public string APPT_MADE_BY { get; set; }
        public string APPT_MADE_ON { get; set; }
        public string APPT_TYPE { get; set; }
        public string ARRIVAL_TIME { get; set; }
        public string ENTRY_TIME { get; set; }
        public string EXIT_TIME { get; set; }
        public string CN_PULLED_VH { get; set; }
        public string REFER_SOURCE { get; set; }
        public string ARRIVAL_CODE { get; set; }
        public string DISPOSAL_CODE { get; set; }
        public string ELIGIBILITY { get; set; }
        public string ELIG_EXPIRY { get; set; }
        public string SPONSOR { get; set; }
        public string DOC_INITIATED { get; set; }
        public string DAILY_DOCTOR_SES { get; set; }
        public string APPT_TIME { get; set; }
        /// <summary>
        /// NO_OF_SLOTS and SERIAL_NO are strings, so numeric checks or sums need parsing, and "10"
        /// sorts before "9" as text.
        /// </summary>
        public string NO_OF_SLOTS { get; set; }
        public string SERIAL_NO { get; set; }
        public string TELEPH_NO { get; set; }
        public string APPT_TIME_ID { get; set; }
        public string TRANSFER_FLAG { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string HEALTH_CNTR_ARAB { get; set; }
        public string CLINIC_NAME { get; set; }
        public string CLINIC_NAME_ARAB { get; set; }
        public string ARROW_DIR { get; set; }
    }
}
