/*
 * Holds one record that pairs a string OTP_VALUE with a nullable OTP_DATETIME, which reads null
 * when unset.
 */
using System;

namespace PelriNo.Models
{
    public class OTP_AUTHENTICATION
    {
        public Nullable<int> SEQNO { get; set; }
        public string NID { get; set; }
        public string OTP_VALUE { get; set; }
        public Nullable<System.DateTime> OTP_DATETIME { get; set; }
    }
}
