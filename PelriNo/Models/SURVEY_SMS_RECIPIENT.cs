/*
 * Holds one recipient row with mobile number, message text, batch and sequence ids, and a nullable
 * DATE_SENT.
 */
using System;

namespace PelriNo.Models
{
    public class SURVEY_SMS_RECIPIENT_OM
    {
        public string PATNO { get; set; }
        public string DATE_ID { get; set; }
        public string DOCTOR_ID { get; set; }
        public string APPT_TIME { get; set; }
        public string MOBILE_NO { get; set; }
        public DateTime? DATE_SENT { get; set; }
        public string SMS_MESSAGE { get; set; }
        public string BATCH_ID { get; set; }
        /// <summary>
        /// SEQ_ID is a non-nullable decimal, so an unset value reads 0.
        /// </summary>
        public decimal SEQ_ID { get; set; }
        /// <summary>
        /// decimal? keeps an unset state (null) apart from 0.
        /// </summary>
        public decimal? HAS_SUBMITTED { get; set; }
    }
}
