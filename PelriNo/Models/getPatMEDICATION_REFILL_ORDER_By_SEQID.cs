/*
 * Holds one record with a non-nullable decimal SEQID, which reads 0 when never set, nullable
 * decimal CITY and REQUEST_ID values, and nullable DateTime order and refill times.
 */
using System;

namespace PelriNo.Models
{
    public class getPatMEDICATION_REFILL_ORDER_By_SEQID
    {
        /// <summary>
        /// LOC_DESC, MASTER_LOC, PICKUP_LOCATION and LOCATION are four separate strings, and
        /// nothing links them.
        /// </summary>
        public string LOC_DESC { get; set; }
        public string MASTER_LOC { get; set; }
        public string PICKUP_LOCATION { get; set; }
        public decimal SEQID { get; set; }
        public string PATNO { get; set; }
        public string NAME { get; set; }
        public Nullable<System.DateTime> ORDER_DATE_TIME { get; set; }
        public string STATUS { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        public Nullable<System.DateTime> REFILL_DATE_TIME { get; set; }
        public Nullable<decimal> CITY { get; set; }
        public string LOCATION { get; set; }
        public Nullable<decimal> REQUEST_ID { get; set; }
        public string city_eng { get; set; }
    }
}
