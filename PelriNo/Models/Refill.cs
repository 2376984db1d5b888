/*
 * Defines a refill drug row and a wrapper that pairs one MEDICATION_REFILL_ORDER_OM with its list
 * of REFILL_DRUG_OM rows, so both travel together.
 */
using System.Collections.Generic;

namespace PelriNo.Models
{
    public class REFILL_DRUG_OM
    {
        /// <summary>
        /// long here, while REFILL_SMSDETAILS declares SEQID as int.
        /// </summary>
        public long SEQID { get; set; }
        public string PRESCRIPTION_ID { get; set; }
        public string DRUG_CODE { get; set; }
        public string ITEM_ID { get; set; }
        public decimal AUTO_ID { get; set; }
        /// <summary>
        /// decimal? like the statuses in REFILL_DRUG_AUDIT_OM; null means no status was assigned.
        /// </summary>
        public decimal? DRUG_STATUS { get; set; }
        public string CANCEL_REASON { get; set; }
        public string PHARMACY_NAME { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public string DRUG_RABET_DESCRIPTION { get; set; }
    }

    public class Submit_Medication_OrderandDrug
    {
        public MEDICATION_REFILL_ORDER_OM MEDICATION_REFILL_ORDER { get; set; }
        /// <summary>
        /// The class never creates this list, so it stays null until assigned and callers must
        /// check before iterating.
        /// </summary>
        public List<REFILL_DRUG_OM> REFILL_DRUG { get; set; }
    }

}
