/*
 * Holds one record of text fields plus a decimal SURVEY_ID and a non-nullable DATE_SUBMITTED,
 * which read 0 and DateTime.MinValue when never set.
 */
using System;

namespace PelriNo.Models
{
  public  class Get_Survey_Data
    { 

        public decimal SURVEY_ID { get; set; }
        public string PATNO { get; set; }
        public string APPT_DATE { get; set; }
        public string APPT_TIME { get; set; }
        public string DOCTOR_NAME { get; set; }
        public string CLINIC_NAME { get; set; }
        public DateTime DATE_SUBMITTED { get; set; }
        /// <summary>
        /// PATIENT_AGE is text, so comparing ages needs parsing first.
        /// </summary>
        public string PATIENT_AGE { get; set; }
        public string GENDER { get; set; }
        public string COMMENTS { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string SATISFACTION { get; set; }
    }
}
