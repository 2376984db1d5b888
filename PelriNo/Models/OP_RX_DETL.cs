/*
 * Holds one prescription line as settable properties. The upper-case columns come first, followed
 * by mixed-case fields such as Color, IsChecked, IsCheckboxEnabled and the camel-cased quantities.
 * Nothing is computed or validated here, so every derived value depends entirely on whoever sets
 * it.
 */
using System;

namespace PelriNo.Models
{
    public class OP_RX_DETL
    {
        public string PATNUM { get; set; }
        public string RX_ID { get; set; }
        public string LOCN_CODE { get; set; }
        public string LOCN_DESC { get; set; }
        public string DRUG_CODE { get; set; }
        public string DRUG_DESC { get; set; }
        public string BRAND { get; set; }
        public string EXPIRY_DATE { get; set; }
        /// <summary>
        /// These quantities are nullable: a row without a value holds null, and a difference such
        /// as RX_QTY - DISP_QTY is null if either side is null.
        /// </summary>
        public int? RX_QTY { get; set; }
        public int? DISP_QTY { get; set; }
        public string INV_UPDATE_FLAG { get; set; }
        public int? NO_OF_DAYS { get; set; }
        /// <summary>
        /// Twelve numbered string slots, each addressed by its own name.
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
        public string PRESCRIBER_CODE { get; set; }
        public string DEPT_NO { get; set; }
        public string PHARM_CODE { get; set; }
        public string E_CODE { get; set; }
        public string S_CODE { get; set; }
        public string RX_STATUS { get; set; }
        public string FILL_DATE { get; set; }
        public string FILL_TIME { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string RX_ITEM_ID { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        public string ExpiredWithBalance { get; set; }
        public string RX_START { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// These are plain bools, so both read false on a newly created instance.
        /// </summary>
        public bool IsChecked { get; set; }

        public bool IsCheckboxEnabled { get; set; }
        public string ISSUE_DATE { get; set; }
        public string ACTUAL_EXPIRY_FLAG { get; set; }
        public string WITHIN_90DAYS_EXPIRY_FLAG { get; set; }
        /// <summary>
        /// These day counts are nullable, so null means unset and is distinct from 0.
        /// </summary>
        public int? DUEDATETOREQUEST { get; set; }
        public string REFILLVALIDITY { get; set; }
        public int? REFILLVALIDITY_DAYS { get; set; }
        public int? numOfDaysNow { get; set; }
        public int? BALANCE_QTY { get; set; }

        /// <summary>
        /// These mixed-case nullable counters have no code here linking them to RX_QTY, DISP_QTY or
        /// BALANCE_QTY, so keeping them in step is the job of whoever sets them.
        /// </summary>
        public int? rxQuantity { get; set; }
        public int? totalDispense { get; set; }
        public int? quantiyPerDay { get; set; }
        public int? totalDays { get; set; }
        public string EXPIRY_DATE_2 { get; set; }
    }
}
