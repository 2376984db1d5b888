/*
 * Carries one staff record with identity, name parts, contact, hiring, payroll and termination
 * fields. Many ids and dates are non-nullable, so unset values read 0 or DateTime.MinValue rather
 * than null. Flags are typed in three ways: IS_ACTIVE is Boolean?, IS_OUT_OF_PAYROLL is Boolean,
 * and IS_TO_BE_TERMINATED and IS_VALID_MOI are decimal. Each must be tested in its own way.
 */
using System;

namespace PelriNo.Models
{
    public class WTQ_EMPS_OM
    {
        public decimal ID { get; set; }
        /// <summary>
        /// STAFF_NO and STAFF_NAT_ID are decimals, so any leading zeros are lost, unlike string
        /// fields such as MOBILE_NUMBER.
        /// </summary>
        public decimal STAFF_NO { get; set; }
        public string STAFF_EN_NAME { get; set; }
        public string STAFF_AR_NAME { get; set; }
        public string STAFF_EMAIL { get; set; }
        public string STAFF_SHORT_NAME { get; set; }
        public decimal STAFF_NAT_ID { get; set; }
        /// <summary>
        /// Non-nullable, reads DateTime.MinValue until assigned; the same holds for BIRTH_DATE.
        /// </summary>
        public DateTime HIRING_DATE { get; set; }
        public string STAFF_ADDRESS { get; set; }
        public string EXTENSION { get; set; }
        public string MOBILE_NUMBER { get; set; }
        /// <summary>
        /// The Arabic and English name parts sit beside the full-name fields, and nothing here
        /// keeps them in step.
        /// </summary>
        public string STAFF_AR_FIRST_NAME { get; set; }
        public string STAFF_AR_SECOND_NAME { get; set; }
        public string STAFF_AR_THIRD_NAME { get; set; }
        public string STAFF_AR_FAMILY_NAME { get; set; }
        public string STAFF_EN_FIRST_NAME { get; set; }
        public string STAFF_EN_SECOND_NAME { get; set; }
        public string STAFF_EN_THIRD_NAME { get; set; }
        public string STAFF_EN_FAMILY_NAME { get; set; }
        public decimal? STAFF_GOSI_NO { get; set; }
        public decimal HIRING_TYPE_ID { get; set; }
        public decimal STAFF_TITLE_ID { get; set; }
        /// <summary>
        /// decimal?, unlike the string PATNO used by the other models.
        /// </summary>
        public decimal? PATIENT_ID { get; set; }
        public DateTime BIRTH_DATE { get; set; }
        public decimal MARITAL_STATUS_ID { get; set; }
        public decimal RELIGION_ID { get; set; }
        public decimal AMEND_BY { get; set; }
        public decimal? LOCATION_ID { get; set; }
        public decimal STAFF_SEX_ID { get; set; }
        /// <summary>
        /// Nullable bool gives three states: true, false and unset.
        /// </summary>
        public Boolean? IS_ACTIVE { get; set; }
        public DateTime? GOSI_EFFECTIVE_DATE { get; set; }
        public string PERSONAL_EMAIL { get; set; }
        /// <summary>
        /// decimal rather than bool, so any nonzero value is possible and unset reads 0.
        /// </summary>
        public decimal IS_TO_BE_TERMINATED { get; set; }
        public DateTime? TERMINATION_DATE { get; set; }
        public DateTime? LAST_WORK_DAY { get; set; }
        /// <summary>
        /// Plain bool, so an unset value reads false.
        /// </summary>
        public Boolean IS_OUT_OF_PAYROLL { get; set; }
        public string OUT_OF_PAYROLL_REASON { get; set; }
        public int? EDITOR_SCREEN_ID { get; set; }
        public decimal? TERMINATION_REASON_ID { get; set; }
        public decimal IS_VALID_MOI { get; set; }
    }
}
