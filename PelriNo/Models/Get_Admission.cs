/*
 * Holds one flat record of public properties. REQ_ID is a non-nullable long, so an unassigned
 * REQ_ID reads 0 and cannot be told apart from a real 0. REQ_NO is nullable and reads null when
 * unset.
 */
using System;

namespace PelriNo.Models
{
    public class Get_Admission
    {
        public string MRN { get; set; }
        public long REQ_ID { get; set; }
        /// <summary>
        /// ADMIT_DATETIME is a string, not a DateTime, so comparing dates needs parsing first.
        /// </summary>
        public string ADMIT_DATETIME { get; set; }
        public string Account_Status { get; set; }
        public string Serv_Facility { get; set; }
        public string PAT_TYPE { get; set; }
        /// <summary>
        /// The given name, family name and id number groups with prefixes ADMDR_, RDR_ and ADR_ are
        /// separate, and nothing checks that a group is filled completely.
        /// </summary>
        public string ADMDR_Giv_Name { get; set; }
        public string ADMDR_FAM_NAME { get; set; }
        public string ADMDR_ID_NO { get; set; }
        public string ADMIT_SOURCE { get; set; }
        public string HOSP_SERVICES { get; set; }
        public string RDR_GIV_NAME { get; set; }
        public string RDR_FAM_NAME { get; set; }
        public string RDR_ID_NO { get; set; }
        public string ADR_GIV_NAME { get; set; }
        public string ADR_FAM_NAME { get; set; }
        public string ADR_ID_NO { get; set; }
        public string ADM_TYPE { get; set; }
        public string PAT_LOC_Building { get; set; }
        public string PAT_LOC_PERSON_LOC_TYPE { get; set; }
        public string PAT_LOC_FACILITY { get; set; }
        public string PAT_LOC_BED { get; set; }
        public string PAT_LOC_ROOM { get; set; }
        public string ENCOUNTER_ID_NUMBER { get; set; }
        public string TRIGGER_EVENT { get; set; }
        public Nullable<long> REQ_NO { get; set; }
        public string PAT_LOC_POINT_OF_CARE { get; set; }
    }
}
