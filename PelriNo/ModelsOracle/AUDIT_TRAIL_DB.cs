/*
 * Holds timestamped TYPE, KEY and VALUE strings under a decimal ID; DATETIME is nullable.
 */
using System;

namespace PelriNo.Models
{
    public class AUDIT_TRAIL_DB
    {
        public decimal ID { get; set; }
        public DateTime? DATETIME { get; set; }
        public string TYPE { get; set; }
        public string KEY { get; set; }
        public string VALUE { get; set; }
    }
}
