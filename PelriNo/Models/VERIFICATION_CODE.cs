/*
 * Stores a code issued for a PATNO, with nullable added and expiry times. Nothing here compares
 * DATE_EXPIRED to the current time.
 */
using System;

namespace PelriNo.Models
{
    public class VERIFICATION_CODE_OM
    {
        public decimal SEQNO { get; set; }
        public string PATNO { get; set; }
        public string VERIFICATION_CODE1 { get; set; }
        public DateTime? DATE_ADDED { get; set; }
        public DateTime? DATE_EXPIRED { get; set; }
    }
}
