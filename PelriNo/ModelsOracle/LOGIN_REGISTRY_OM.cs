/*
 * Holds one session row for a PATNO under a decimal SEQNO. Both timestamps are nullable, so either
 * may be absent, and client details such as IP_ADDRESS and BROWSER_INFO are plain strings.
 */
using System;

namespace PelriNo.Models
{
    public class LOGIN_REGISTRY_OM
    {
        public decimal SEQNO { get; set; }
        public string PATNO { get; set; }
        public DateTime? LOGIN_DATETIME { get; set; }
        public DateTime? LOGOUT_DATETIME { get; set; }
        public string DEVICE_LOGIN { get; set; }
        public string SESSION_ID { get; set; }
        public string IP_ADDRESS { get; set; }
        public string BROWSER_INFO { get; set; }
        public string PLATFORM_INFO { get; set; }
    }
}
