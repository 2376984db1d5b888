/*
 * Holds one nurse station row. It is declared in PelriNo.Models despite its folder, so callers
 * need no extra using directive.
 */
using System;

namespace PelriNo.Models
{
    public class ADK_NS_MSTR_OM
    {
        /// <summary>
        /// This is a byte, so only codes from 0 to 255 fit.
        /// </summary>
        public byte HOSP_CODE { get; set; }
        public string NURSE_STATION { get; set; }
        public string BUILDING { get; set; }
        public string NS_DESCRIP1 { get; set; }
        public string NS_DESCRIP2 { get; set; }
        public string PHONE_EXT { get; set; }
        public string AVAIL_STATUS { get; set; }
        public string AVAIL_STAT_DATE { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        public DateTime? ODATE_AVAIL_STAT { get; set; }
    }
}
