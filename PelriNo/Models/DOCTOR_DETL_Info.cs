/*
 * Holds one flat record made only of string properties, so every field that is never assigned is
 * null and no value is parsed or checked. Several dates appear in two forms, with suffix 6 or none
 * and with suffix 8, as separate strings.
 */
namespace PelriNo.Models
{
    public class DOCTOR_DETL_Info
    {
        public string DOCTOR_DETL { get; set; }
        public string FAMILY_NAME { get; set; }
        public string GIVEN_NAME { get; set; }
        public string FATHER_NAME { get; set; }
        public string GFATHER_NAME { get; set; }
        public string SPECIALTY_1 { get; set; }
        public string SPECIALTY_E_DATE { get; set; }
        public string POSITION_ { get; set; }
        public string POSITION_E_DATE { get; set; }
        public string DEPT_NO { get; set; }
        public string FIRM { get; set; }
        public string TITLE_10 { get; set; }
        public string WORK_EXT { get; set; }
        public string EMPLOYEE_NO { get; set; }
        public string QUALIFICATIONS_1 { get; set; }
        public string EMPLOYEE_BY { get; set; }
        public string DO_FLAGS { get; set; }
        public string NATIONALITY { get; set; }
        public string BLEEP_NUMBER { get; set; }
        /// <summary>
        /// CONTRACT_DATE6 and CONTRACT_DATE8 are independent; assigning one leaves the other
        /// unchanged, so code that reads both must allow them to differ.
        /// </summary>
        public string CONTRACT_DATE6 { get; set; }
        public string CONT_END_DATE6 { get; set; }
        public string COMMENTS { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE6 { get; set; }
        public string OTHER_STATUS { get; set; }
        public string SPECIALTY_E_DTE8 { get; set; }
        public string POSITION_E_DATE8 { get; set; }
        public string CONTRACT_DATE8 { get; set; }
        public string CONT_END_DATE8 { get; set; }
        public string INPUT_DATE8 { get; set; }
        public string DOCTOR_MISC { get; set; }
        /// <summary>
        /// Name is set on its own; nothing builds it from FAMILY_NAME, GIVEN_NAME or the other name
        /// parts.
        /// </summary>
        public string Name { get; set; }
    }
}
