/*
 * Pairs a PATNO with one clinic's CLINIC_CODE, CLINIC_NAME and APMS_CLINIC, all kept as plain
 * strings.
 */
namespace PelriNo.Models
{
    public class PATIENT_CLINIC_OM
    {
        public string PATNO { get; set; }
        public string CLINIC_CODE { get; set; }
        public string CLINIC_NAME { get; set; }
        public string APMS_CLINIC { get; set; }
    }
}
