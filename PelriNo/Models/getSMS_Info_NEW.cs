/*
 * Holds one record with a nullable SEQID and strings for everything else. MOBILE_NO, MOBILE_INPAT
 * and MOBILE are three independent values, and DRUG_STATUS is text here.
 */
using System;

namespace PelriNo.Models
{
    public class getSMS_Info_NEW
    {
        public Nullable<int> SEQID { get; set; }
        public string PATNO { get; set; }
        public string P_NAT_CODE { get; set; }
        public string MOBILE_NO { get; set; }
        public string MOBILE_INPAT { get; set; }
        public string NAME { get; set; }
        public string LOCATION { get; set; }
        public string MOBILE { get; set; }
        public string DRUG_STATUS { get; set; }
    }
}
