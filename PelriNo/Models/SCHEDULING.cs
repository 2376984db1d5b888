/*
 * Holds one record of public properties with no logic. Available is a plain bool and reads false
 * unless set; the dates and SCHED_ID are nullable, and the remaining fields are strings.
 */
using System;

namespace PelriNo.Models
{
 public class SCHEDULING
    {
        public Nullable<int> SCHED_ID { get; set; }
        public Nullable<DateTime> APPT_DATE { get; set; }
        public string HOSPITAL { get; set; }
        public string CLINIC_CODE { get; set; }
        public string DR_CODE { get; set; }
        public string START_TIME { get; set; }
        public string END_TIME { get; set; }
        public string SLOT_GAP { get; set; }
        public string BLOCK_FLAG { get; set; }
        public string GENDER { get; set; }
        public bool Available { get; set; }
        /// <summary>
        /// APPTDATE and APPTDATE_D are strings kept apart from the typed APPT_DATE; nothing keeps
        /// the three in step.
        /// </summary>
        public string APPTDATE { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string DOCTOR_NAME { get; set; }
        public string HIS_CODE { get; set; }
        public string DAILY_DOCTOR_SES { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// DoctorName and DOCTOR_NAME are two independent properties, as are DR_CODE and
        /// DOCTOR_CODE.
        /// </summary>
        public string DoctorName { get; set; }
        public string Date_Sched { get; set; }
        public string ClinicName { get; set; }
        public string CER_LOC { get; set; }
        public Nullable<int> ID { get; set; }
        public string START_TIME_D { get; set; }
        public string APPTDATE_D { get; set; }
        public string CLINIC_TYPE { get; set; }
    }
}
