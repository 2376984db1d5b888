/*
 * Holds one record whose TEST_VALUE, MIN_TEST_VALUE and MAX_TEST_VALUE are nullable ints, so a
 * fractional value cannot be stored, and a range check must first handle null in any of the three.
 */
using System;

namespace PelriNo.Models
{
    public class OBX_CDR
    {
        public string ORDER_NO { get; set; }
        public string PATIENT_NO { get; set; }
        public string TEST_CODE { get; set; }
        public Nullable<int> TEST_VALUE { get; set; }
        public string TEST_UNIT { get; set; }
        public Nullable<int> MIN_TEST_VALUE { get; set; }
        public Nullable<int> MAX_TEST_VALUE { get; set; }
        public string TEST_STATUS { get; set; }
        public string TEST_GRP_CODE { get; set; }
        public Nullable<int> TEST_LOC { get; set; }
        public Nullable<System.DateTime> ORDER_DATE { get; set; }
    }
}
