/*
 * Carries one DRUG_CODE's descriptive, classification and dosing fields as strings, with only
 * DRUG_STATUS, IV_VOL and DOSE_SIZE typed as numbers. Strength and volume are strings, each with a
 * separate unit string. A value such as "500" and its unit come in as two fields that the caller
 * must join. The IS_* flags and VERIFIED are strings rather than bool, so their stored encoding
 * passes through unchanged.
 */
namespace PelriNo.Models
{
    public class PHARMATAL_DRUG_MAIN_OM
    {
        public string DRUG_CODE { get; set; }
        public string DRUG_NAME_GENERIC { get; set; }
        public string DRUG_FORM { get; set; }
        public string DRUG_TYPE { get; set; }
        public string DRUG_STRENGTH { get; set; }
        public string DRUG_UNIT_OF_STRENGTH { get; set; }
        public string DRUG_VOLUME { get; set; }
        public string DRUG_UNIT_OF_VOLUME { get; set; }
        public string UNIT { get; set; }
        public string ROUTE { get; set; }
        public string INVENTORY_ID { get; set; }
        public string THERAPEUTIC_CLASS1_ID { get; set; }
        public string THERAPEUTIC_CLASS2_ID { get; set; }
        public string IS_NARCOTIC_MEDICATION { get; set; }
        public string IS_SCHEDULE_MEDICATION { get; set; }
        public string IS_CHEMO { get; set; }
        public string PREGNANCYCATEGORYID { get; set; }
        public string IS_OTC { get; set; }
        public string DRUG_GROUP_ID { get; set; }
        public string IS_PREPARATION { get; set; }
        /// <summary>
        /// Same decimal? type as DRUG_STATUS in REFILL_DRUG_OM and the old and new status fields in
        /// REFILL_DRUG_AUDIT_OM.
        /// </summary>
        public decimal? DRUG_STATUS { get; set; }
        public string VERIFIED { get; set; }
        public string VERIFIED_BY { get; set; }
        /// <summary>
        /// Both durations are strings, so no numeric range is enforced.
        /// </summary>
        public string MAX_DURATION_OP { get; set; }
        public string MAX_DURATION_IP { get; set; }
        public string UNIT_IP { get; set; }
        public string IV_UNIT { get; set; }
        public string IV_FILL { get; set; }
        /// <summary>
        /// int? so an absent value stays null rather than 0.
        /// </summary>
        public int? IV_VOL { get; set; }
        public int? DOSE_SIZE { get; set; }

    }
}
