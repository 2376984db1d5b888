/*
 * Defines medical report request rows, request-type lookups and Med_Report_CVA visit rows.
 * Med_Report_CVA is the only class with logic: OAPPT_DATE reformats an eight-character APPT_DATE
 * for display. All other members are plain auto-properties.
 */
using System;

namespace PelriNo.Models
{
    public class MedReport_REQUEST
    {
        public long? SEQID { get; set; }
        public long? REQ_NO { get; set; }
        public long? FINNO { get; set; }
        public string MRN { get; set; }
        public long? STATUS_ID { get; set; }
        public long? REPORT_TYPE { get; set; }
        public long? NID { get; set; }
        /// <summary>
        /// Unlike the long? members, REQ_DATE is not nullable, so an unset value reads as
        /// DateTime.MinValue; REQ_DATE2 is a separate string.
        /// </summary>
        public DateTime REQ_DATE { get; set; }
  
        public long? REQ_REASON { get; set; }
        public string REQ_SOURCE { get; set; }
        public string VISIT_TYPE { get; set; }
        public string VISIT_DETAILS { get; set; }
        public string REP_TYPE_ARDESC { get; set; }
        public string REP_TYPE_ENDESC { get; set; }
        public string REP_STATUS_ARDESC { get; set; }
        public string REP_STATUS_ENDESC { get; set; }
        public string REQ_DATE2 { get; set; }
        public string REJECTED_REASON { get; set; }
        public string Req_Res_ARDESC { get; set; }
        public string Req_Res_DESC { get; set; }
        public long? SEQID_FILE { get; set; }
        public long? DELETED { get; set; }
        public String TEXTCOLOR { get; set; }
        public string ARROW_DIR { get; set; }
        public bool ISVIEW { get; set; }
    }
    public class MED_REPORT_REQ_TYPES
    {
        public int ID { get; set; }
        public string ENG_DESC { get; set; }
        public string AR_DSC { get; set; }
    }
    public class Med_Report_CVA
    {
        public String HEALTH_CNTR_NAME { get; set; }
        public String Health_Center { get; set; }
        public String CLINIC_NAME { get; set; }
        /// <summary>
        /// ID is a long, and REQ_NO and Leave_Days are ints, all non-nullable, so missing values
        /// read as 0.
        /// </summary>
        public long ID { get; set; }
        public String APPT_DATE { get; set; }
        /// <summary>
        /// Rebuilds the value from APPT_DATE on every read by joining characters 6–7, 4–5 and 0–3
        /// with slashes, so "abcdefgh" becomes "gh/ef/abcd". Null, empty or any length other than 8
        /// gives an empty string, and the length check keeps each Substring in range. The
        /// characters themselves are not checked, so any eight characters pass.
        /// </summary>
        public string OAPPT_DATE {
            get { if (!string.IsNullOrEmpty(APPT_DATE) && APPT_DATE.Length == 8) {
                    return APPT_DATE.Substring(6, 2) + "/" + APPT_DATE.Substring(4, 2) + "/" + APPT_DATE.Substring(0, 4);
                } else { return ""; }
            }
        }
        public String PAT_LOC_FACILITY { get; set; }
        public String PAT_LOC_POINT_OF_CARE { get; set; }
        public String FIN_NUMBER { get; set; }
        public String Doctor_Code { get; set; }
        public String Doctor_Name { get; set; }
        public int Leave_Days { get; set; }
        public String APPT_TIME { get; set; }
        public int REQ_NO { get; set; }
        public String ENCOUNTER_ID_NUMBER { get; set; }
        public String MRN { get; set; }
        public String VISITINFOID { get; set; }
        public String VISITINFO { get; set; }
        public String VISITINFOMOB { get; set; }
    }
}
