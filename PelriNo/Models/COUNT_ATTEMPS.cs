/*
 * Pairs a PATNO with an int count that defaults to 0 and a nullable date.
 */
using System;

namespace PelriNo.Models
{
    public class COUNT_ATTEMPS
    {
        public string PATNO { get; set; }
        public int ATTEMPS { get; set; }
        public DateTime? DATE_ATTEMP { get; set; }
    }
}
