/*
 * Holds one formulary drug row as settable properties with no logic. Numeric limits are nullable,
 * so missing values read as null, and every flag and code is an unchecked string.
 */
namespace PelriNo.Models
{
    public class FM_FORMULARY_OM
    {
        public string DRUG_CODE { get; set; }
        public string DRUG_GROUP { get; set; }
        public int? DOSE_SIZE { get; set; }
        /// <summary>
        /// Ten numbered short? slots; a short holds at most 32767, and comparing a dose with a null
        /// slot yields false, so 5 &lt;= null is false.
        /// </summary>
        public short? MAX_DOSE_1 { get; set; }
        public short? MAX_DOSE_2 { get; set; }
        public short? MAX_DOSE_3 { get; set; }
        public short? MAX_DOSE_4 { get; set; }
        public short? MAX_DOSE_5 { get; set; }
        public short? MAX_DOSE_6 { get; set; }
        public short? MAX_DOSE_7 { get; set; }
        public short? MAX_DOSE_8 { get; set; }
        public short? MAX_DOSE_9 { get; set; }
        public short? MAX_DOSE_10 { get; set; }
        public string APPROVED { get; set; }
        public string BRAND { get; set; }
        public string DRUG_FORM { get; set; }
        public string OP_AUTO { get; set; }
        public string OP_ISSUE { get; set; }
        /// <summary>
        /// Six numbered label string slots, each addressed by its own name.
        /// </summary>
        public string OP_LABEL_ATTS_1 { get; set; }
        public string OP_LABEL_ATTS_2 { get; set; }
        public string OP_LABEL_ATTS_3 { get; set; }
        public string OP_LABEL_ATTS_4 { get; set; }
        public string OP_LABEL_ATTS_5 { get; set; }
        public string OP_LABEL_ATTS_6 { get; set; }
        public string IP_AUTO { get; set; }
        public string ROUTE { get; set; }
        public string THERAP { get; set; }
        /// <summary>
        /// INV_CODE and IV_VOL are nullable ints, while the nearby IV_UNIT and IV_FILL are strings.
        /// </summary>
        public int? INV_CODE { get; set; }
        public string CHARGE_CODE { get; set; }
        public string IV_UNIT { get; set; }
        public string IV_FILL { get; set; }
        public int? IV_VOL { get; set; }
        public string DRUG_TYPE { get; set; }
        public string OTC_FLAG { get; set; }
    }
}
