/*
 * Holds one nursing station row; its cycle and date fields are strings, and only NS_BEDS is
 * numeric.
 */
using System;

namespace PelriNo.Models
{
    public class FM_NURSING_STATION_OM
    {
        public string NSTN_CODE { get; set; }
        public string NS_AREA { get; set; }
        public string NS_SERV { get; set; }
        public string NS_START_FILL { get; set; }
        public string NS_FILL_CYCLE { get; set; }
        public string NS_FILL_DATE { get; set; }
        public string NS_START_MAR { get; set; }
        public string NS_DIST_CYCLE { get; set; }
        public string NS_MAR_DATE { get; set; }
        public string NS_LBD { get; set; }
        /// <summary>
        /// Int16? allows at most 32767 beds, or null when unset.
        /// </summary>
        public Int16? NS_BEDS { get; set; }
    }
}
