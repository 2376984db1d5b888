/*
 * Carries one flat row joining a person's names, an encounter, leave dates and counts, doctor
 * fields and forwarding fields. ENC_DATE, STARTDATE, ENDDATE and DISCHARGE_DATE are DateTime?,
 * while ARRIVAL_TIME stays a string. The class does no date arithmetic, so NOOFDAYS is whatever
 * was loaded. A STARTDATE of the 1st and an ENDDATE of the 5th do not make it 5 or 4 here.
 */
using System;

namespace PelriNo.Models
{
    public class VIEW_SICKLEAVEDETAILS1_OM
    {
        public string PATNO { get; set; }
        public string FAMILY_NAME { get; set; }
        public string GIVEN_NAME { get; set; }
        /// <summary>
        /// ENC_ID is a string, unlike the decimal? SICKLEAVEDETLS_ID below.
        /// </summary>
        public string ENC_ID { get; set; }
        public string ARRIVAL_TIME { get; set; }
        public DateTime? ENC_DATE { get; set; }
        public string SYSTEM_NO { get; set; }
        public string CLINIC_CODE { get; set; }
        public string INOUT { get; set; }
        public string HOSPITAL_CODE { get; set; }
        public string DISPOSAL_CODE { get; set; }
        /// <summary>
        /// DOCTOR_CODE and DOCTORCODE are two separate properties that can hold different values.
        /// </summary>
        public string DOCTOR_CODE { get; set; }
        public DateTime? ENDDATE { get; set; }
        public decimal? NOOFDAYS { get; set; }
        public string REMARKS { get; set; }
        public string OTHER { get; set; }
        /// <summary>
        /// These flag-like fields are strings, so their encoding passes through unchanged.
        /// </summary>
        public string FOLLOWUPBEFORE { get; set; }
        public string APPROVALSL { get; set; }
        public string CANNOTTREATED { get; set; }
        public string PPDISABILITY { get; set; }
        public DateTime? STARTDATE { get; set; }
        public string EXTENDABLE { get; set; }
        /// <summary>
        /// PRINTED and PRINTCOUNT are decimal?, so null differs from 0.
        /// </summary>
        public decimal? PRINTED { get; set; }
        public decimal? PRINTCOUNT { get; set; }
        public DateTime? DISCHARGE_DATE { get; set; }
        public string DOCTORCODE { get; set; }
        public decimal? SICKLEAVEDETLS_ID { get; set; }
        public string HEALTH_CENTER_CODE { get; set; }
        public string DOCTORNAME { get; set; }
        public string SPECIALTY_1 { get; set; }
        public string POSITION_ { get; set; }
        /// <summary>
        /// Forwarding fields are plain strings with no link enforced between FORWARDEDFROM and
        /// FORWARDEDTO.
        /// </summary>
        public string MFORWARDE { get; set; }
        public string FORWARDEDFROM { get; set; }
        public string FORWARDEDTO { get; set; }
    }
}
