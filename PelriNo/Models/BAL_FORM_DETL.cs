/*
 * Holds one prescription balance row as settable properties with no logic. Quantities are nullable
 * ints while dates and times stay strings, so any arithmetic or date comparison happens in calling
 * code.
 */
using System;

namespace PelriNo.Models
{
    public class BAL_FORM_DETL
    {
        public string PATNUM { get; set; }
        public string RX_ITEM_ID { get; set; }
        public string LOCN_CODE { get; set; }
        public string LOCN_DESC { get; set; }
        public string DRUG_CODE { get; set; }
        /// <summary>
        /// Quantity and refill counts are nullable, so a missing value reads as null, and
        /// arithmetic on it is null too: 30 - null gives null unless callers coalesce.
        /// </summary>
        public int? RX_QTY { get; set; }
        public int? DISP_QTY { get; set; }
        public string DISP_LOC { get; set; }
        public int? NO_REFILL { get; set; }
        public int? BAL_QTY { get; set; }
        public string RX_STATUS { get; set; }
        public string PRESCRIBER_CODE { get; set; }
        public string PHARM_CODE { get; set; }
        /// <summary>
        /// These are twelve numbered string slots rather than a collection, so code that fills or
        /// reads them must name each one.
        /// </summary>
        public string SIG_CODES_1 { get; set; }
        public string SIG_CODES_2 { get; set; }
        public string SIG_CODES_3 { get; set; }
        public string SIG_CODES_4 { get; set; }
        public string SIG_CODES_5 { get; set; }
        public string SIG_CODES_6 { get; set; }
        public string SIG_CODES_7 { get; set; }
        public string SIG_CODES_8 { get; set; }
        public string SIG_CODES_9 { get; set; }
        public string SIG_CODES_10 { get; set; }
        public string SIG_CODES_11 { get; set; }
        public string SIG_CODES_12 { get; set; }
        public string ISSUE_DATE { get; set; }
        /// <summary>
        /// Unlike the quantities, SEQ_NO is a plain int, so it reads 0 when never set.
        /// </summary>
        public int SEQ_NO { get; set; }
        public string BAL_FORM_COMMENT { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_TIME { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
    }
}
