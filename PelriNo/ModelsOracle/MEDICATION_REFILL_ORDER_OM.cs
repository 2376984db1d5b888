/*
 * Holds one refill order for a PATNO. The ids, ORDER_STATUS, CITY and SOURCE_REFILL are nullable
 * longs, so any lookup by them must handle null first.
 */
using System;

namespace PelriNo.Models
{
    public class MEDICATION_REFILL_ORDER_OM
    {
        public Int64? SEQID { get; set; }
        public string PATNO { get; set; }
        /// <summary>
        /// This is a nullable long while LOOKUP_ORDER_STATUS.ID is a non-nullable int, so matching
        /// the two needs a null check and a cast.
        /// </summary>
        public Int64? ORDER_STATUS { get; set; }
        public DateTime? ORDER_DATE_TIME { get; set; }
        public DateTime? COLLECTION_DATE { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        public DateTime? REFILL_DATE_TIME { get; set; }
        public Int64? CITY { get; set; }
        public string LOCATION { get; set; }
        public Int64? REQUEST_ID { get; set; }
        public string PICKUP_LOCATION { get; set; }
        public Int64? SOURCE_REFILL { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public string PHARMACY_NAME { get; set; }
    }
}
