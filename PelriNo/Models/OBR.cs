/*
 * Holds one record with a nullable REQ_ID and string fields; OBS_DATETIME is text, not a DateTime,
 * so ordering by it compares characters.
 */
using System;

namespace PelriNo.Models
{
   public class OBR
    {
        public Nullable<int> REQ_ID { get; set; }
        public string PLACER_ORDNO_IDEN { get; set; }
        public string ORD_PROVIDER_ID { get; set; }
        public string FILLER_FIELD_1 { get; set; }
        public string OBS_DATETIME { get; set; }
        public string RESULT_STATUS { get; set; }
        public string MRN { get; set; }
    }
}
