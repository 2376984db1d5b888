/*
 * Models lab results as a two-level tree. Each MAIN_LAB_OBR holds header data for one order plus a
 * LABDETL list of DETL_LAB_OBX rows, each row holding an observation text, value, units and
 * reference range. LABTEXT wraps a single text field. Both levels repeat REQ_ID, MRN and
 * SPECIMEN_SOURCE, and fields such as TEXTCOLOR, COLOR and ARROW_DIR sit beside the raw data as
 * plain strings.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
    public class LABTEXT
    {
        public String Labtext { get; set; }
    }
    public class MAIN_LAB_OBR
    {
        public int REQ_ID { get; set; }
        public string MRN { get; set; }
        public string PLACER_ORDNO_IDEN { get; set; }
        public string UNIVERSAL_SERV_IDEN_IDEN { get; set; }
        public string UNIVERSAL_SERV_IDEN_TEXT { get; set; }
        public string OBS_DATETIME { get; set; }
        public string SPECIMEN_RECEIVED_DATETIME { get; set; }
        public string RSULT_RPORT_STATUS_DATETIME { get; set; }
        public string DIAGNOSIS_SERV_SECT_ID { get; set; }
        public string RESULT_STATUS { get; set; }
        public string PARENT_RESULT { get; set; }
        public string QT_START_DATETIME { get; set; }
        public string QT_PRIORITTY { get; set; }
        public string ACCESSION_NO { get; set; }
        public string ACCESSION_NO_DISPLAY { get; set; }
        public string STATUS { get; set; }
        public string TEST_NAME { get; set; }
        public string SPECIMEN_SOURCE { get; set; }
        public bool IS_MICRO_SPEC { get; set; }
        /// <summary>
        /// Null until a caller assigns a list, so readers must check before iterating.
        /// </summary>
        public List<DETL_LAB_OBX> LABDETL { get; set; }
        public String TEXTCOLOR { get; set; }
        public string ARROW_DIR { get; set; }
        /// <summary>
        /// Stored separately from OBS_DATETIME; nothing splits or joins them, so all three must be
        /// filled together.
        /// </summary>
        public String OBS_DATE { get; set; }
        public String OBS_TIME { get; set; }
    }
    public class DETL_LAB_OBX
    {
        public int REQ_ID { get; set; }
        public string MRN { get; set; }
        public string SET_ID { get; set; }
        public string OBS_TEXT { get; set; }
        public string VALUE_TYPE { get; set; }
        public string UNITS_NAME { get; set; }
        public string REF_RANGE { get; set; }
        /// <summary>
        /// OBS_VALUE and OBS_VALUE_D are both strings, and neither is derived from the other.
        /// </summary>
        public string OBS_VALUE { get; set; }
        public string OBS_VALUE_D { get; set; }
        public string ABNORMAL_FLAGS { get; set; }
        public String DATETIME_OBSERVATION { get; set; }
        public String COMMENTS { get; set; }
        public string SPECIMEN_SOURCE { get; set; }
        public String COLOR { get; set; }
        public int OBR_ID { get; set; }
        public bool COMMENT_TESTNAME { get; set; }
        public bool REPORT_TESTVALUE { get; set; }
    }
}
