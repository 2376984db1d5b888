/*
 * Holds one DRUG_STATUS change for AUTO_ID made by EMPNO at MODIFY_DATE. Both statuses are
 * decimal?, so null differs from 0.
 */
using System;

namespace PelriNo.Models
{
    public class REFILL_DRUG_AUDIT_OM
    {   
       public decimal ID { get; set; }
       public decimal? AUTO_ID { get; set; }
       public string EMPNO { get; set; }
       public decimal? OLD_DRUG_STATUS { get; set; }
       public decimal? NEW_DRUG_STATUS { get; set; }
       public DateTime? MODIFY_DATE { get; set; }
    }
}
