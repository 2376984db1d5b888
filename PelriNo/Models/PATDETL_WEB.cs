/*
 * Holds a PATNO with its PAT_PASSWORD, EMAIL and a REGISTRATION_DATE that stays null until a date
 * is assigned.
 */
using System;

namespace PelriNo.Models
{
    public class PATDETL_WEB_OM
    {
        public string PATNO { get; set; }

        public string PAT_PASSWORD { get; set; }
        public string EMAIL { get; set; }
        public DateTime? REGISTRATION_DATE { get; set; }
    }
}
