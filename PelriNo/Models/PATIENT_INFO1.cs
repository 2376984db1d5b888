/*
 * Carries a flat record of personal, contact, identity, eligibility and employer fields for one
 * PATNO as auto-properties with no logic. Only REGISTRATION_DATE, DATE_OF_BIRTH and
 * ELIG_EXPIRY_DATE are typed as DateTime?. The other date-like fields stay strings, such as
 * DATE_RENEWED, ID_ISSUE_DATE, ELIG_ORDER_DATE, EMP_CONT_DATE and TIME_STAMP. Nothing in the class
 * parses, validates or cross-checks values, so whatever format the filler supplies is passed
 * through unchanged.
 */
using System;

namespace PelriNo.Models
{
    public class PATIENT_INFO1_OM
    {
        public string PATNO { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of turning into DateTime.MinValue.
        /// </summary>
        public DateTime? REGISTRATION_DATE { get; set; }
        public string SPONSOR_CODE { get; set; }
        public string ELIG_CODE { get; set; }
        public string FAMILY_NAME { get; set; }
        public string GIVEN_NAME { get; set; }
        public string FATHER_NAME { get; set; }
        public string GFATHER_NAME { get; set; }
        public string ADDRESS_LINE1 { get; set; }
        public string ADDRESS_LINE2 { get; set; }
        public string ADDRESS_LINE3 { get; set; }
        public string PHONE_NO { get; set; }
        public string TITLE { get; set; }
        public string VIP_CODE { get; set; }
        public string RISK_FACTOR { get; set; }
        public string SEX { get; set; }
        public string NATION_CODE { get; set; }
        public DateTime? DATE_OF_BIRTH { get; set; }
        public string TREATMENT_TYPE { get; set; }
        public string MARITAL_STATUS { get; set; }
        public DateTime? ELIG_EXPIRY_DATE { get; set; }
        public string REG_HOSP_CODE { get; set; }
        public string REG_DEPT_CODE { get; set; }
        /// <summary>
        /// Same string form as PATNO, but the class does not check that it names another existing
        /// record.
        /// </summary>
        public string FAMILY_PATNO { get; set; }
        public string BIRTHPLACE_PROV { get; set; }
        public string BIRTHPLACE_TOWN { get; set; }
        public string HEAD_RELATION_CODE { get; set; }
        public string CONTACT_NAME { get; set; }
        public string CONTACT_ADDR1 { get; set; }
        public string CONTACT_ADDR2 { get; set; }
        public string CONTACT_ADDR3 { get; set; }
        public string CONTACT_PHONE { get; set; }
        public string CONTACT_RELATION { get; set; }
        public string MSD_CLERK_ID { get; set; }
        /// <summary>
        /// Kept as a string unlike the DateTime? dates above, so comparing or sorting it needs
        /// parsing by the caller.
        /// </summary>
        public string DATE_RENEWED { get; set; }
        /// <summary>
        /// ID_NO is a string, so any leading zeros are kept as given.
        /// </summary>
        public string ID_NO { get; set; }
        public string ID_ISSUE_PLACE { get; set; }
        public string ID_ISSUE_DATE { get; set; }
        public string ELIG_ORDER { get; set; }
        public string ELIG_ORDER_DATE { get; set; }
        public string OCCUPATION { get; set; }
        public string EMPLOYER_NAME { get; set; }
        public string EMPLOYEE_NO { get; set; }
        public string EMPLOYER_ADDR1 { get; set; }
        public string EMPLOYER_ADDR2 { get; set; }
        public string EMPLOYER_ADDR3 { get; set; }
        public string EMPLOYER_PHONE { get; set; }
        public string EMP_CONT_SOURCE { get; set; }
        public string EMP_CONT_NO { get; set; }
        public string EMP_CONT_DATE { get; set; }
        public string BILLING_CODE { get; set; }
        public string EDUCATION_CODE { get; set; }
        public string OCCUPATION_CODE { get; set; }
        /// <summary>
        /// TIME_STAMP and USER_ID are plain strings with no format enforced here.
        /// </summary>
        public string TIME_STAMP { get; set; }
        public string USER_ID { get; set; }
        public string RELIGION_CODE { get; set; }
        public string MOBILE_NO { get; set; }
    }
}
