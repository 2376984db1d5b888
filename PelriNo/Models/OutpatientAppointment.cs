/*
 * Defines REFILLORDER, a flat record of a refill order with city names, location, contact numbers,
 * status and timestamps. Every member is a string, so values such as ORDER_DATE_TIME and
 * REFILL_DATE_TIME get no parsing or format check, and whatever text is assigned is kept.
 */
using System;

namespace PelriNo.Models
{
    public class REFILLORDER
    {
        public String CITY { get; set; }
        public String CITY_ARAB { get; set; }
        public String CITY_ENG { get; set; }
        public String COLLECTION_DATE { get; set; }
        public String LOCATION { get; set; }
        public String LOC_ARDESC { get; set; }
        public String LOC_DESC { get; set; }
        public String MOBILE_NO_1 { get; set; }
        public String MOBILE_NO_2 { get; set; }
        public String ORDER_DATE_TIME { get; set; }
        public String ORDER_STATUS { get; set; }
        public String PATNO { get; set; }
        public String PICKUP_LOCATION { get; set; }
        public String REFILL_DATE_TIME { get; set; }
        public String REQUEST_ID { get; set; }
        public String SEQID { get; set; }
        public String STATUS { get; set; }
    }
}
