/*
 * Carries a record whose three timestamps appear twice, as nullable DateTime values and as S_
 * strings.
 */
using System;

namespace PelriNo.Models
{
    public class CONTROL_DRUGS
    {
        public Nullable<int> REQ_ID { get; set; }
        public Nullable<DateTime> REQ_DATETIME { get; set; }
        public string DR_CODE { get; set; }
        public string DR_NAME { get; set; }
        public string ORDER_NO { get; set; }
        public string ITEM_NO { get; set; }
        public string MRN { get; set; }
        public string ITEM_STATUS { get; set; }
        public string RHAP_FLAG { get; set; }
        public string DRUG_NAME { get; set; }
        public Nullable<DateTime> LAST_DATETIME { get; set; }
        public Nullable<DateTime> RHAP_PROC_DATETIME { get; set; }
        /// <summary>
        /// The S_ strings are independent of their DateTime counterparts; nothing converts between
        /// them, so they can disagree, or one can be null while the other is set.
        /// </summary>
        public string S_LAST_DATETIME { get; set; }
        public string S_RHAP_PROC_DATETIME { get; set; }
        public string S_REQ_DATETIME { get; set; }
    }
}
