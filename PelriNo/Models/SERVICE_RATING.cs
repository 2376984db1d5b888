/*
 * Stores one rating with a string ID, PATNO, RATINGS text, an optional DATETIME and a free
 * COMMENT. RATINGS is a string, so no numeric range is enforced.
 */
using System;

namespace PelriNo.Models
{
    public class SERVICE_RATING_OM
    {
        public string ID { get; set; }

        public string PATNO { get; set; }

        public string RATINGS { get; set; }

        public DateTime? DATETIME { get; set; }

        public string COMMENT { get; set; }
    }
}
