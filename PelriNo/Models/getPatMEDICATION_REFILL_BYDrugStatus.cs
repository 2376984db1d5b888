/*
 * Holds one record of public properties with no logic. The numeric fields are nullable ints and
 * two of the dates are nullable DateTime values, while REFILL_DATE_TIME, OrderTime and days are
 * text.
 */
using System;

namespace PelriNo.Models
{
    public class getPatMEDICATION_REFILL_BYDrugStatus
    {
        public string LOC_DESC { get; set; }
        public string MASTER_LOC { get; set; }
        public string NAME { get; set; }
        public string OrderTime { get; set; }
        public string days { get; set; }
        public string STATUS { get; set; }
        public string city_eng { get; set; }
        public Nullable<int> SEQID { get; set; }
        public string PATNO { get; set; }
        public Nullable<int> ORDER_STATUS { get; set; }
        public Nullable<DateTime> ORDER_DATE_TIME { get; set; }
        public Nullable<DateTime> COLLECTION_DATE { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        /// <summary>
        /// REFILL_DATE_TIME is a string here but a nullable DateTime in
        /// MEDICATION_REFILL_ORDER_Info and getPatMEDICATION_REFILL_ORDERS, so moving a value
        /// between these types needs formatting or parsing.
        /// </summary>
        public string REFILL_DATE_TIME { get; set; }
        public Nullable<int> CITY { get; set; }
        public string LOCATION { get; set; }
        public Nullable<int> REQUEST_ID { get; set; }
        public string PICKUP_LOCATION { get; set; }
        public Nullable<int> SOURCE_REFILL { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public string PHARMACY_NAME { get; set; }
        public string SOURCE_REFILL_DESC { get; set; }
    }
}
