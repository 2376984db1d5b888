/*
 * Carries one audit record: a decimal ID, an optional timestamp, and three free-text strings for
 * type, key and value.
 */
using System;

namespace PelriNo.Models
{
    public class AUDIT_TRAIL_OM
    {

        public decimal ID { get; set; }
        public DateTime? DATETIME { get; set; }
        public String TYPE { get; set; }
        public String KEY { get; set; }
        public String VALUE { get; set; }
    }
}
