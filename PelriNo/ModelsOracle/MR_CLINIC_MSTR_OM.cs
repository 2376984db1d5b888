/*
 * Holds clinic code and name strings with a nullable LOAD_UPD_DATE.
 */
using System;

namespace PelriNo.Models
{
    public class MR_CLINIC_MSTR_OM
    {
        public string CLINIC_CODE { get; set; }
        public string CLINIC_NAME { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
    }
}
