/*
 * Holds one record of public properties with no logic. SEQID is a non-nullable long and
 * ISRAMADANTIME a plain bool, so when unset they read 0 and false; the other numbers and dates are
 * nullable and read null.
 */
using System;

namespace PelriNo.Models
{
    public class MEDICATION_REFILL_ORDER_Info
    {
        public string ARROW_DIR { get; set; }
        public long SEQID { get; set; }
        public string PATNO { get; set; }
        public Nullable<int> ORDER_STATUS { get; set; }
        public Nullable<System.DateTime> ORDER_DATE_TIME { get; set; }
        public Nullable<System.DateTime> COLLECTION_DATE { get; set; }
        public string MOBILE_NO_1 { get; set; }
        public string MOBILE_NO_2 { get; set; }
        public Nullable<System.DateTime> REFILL_DATE_TIME { get; set; }
        public Nullable<int> CITY { get; set; }
        public string LOCATION { get; set; }
        /// <summary>
        /// REQUEST_ID is a nullable long here, while the other refill types in this namespace
        /// declare it as int? or decimal?, so copying it between them needs an explicit cast.
        /// </summary>
        public Nullable<long> REQUEST_ID { get; set; }
        public string PICKUP_LOCATION { get; set; }
        public Nullable<int> SOURCE_REFILL { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public string PHARMACY_NAME { get; set; }
        public string CITY_ENG { get; set; }
        public string CITY_ARAB { get; set; }
        public string LOC_DESC { get; set; }
        public string LOC_ARDESC { get; set; }
        public string STATUS { get; set; }
        public bool ISRAMADANTIME { get; set; }
    }
}
