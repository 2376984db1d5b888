/*
 * Carries one P_SCALE string for a PATNO, with a non-nullable SCALE_DATETIME that reads
 * DateTime.MinValue until set.
 */
using System;

namespace PelriNo.Models
{
    public class PAIN_SCALE_OM
    {
        public string PATNO { get; set; }
        public string P_SCALE { get; set; }
        public DateTime SCALE_DATETIME { get; set; }
    }
}
