/*
 * Holds one record in which ORDER_DATE is a nullable DateTime, while ORDER_TIME and
 * CUSTOM_ORD_DATE are strings set separately from it.
 */
using System;

namespace PelriNo.Models
{
    public class OBR_CDR
    {
        public string PROC_CODE { get; set; }
        public string TEST_CODE { get; set; }
        public string REQ_DOCTOR_CODE { get; set; }
        public string ACCESSION_NO { get; set; }
        public string ORDER_NO { get; set; }
        public Nullable<DateTime> ORDER_DATE { get; set; }
        public string ORDER_TIME { get; set; }
        public string ORDER_STATUS { get; set; }
        public string PATIENT_NO { get; set; }
        public string CUSTOM_ORD_DATE { get; set; }
        /// <summary>
        /// ARROW_DIR and TEXTCOLOR are plain strings, and no set of allowed values is defined here.
        /// </summary>
        public string ARROW_DIR { get; set; }
        public string TEXTCOLOR { get; set; }
    }
}
