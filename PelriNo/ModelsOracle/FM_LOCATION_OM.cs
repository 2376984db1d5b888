/*
 * Holds a location lookup row of five strings; LOCN_CODE has the same string type as LOCN_CODE in
 * BAL_FORM_DETL and OP_RX_DETL.
 */
namespace PelriNo.Models
{
    public class FM_LOCATION_OM
    {
        public string LOCN_CODE { get; set; }
        public string LOCN_DESC { get; set; }
        public string LOCN_DEPT { get; set; }
        public string LOCN_DEPT_REF { get; set; }
        public string ACOMMENTS { get; set; }
    }
}
