/*
 * Holds one flat record of public get/set properties with no logic: ids and dates are nullable, so
 * a missing value reads as null, while times, codes and names are plain strings. Nothing links the
 * fields to each other, so the code that fills the object decides whether they agree.
 */
using System;

namespace PelriNo.Models
{
   public class APPOINTMENT
    {
        public Nullable<int> APPT_ID { get; set; }
        public string MRN { get; set; }
        public Nullable<int> SCHED_ID { get; set; }
        /// <summary>
        /// APPT_DATE is a typed date, and APPTDATE below is a separate string; setting one does not
        /// change the other.
        /// </summary>
        public Nullable<System.DateTime> APPT_DATE { get; set; }
        public string APPT_TIME { get; set; }
        public string APPT_MADE_BY { get; set; }
        public Nullable<System.DateTime> APPT_MADE_ON { get; set; }
        public string APPT_STATUS { get; set; }
        public string RHAP_FLAG { get; set; }
        public Nullable<System.DateTime> RHAP_PROC_DATETIME { get; set; }
        public Nullable<System.DateTime> APPT_DATE_1 { get; set; }
        public string APPT_TIME_1 { get; set; }
        public string APPTDATE { get; set; }
        public string APPTMADE_ON { get; set; }
        public string PAT_LOC_PERSON_LOC { get; set; }
        public string PAT_LOC_POINT_OF_CARE { get; set; }
        public string PAT_LOC_BUILDING { get; set; }
        public string PAT_LOC_FACILITY { get; set; }
        public string CLINIC_CODE { get; set; }
        public string HIS_CODE { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string DOCTOR_NAME { get; set; }
        public string DAILY_DOCTOR_SES { get; set; }
        public string CLINIC_TYPE { get; set; }
    }
}
