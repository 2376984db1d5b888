/*
 * Pairs a nullable decimal ID with a DESCRIPTION string.
 */
using System;

namespace PelriNo.Models
{
    public class LOOKUP_REFILL_SOURCE_OM
    {
        public Decimal? ID { get; set; }
        public string DESCRIPTION { get; set; }
    }
}
