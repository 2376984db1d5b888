/*
 * Holds one rating row; ID and RATINGS are strings, so sorting or averaging ratings requires
 * parsing them first.
 */
using System;

namespace PelriNo.Models
{
    public class SERVICE_RATING1
    {
        public string ID { get; set; }
        public string PATNO { get; set; }
        public string RATINGS { get; set; }
        public DateTime? DATETIME { get; set; }
        public string COMMENT { get; set; }
    }
}
