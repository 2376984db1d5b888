/*
 * Holds one record with a non-nullable decimal ACCESS_ID that reads 0 when unset, nullable
 * LAST_LOGIN and USERCREATION_DATE dates, and a nullable decimal USER_LOCATION.
 */
using System;

namespace PelriNo.Models
{
    public class REFILL_USER_ACCESS_OM
    {
        public decimal ACCESS_ID { get; set; }
        public string EMPLOYEE_ID { get; set; }
        public string EMPLOYEE_NAME { get; set; }
        public string ROLE { get; set; }
        public Nullable<DateTime> LAST_LOGIN { get; set; }
        public string USERCREATEDBY { get; set; }
        public Nullable<DateTime> USERCREATION_DATE { get; set; }
        public string HOSPITAL_CODE { get; set; }
        public Nullable<decimal> USER_LOCATION { get; set; }
    }
}
