/*
 * Carries one wide record for a PATNO. It merges clinic and health-centre fields with personal,
 * contact, eligibility and identity fields. Several dates are stored more than once in different
 * forms. Date of birth, for example, appears as P_DOB, P_DOB_8, ODATE_DOB, DATE_OF_BIRTH and
 * DOB_HIJ. Registration, eligibility expiry and renewal follow the same pattern. The class never
 * keeps these copies in step, so readers must pick one form and use it consistently. Its only
 * logic is the computed FullName.
 */
using System;

namespace PelriNo.Models
{
    public class PI_PAT_DETL_1_AND_2
    {
        /// <summary>
        /// These clinic fields overlap in name with PATIENT_CLINIC_OM and V__PCP_APS_OM, such as
        /// CLINIC_CODE and APMS_CLINIC.
        /// </summary>
        public string HIS_CODE { get; set; }
        public string RABET_CODE { get; set; }
        public string CLINIC_CODE { get; set; }
        public string SYSTEM_NO { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string HEALTH_CNTR_ARAB { get; set; }
        public string BLOCKING_FLAG { get; set; }
        public string RABET_LIVE { get; set; }
        public string APMS_CLINIC { get; set; }
        public string PRIME_HC_CODE { get; set; }
        public string PATNO { get; set; }
        /// <summary>
        /// String form of the registration date; P_REG_DATE_8, ODATE_REG and REGISTRATION_DATE hold
        /// the same date in other forms with no link between them.
        /// </summary>
        public string P_REG_DATE { get; set; }
        public string S_CODE { get; set; }
        public string E_CODE { get; set; }
        public string P_FAM_NAME { get; set; }
        public string P_GIVEN { get; set; }
        public string P_FATHER { get; set; }
        public string P_GFATHER { get; set; }
        public string P_ADDR_1 { get; set; }
        public string P_ADDR_2 { get; set; }
        public string P_ADDR_3 { get; set; }
        public string P_PHONE { get; set; }
        public string P_TITLE { get; set; }
        public string VIP_CODE { get; set; }
        public string RISK_FACTOR { get; set; }
        public string P_SEX { get; set; }
        public string P_NAT_CODE { get; set; }
        /// <summary>
        /// String date of birth; P_DOB_8, ODATE_DOB, DATE_OF_BIRTH and DOB_HIJ are separate copies
        /// that may disagree.
        /// </summary>
        public string P_DOB { get; set; }
        public string P_TREATMENT_TYPE { get; set; }
        public string P_M_STATUS { get; set; }
        /// <summary>
        /// String eligibility expiry; P_EL_EXP_8, ODATE_EL_EXP and ELIG_EXPIRY_DATE are its other
        /// forms.
        /// </summary>
        public string P_EL_EXP { get; set; }
        public string P_REG_HOSP { get; set; }
        public string P_REG_DEPT { get; set; }
        public string F_CODE { get; set; }
        public string P_PL_BORN_PROV { get; set; }
        public string P_PL_BORN_TOWN { get; set; }
        public string P_REL_CODE { get; set; }
        public string P_CON_NAME { get; set; }
        public string P_CON_ADDR_1 { get; set; }
        public string P_CON_ADDR_2 { get; set; }
        public string P_CON_ADDR_3 { get; set; }
        public string P_CON_PHONE { get; set; }
        public string P_CON_REL { get; set; }
        public string P_MSD_CLERK_ID { get; set; }
        public string P_SOUNDXB { get; set; }
        public string P_SOUNDXC { get; set; }
        public string P_SOUNDEX_KEY_1 { get; set; }
        public string P_SOUNDEX_KEY_2 { get; set; }
        public string P_USER_PSWD { get; set; }
        public string P_DATE_RENEWED { get; set; }
        /// <summary>
        /// The three *_8 fields are strings, so any fixed-width layout is up to whoever fills them.
        /// </summary>
        public string P_EL_EXP_8 { get; set; }
        public string P_REG_DATE_8 { get; set; }
        public string P_DOB_8 { get; set; }
        public string MOBILE_NO { get; set; }
        public DateTime? LOAD_UPD_DATE { get; set; }
        /// <summary>
        /// The ODATE_* fields are nullable DateTime counterparts of the string dates above.
        /// </summary>
        public DateTime? ODATE_RENEWED { get; set; }
        public DateTime? ODATE_EL_EXP { get; set; }
        public DateTime? ODATE_REG { get; set; }
        public DateTime? ODATE_DOB { get; set; }
        public string MSD_GROUP { get; set; }
        public string MSD_ELIGIBILITY { get; set; }
        public string BLOOD_GROUP { get; set; }
        public string CONTACT_PERSON_EMAIL { get; set; }
        public string CONTACT_PERSON_MOB_NO { get; set; }
        /// <summary>
        /// TERMINATION_DATE stays null unless set, with TERMINATION_REASON as free text.
        /// </summary>
        public DateTime? TERMINATION_DATE { get; set; }
        public string TERMINATION_REASON { get; set; }
        public string DOB_HIJ { get; set; }
        public string NID_EXP_DATE_HIJ { get; set; }
        /// <summary>
        /// Both are decimal?, unlike the string ids elsewhere in this class.
        /// </summary>
        public decimal? SUB_MILITARY_ID { get; set; }
        public decimal? SUB_EMERGENCY_ID { get; set; }
        public string P_ID_NO { get; set; }
        public string ID_D_ISSUE8 { get; set; }
        public string P_EMP_NO { get; set; }
        public string P_OCCUP_CODE { get; set; }
        public DateTime? NID_EXPIRY_DATE { get; set; }
        public DateTime? ELIG_EXPIRY_DATE { get; set; }
        public DateTime? REGISTRATION_DATE { get; set; }
        public DateTime? DATE_OF_BIRTH { get; set; }


        /// <summary>
        /// Recomputed on every read from given, father and family names only, leaving out
        /// P_GFATHER. C# concatenation turns null parts into empty strings. For example, "A", null
        /// and "C" give "A  C" with two spaces, and all-null gives two spaces.
        /// </summary>
        public string FullName => P_GIVEN + " " + P_FATHER + " " + P_FAM_NAME;
    }
}
