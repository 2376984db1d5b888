/*
 * Carries one detail row with quantities, twelve SIG_CODES slots, status codes and processing
 * flags, under PATNUM. Many fields repeat in PD_BAL_FORM_DETL_OM with the same name and type.
 * These include DRUG_CODE, RX_QTY, DISP_QTY, RX_ITEM_ID and OP_RX_SEQ_NO. Dates split two ways:
 * EXPIRY_DATE, FILL_DATE, FILL_TIME, INPUT_DATE and INPUT_TIME are strings, while LOAD_UPD_DATE
 * and both *_PROCESS_DATETIME fields are DateTime?.
 */
using System;

namespace PelriNo.Models
{
    public class PD_OP_RX_DETL_OM
    {
        public string PATNUM { get; set; }
        
        public string RX_ID { get; set; }
        public string LOCN_CODE { get; set; }
        public string DRUG_CODE { get; set; }
        public string EXPIRY_DATE { get; set; }
        /// <summary>
        /// RX_QTY and DISP_QTY are separate int? values; no remaining quantity is computed here.
        /// </summary>
        public int? RX_QTY { get; set; }
        public int? DISP_QTY { get; set; }
        public string INV_UPDATE_FLAG { get; set; }
        /// <summary>
        /// short? limits NO_OF_DAYS to 32767; null is distinct from 0.
        /// </summary>
        public short? NO_OF_DAYS { get; set; }
        public string SIG_CODES_1 { get; set; }
        public string SIG_CODES_2 { get; set; }
        public string SIG_CODES_3 { get; set; }
        public string SIG_CODES_4 { get; set; }
        public string SIG_CODES_5 { get; set; }
        public string SIG_CODES_6 { get; set; }
        public string SIG_CODES_7 { get; set; }
        public string SIG_CODES_8 { get; set; }
        public string SIG_CODES_9 { get; set; }
        public string SIG_CODES_10 { get; set; }
        public string SIG_CODES_11 { get; set; }
        public string SIG_CODES_12 { get; set; }
        public string PRESCRIBER_CODE { get; set; }
        public string DEPT_NO { get; set; }
        public string PHARM_CODE { get; set; }
        public string E_CODE { get; set; }
        public string S_CODE { get; set; }
        public string RX_STATUS { get; set; }
        public string FILL_DATE { get; set; }
        public string FILL_TIME { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string RX_ITEM_ID { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        /// <summary>
        /// Each string flag sits beside a DateTime? time, but nothing here sets the two together,
        /// so a flag can be set with a null time.
        /// </summary>
        public string RDE_PROCESS_FLAG { get; set; }
        public DateTime? RDE_PROCESS_DATETIME { get; set; }
        public string RDS_RECV_FLAG { get; set; }
        public DateTime? RDS_PROCESS_DATETIME { get; set; }
        public decimal? OP_RX_SEQ_NO { get; set; }
    }
}
