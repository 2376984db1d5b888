/*
 * Holds a pharmacist row of four strings; PHARM_CODE has the same string type as PHARM_CODE in the
 * prescription rows.
 */
namespace PelriNo.Models
{
    public class FM_PHARMACIST_OM
    {
        public string PHARM_CODE { get; set; }
        public string PHARM_NAME { get; set; }
        public string PHARM_INIT { get; set; }
        public string PHARM_PASS { get; set; }
    }
}
