/*
 * Holds one patient row with a CLINIC_CODE and ten numbered ALT_HCENTER_CODE slots, all as plain
 * strings with no logic.
 */
using System;

namespace PelriNo.Models
{
    public class PCP_PATIENT_DETL
    {
        public string PATNO { get; set; }
        public string CLINIC_CODE { get; set; }
        public string RANK_EX { get; set; }
        /// <summary>
        /// These are numbered slots rather than a list, so code must name each one, and any slot
        /// not assigned stays null.
        /// </summary>
        public string ALT_HCENTER_CODE_1 { get; set; }
        public string ALT_HCENTER_CODE_2 { get; set; }
        public string ALT_HCENTER_CODE_3 { get; set; }
        public string ALT_HCENTER_CODE_4 { get; set; }
        public string ALT_HCENTER_CODE_5 { get; set; }
        public string ALT_HCENTER_CODE_6 { get; set; }
        public string ALT_HCENTER_CODE_7 { get; set; }
        public string ALT_HCENTER_CODE_8 { get; set; }
        public string ALT_HCENTER_CODE_9 { get; set; }
        public string ALT_HCENTER_CODE_10 { get; set; }
        public string INPUT_BY { get; set; }
        public string user_name { get; set; }
        /// <summary>
        /// INPUT_DATETIME is a string while LOAD_UPD_DATE is a nullable DateTime, so comparing the
        /// two needs conversion first.
        /// </summary>
        public string INPUT_DATETIME { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
    }
}
