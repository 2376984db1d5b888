/*
 * Holds a PATNO with a string CANCELLED value and a nullable date; no format is enforced.
 */
using System;

namespace PelriNo.Models
{
    public class COUNT_CANCEL_DENTAL
    {
        public string PATNO { get; set; }
        public string CANCELLED { get; set; }
        public DateTime? CANCELLED_DATE { get; set; }
    }
}
