/*
 * Holds one record whose numbers are mostly decimals. SEQID and AUTO_ID are non-nullable and read
 * 0 when unset, while SEQID_1, CITY, REQUEST_ID, ORDER_STATUS and DRUG_STATUS are nullable.
 */
using System;

namespace PelriNo.Models
{
    public class getPatMEDICATION_REFILL_ORDER_ALL
    {
        public decimal SEQID { get; set; }
        public string PATNO { get; set; }
        public Nullable<decimal> ORDER_STATUS { get; set; }
        public Nullable<DateTime> ORDER_DATE_TIME { get; set; }
        public Nullable<DateTime> COLLECTION_DATE { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        public Nullable<DateTime> REFILL_DATE_TIME { get; set; }
        public Nullable<decimal> CITY { get; set; }
        public string LOCATION { get; set; }
        public Nullable<decimal> REQUEST_ID { get; set; }
        public Nullable<decimal> SEQID_1 { get; set; }
        public string PRESCRIPTION_ID { get; set; }
        public string DRUG_CODE { get; set; }
        public string ITEM_ID { get; set; }
        /// <summary>
        /// Converting these decimals to the int? fields of REFILL_DRUG_Info needs an explicit cast,
        /// which throws OverflowException for a value above int.MaxValue, such as 3000000000.
        /// </summary>
        public decimal AUTO_ID { get; set; }
        public Nullable<decimal> DRUG_STATUS { get; set; }
        public string CANCEL_REASON { get; set; }
        public string PHARMACY_NAME { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public int ID { get; set; }
        public string STATUS { get; set; }
        /// <summary>
        /// PHARMATAL_DRUG_STATUS, STATUS and STATUS_ARABIC are independent strings beside the
        /// numeric DRUG_STATUS, and nothing derives one from another.
        /// </summary>
        public string PHARMATAL_DRUG_STATUS { get; set; }
        public string STATUS_ARABIC { get; set; }
    }
}
