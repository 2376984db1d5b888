/*
 * Holds one submission row for a STAFF_ID under a decimal FMS_ID. DATE_SUBMITTED is non-nullable,
 * while the other dates and EXAM_SCORE are strings that need parsing.
 */
using System;

namespace PelriNo.Models
{
    public class FMS_DATA_OM
    {
        public decimal FMS_ID { get; set; }
        public string STAFF_ID { get; set; }
        public DateTime DATE_SUBMITTED { get; set; }
        public string HIRING_DATE { get; set; }
        public string MOBILE_NUMBER { get; set; }
        public string COMMENTS { get; set; }
        public string CONTRACT_END_DATE { get; set; }
        public string EXAM_SCORE { get; set; }
    }
}
