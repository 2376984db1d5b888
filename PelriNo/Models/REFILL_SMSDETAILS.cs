/*
 * Tracks up to two sends for an AUTOID and SEQID pair. Each send has a nullable date and a sender
 * id that stay null until set.
 */
using System;

namespace PelriNo.Models
{
    public class REFILL_SMSDETAILS
    {
		public int AUTOID { get; set; }
		public int SEQID { get; set; }
		public DateTime? FIRST_SMS_DATE { get; set; }
        public DateTime? SECOND_SMS_DATE { get; set; }
		public string FIRST_SMS_EMPID { get; set; }
		public string SECOND_SMS_EMPID { get; set; }

    }
}
