/*
 * Holds one record with nullable int ids and a nullable int DRUG_STATUS, plus string fields.
 * STATUS and STATUS_ARABIC are separate text, and nothing here maps DRUG_STATUS to either of them.
 */
using System;

namespace PelriNo.Models
{
    public class REFILL_DRUG_Info
    {
        public Nullable<int> SEQID { get; set; }
        public string PRESCRIPTION_ID { get; set; }
        public string DRUG_CODE { get; set; }
        public string ITEM_ID { get; set; }
        public Nullable<int> AUTO_ID { get; set; }
        public Nullable<int> DRUG_STATUS { get; set; }
        public string CANCEL_REASON { get; set; }
        public string PHARMACY_NAME { get; set; }
        public string PHARMACIST_EMP { get; set; }
        public string STATUS { get; set; }
        public string STATUS_ARABIC { get; set; }
        public string DRUG_DESC { get; set; }
    }
}
