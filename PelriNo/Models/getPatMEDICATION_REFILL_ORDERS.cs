/*
 * Holds one record whose number is SEQNO rather than SEQID, with nullable int ids and CITY, two
 * nullable dates, and text fields such as days and STATUS.
 */
using System;

namespace PelriNo.Models
{
    public class getPatMEDICATION_REFILL_ORDERS
    {
        public Nullable<int> SEQNO { get; set; }
        public string PATNO { get; set; }
        public string NAME { get; set; }
        public Nullable<DateTime> ORDER_DATE_TIME { get; set; }
        /// <summary>
        /// days is a string, so any day count must be parsed before arithmetic.
        /// </summary>
        public string days { get; set; }
        public string STATUS { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        public Nullable<DateTime> REFILL_DATE_TIME { get; set; }
        public Nullable<int> CITY { get; set; }
        public string LOCATION { get; set; }
        public Nullable<int> REQUEST_ID { get; set; }
        public string PICKUP_LOCATION { get; set; }
        public string city_eng { get; set; }
    }
}
