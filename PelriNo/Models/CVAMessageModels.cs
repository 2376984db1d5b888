/*
 * Holds the CVA message data as plain property bags: health-center and appointment-type lookup
 * rows, admission and clinic-visit records, sick-leave print data and sick-leave rows, plus a
 * generic Id/Text/Description response. Almost every member is a string, so dates, times, amounts,
 * codes and flags keep whatever text the source supplied, and nothing is checked when a value is
 * assigned. The only logic is in three get-only properties, ODISCHARGE_DATE, OADMIT_DATE and
 * OAPPT_DATE. Each one turns an eight-character yyyyMMdd string into a DateTime? through
 * HelperClass.convertoDate. CVA_Admission and CVA_ClinicalVisit share most member names but differ
 * in a few types and members, so code that moves data between them cannot copy every property
 * unchanged.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using System;
using static PelriNo.CommonClass.HelperClass;

namespace PelriNo.Models
{
    /// <summary>
    /// Three independent strings with no defaults, so each one reads as null until a caller sets
    /// it.
    /// </summary>
    public class _RESPONSE
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }


    /// <summary>
    /// No key or uniqueness is enforced here, so a caller that looks rows up by APPT_TYPE gets
    /// whatever duplicates the source data holds.
    /// </summary>
    public class APPT_TYPES_ABBREVIATIONS
    {
        public string APPT_TYPE { get; set; }
        public string ABBREVIATION_CODE { get; set; }
        public string CLINIC_TYPE_EN { get; set; }
        public string CLINIC_TYPE_AR { get; set; }
    }

    /// <summary>
    /// Every column is a string, including BLOCKING_FLAG and RABET_LIVE, so tests against them are
    /// text comparisons, and a null or empty value is a separate case from any flag text.
    /// </summary>
    public class HEALTH_CENTERS_INFO
    {
        public string SYSTEM_NO { get; set; }
        public string HC_CODE { get; set; }
        public string APMS_CODE { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string HEALTH_CNTR_ARAB { get; set; }
        public string BLOCKING_FLAG { get; set; }
        public string RABET_LIVE { get; set; }
        public string RABET_CODE { get; set; }
        public string HIS_CODE { get; set; }
        public string GROUPNAME { get; set; }
        public string GROUPTYPE { get; set; }
    }
    /// <summary>
    /// Carries raw date strings alongside read-only parsed views of them. Callers set
    /// DISCHARGE_DATE and ADMIT_DATE and read the O-prefixed properties, which have no setters and
    /// cannot be assigned by a mapper.
    /// </summary>
    public class CVA_Admission
    {
        public string HEALTH_CNTR_NAME { get; set; }
        public string Health_Center { get; set; }
        public string CLINIC_NAME { get; set; }

        public string EPISODE_ID { get; set; }

        /// <summary>
        /// Recomputed from DISCHARGE_DATE on every read, so it never goes stale. It returns null
        /// unless the raw text is exactly eight characters long.
        /// </summary>
        public DateTime? ODISCHARGE_DATE
        {
            get
            {
                // The length test only rejects the wrong shape. A ten-character yyyy-MM-dd style
                // value gives null here, while any eight characters, digits or not, go on to
                // convertoDate, and its handling of bad text decides the result.
                if (!string.IsNullOrEmpty(DISCHARGE_DATE) && DISCHARGE_DATE.Length == 8)
                {
                    // The format has to agree with the eight-character rule above: four year
                    // digits, then two month digits and two day digits, with no separators.
                    return HelperClass.convertoDate(DISCHARGE_DATE, "yyyyMMdd");
                }
                return null;
            }
        }

        /// <summary>
        /// ODISCHARGE_DATE reads only this string and never DISCHARGE_TIME, so the parsed value
        /// carries none of the stored time.
        /// </summary>
        public string DISCHARGE_DATE { get; set; }
        public string DISCHARGE_TIME { get; set; }
        public string NURSE_STATION { get; set; }
        public string ROOM { get; set; }
        public string BEDNO { get; set; }

        /// <summary>
        /// Follows the same rule as ODISCHARGE_DATE, applied to ADMIT_DATE: null unless the text is
        /// exactly eight characters, otherwise parsed as yyyyMMdd, with ADMIT_TIME ignored.
        /// </summary>
        public DateTime? OADMIT_DATE
        {
            get
            {
                if (!string.IsNullOrEmpty(ADMIT_DATE) && ADMIT_DATE.Length == 8)
                {
                    return HelperClass.convertoDate(ADMIT_DATE, "yyyyMMdd");
                }
                return null;
            }
        }


        /// <summary>
        /// ADMIT_DATE, ADMIT_TIME and the ADMIT_DATETIME member further down are three independent
        /// strings, and nothing in this class keeps them consistent with one another.
        /// </summary>
        public string ADMIT_DATE { get; set; }
        public string ADMIT_TIME { get; set; }
        /// <summary>
        /// In this class APPT_DATE has no parsed companion property, unlike in CVA_ClinicalVisit.
        /// </summary>
        public string APPT_DATE { get; set; }
        public string APPT_TIME { get; set; }
        public string Doctor_Code { get; set; }
        public string  Doctor_Name { get; set; }
        /// <summary>
        /// Nullable here but a plain int in CVA_ClinicalVisit, so copying it into that class needs
        /// a fallback for null, for example GetValueOrDefault(), which gives 0.
        /// </summary>
        public int? Leave_Days { get; set; }
        public string ENCOUNTER_ID_NUMBER { get; set; }
        /// <summary>
        /// RN, REQ_NO and REQ_ID are non-nullable ints, so a value that is never set reads as 0,
        /// not null, and cannot be told apart from a real 0.
        /// </summary>
        public int RN { get; set; }
        public string MSG_CCODE { get; set; }
        public string TRIGGER_EVENT { get; set; }
        public int REQ_NO { get; set; }
        public string PAT_CLASS { get; set; }
        public string PAT_LOC_POINT_OF_CARE { get; set; }
        public string PAT_LOC_ROOM { get; set; }
        public string PAT_LOC_BED { get; set; }
        public string PAT_LOC_FACILITY { get; set; }
        public string PAT_LOC_LOC_STATUS { get; set; }
        public string PAT_LOC_PERSON_LOC { get; set; }
        public string PAT_LOC_PERSON_LOC_TYPE { get; set; }
        public string PAT_LOC_BUILDING { get; set; }
        public string ADM_TYPE { get; set; }
        public string PRE_ADMIT_NO { get; set; }
        public string PRIOR_PAT_LOC { get; set; }
        /// <summary>
        /// First of four person groups, ADR_, RDR_, CDR_ and ADMDR_, built from the same suffixes.
        /// Each name or identifier part is its own string, and nothing joins them.
        /// </summary>
        public string ADR_ID_NO { get; set; }
        public string ADR_FAM_NAME { get; set; }
        public string ADR_GIV_NAME { get; set; }
        public string ADR_MI_NAME { get; set; }
        public string ADR_SUFFIX { get; set; }
        public string ADR_PREFIX { get; set; }
        public string ADR_DEGREE { get; set; }
        public string ADR_SOURCE_TABLE { get; set; }
        public string ADR_ASSIGN_AUTHO { get; set; }
        public string ADR_NAME_TYPE_CODE { get; set; }
        public string ADR_IDEN_CHECK_DIGIT { get; set; }
        public string ADR_CHECK_DIGIT_SCHEM { get; set; }
        public string ADR_IDEN_TYPE_CODE { get; set; }
        public string ADR_ASSIGN_FACILITY { get; set; }
        /// <summary>
        /// The RDR_ group has no IDEN_TYPE_CODE member, so a mapper that fills groups by prefix and
        /// suffix must skip that suffix for this prefix.
        /// </summary>
        public string RDR_ID_NO { get; set; }
        public string RDR_FAM_NAME { get; set; }
        public string RDR_GIV_NAME { get; set; }
        public string RDR_MI_NAME { get; set; }
        public string RDR_SUFFIX { get; set; }
        public string RDR_PREFIX { get; set; }
        public string RDR_DEGREE { get; set; }
        public string RDR_SOURCE_TABLE { get; set; }
        public string RDR_ASSIGN_AUTHO { get; set; }
        public string RDR_NAME_TYPE_CODE { get; set; }
        public string RDR_IDEN_CHECK_DIGIT { get; set; }
        public string RDR_CHECK_DIGIT_SCHEM { get; set; }
        public string RDR_ASSIGN_FACILITY { get; set; }
        public string CDR_ID_NO { get; set; }
        public string CDR_FAM_NAME { get; set; }
        public string CDR_GIV_NAME { get; set; }
        public string CDR_MI_NAME { get; set; }
        public string CDR_SUFFIX { get; set; }
        public string CDR_PREFIX { get; set; }
        public string CDR_DEGREE { get; set; }
        public string CDR_SOURCE_TABLE { get; set; }
        public string CDR_ASSIGN_AUTHO { get; set; }
        public string CDR_NAME_TYPE_CODE { get; set; }
        public string CDR_IDEN_CHECK_DIGIT { get; set; }
        public string CDR_CHECK_DIGIT_SCHEM { get; set; }
        public string CDR_IDEN_TYPE_CODE { get; set; }
        public string CDR_ASSIGN_FACILITY { get; set; }
        public string HOSP_SERVICES { get; set; }
        public string TEMP_LOC { get; set; }
        public string PRE_ADMIT_TEST_IND { get; set; }
        public string PRE_ADMIT_IND { get; set; }
        public string ADMIT_SOURCE { get; set; }
        public string AMBULATORY_STATUS { get; set; }
        public string VIP_INDICATOR { get; set; }
        /// <summary>
        /// The ADMDR_ group repeats the fourteen suffixes of the ADR_ and CDR_ groups in the same
        /// order.
        /// </summary>
        public string ADMDR_ID_NO { get; set; }
        public string ADMDR_FAM_NAME { get; set; }
        public string ADMDR_GIV_NAME { get; set; }
        public string ADMDR_MI_NAME { get; set; }
        public string ADMDR_SUFFIX { get; set; }
        public string ADMDR_PREFIX { get; set; }
        public string ADMDR_DEGREE { get; set; }
        public string ADMDR_SOURCE_TABLE { get; set; }
        public string ADMDR_ASSIGN_AUTHO { get; set; }
        public string ADMDR_NAME_TYPE_CODE { get; set; }
        public string ADMDR_IDEN_CHECK_DIGIT { get; set; }
        public string ADMDR_CHECK_DIGIT_SCHEM { get; set; }
        public string ADMDR_IDEN_TYPE_CODE { get; set; }
        public string ADMDR_ASSIGN_FACILITY { get; set; }
        public string PAT_TYPE { get; set; }
        public string VISIT_NO { get; set; }
        public string FINANCIAL_CLASS { get; set; }
        public string CHARGE_PRICE_IND { get; set; }
        public string COURTESY_CODE { get; set; }
        public string CREDIT_RATING { get; set; }
        public string CONTRACT_CODE { get; set; }
        /// <summary>
        /// Contract, bad-debt and account dates and amounts are strings too, so sorting or summing
        /// them needs explicit parsing. As text, "9" sorts after "10".
        /// </summary>
        public string CONT_EFFEC_DATE { get; set; }
        public string CONT_AMOUNT { get; set; }
        public string CONT_PERIOD { get; set; }
        public string INTEREST_CODE { get; set; }
        public string TRANS_TO_BAD_DEBT_CODE { get; set; }
        public string TRANS_TO_BAD_DEBT_DATE { get; set; }
        public string BAD_DEBT_AGENCY_CODE { get; set; }
        public string BAD_DEBT_TRANS_AMOUNT { get; set; }
        public string DEL_ACCOUNT_IND { get; set; }
        public string DEL_ACCOUNT_DATE { get; set; }
        public string DISC_DISPOSATION { get; set; }
        public string DISC_TO_LOC { get; set; }
        public string DIET_TYPE { get; set; }
        public string SERV_FACILITY { get; set; }
        public string BED_STATUS { get; set; }
        public string ACCOUNT_STATUS { get; set; }
        public string PENDING_LOC { get; set; }
        public string PRIOR_TEMP_LOC { get; set; }
        /// <summary>
        /// ADMIT_DATETIME and DISC_DATETIME are plain strings with no parsing property attached,
        /// unlike ADMIT_DATE and DISCHARGE_DATE.
        /// </summary>
        public string ADMIT_DATETIME { get; set; }
        public string DISC_DATETIME { get; set; }
        public int REQ_ID { get; set; }
        public string MRN { get; set; }
        public string PROCESS_FLAG { get; set; }
        public string PRIOR_POINT_OF_CARE { get; set; }
        public string PRIOR_ROOM { get; set; }
        public string PRIOR_BED { get; set; }
        public string PRIOR_FACILITY { get; set; }
        public string PRIOR_BUILDING { get; set; }
        /// <summary>
        /// Nullable here, while CVA_ClinicalVisit uses a plain DateTime that defaults to
        /// DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime? ENTRY_DATE { get; set; }
        /// <summary>
        /// These two members are separate strings from ADR_ID_NO and ADMDR_ID_NO, and nothing here
        /// links their values.
        /// </summary>
        public string ADR_ID_NO_R_1 { get; set; }
        public string ADMDR_ID_NO_R_1 { get; set; }
        public string MSG_CONTROL { get; set; }
        public string MSG_TYPE { get; set; }
        public string FIN_NUMBER { get; set; }


        /// <summary>
        /// VISITINFOID
        /// </summary>
        public string VISITINFOID { get; set; }
        /// <summary>
        /// VISITINFO
        /// </summary>
        public string VISITINFO { get; set; }
        /// <summary>
        /// VISITINFOMOB
        /// </summary>
        public string VISITINFOMOB { get; set; }
    }
    /// <summary>
    /// Mirrors CVA_Admission for a clinic visit. It has no EPISODE_ID, discharge, admit-date,
    /// nurse-station, room, bed or VISITINFO members, and it adds ID and CDR_CLINIC_CODE. Only
    /// APPT_DATE has a parsed view.
    /// </summary>
    public class CVA_ClinicalVisit
    {
        public string HEALTH_CNTR_NAME { get; set; }
        public string Health_Center { get; set; }
        public string CLINIC_NAME { get; set; }
        /// <summary>
        /// A 64-bit ID with no counterpart member in CVA_Admission.
        /// </summary>
        public Int64 ID { get; set; }
        public string APPT_DATE { get; set; }

        /// <summary>
        /// Same eight-character yyyyMMdd rule as the admission date properties. For example, a
        /// seven-character APPT_DATE gives null without calling convertoDate, and an empty or null
        /// one gives null as well.
        /// </summary>
        public DateTime? OAPPT_DATE
        {
            get 
            {
                if (!string.IsNullOrEmpty(APPT_DATE) && APPT_DATE.Length == 8)
                {
                    return HelperClass.convertoDate(APPT_DATE, "yyyyMMdd");
                } 
                return null;            
            }
        }

        public string APPT_TIME { get; set; }
        public string Doctor_Code { get; set; }
        public string Doctor_Name { get; set; }
        /// <summary>
        /// Non-nullable, so a missing value reads as 0, unlike the int? Leave_Days on
        /// CVA_Admission.
        /// </summary>
        public int Leave_Days { get; set; }
        public string ENCOUNTER_ID_NUMBER { get; set; }
        public int RN { get; set; }
        public string MSG_CCODE { get; set; }
        public string TRIGGER_EVENT { get; set; }
        public int REQ_NO { get; set; }
        public string PAT_CLASS { get; set; }
        public string PAT_LOC_POINT_OF_CARE { get; set; }
        public string PAT_LOC_ROOM { get; set; }
        public string PAT_LOC_BED { get; set; }
        public string PAT_LOC_FACILITY { get; set; }
        public string PAT_LOC_LOC_STATUS { get; set; }
        public string PAT_LOC_PERSON_LOC { get; set; }
        public string PAT_LOC_PERSON_LOC_TYPE { get; set; }
        public string PAT_LOC_BUILDING { get; set; }
        public string ADM_TYPE { get; set; }
        public string PRE_ADMIT_NO { get; set; }
        public string PRIOR_PAT_LOC { get; set; }
        public string ADR_ID_NO { get; set; }
        public string ADR_FAM_NAME { get; set; }
        public string ADR_GIV_NAME { get; set; }
        public string ADR_MI_NAME { get; set; }
        public string ADR_SUFFIX { get; set; }
        public string ADR_PREFIX { get; set; }
        public string ADR_DEGREE { get; set; }
        public string ADR_SOURCE_TABLE { get; set; }
        public string ADR_ASSIGN_AUTHO { get; set; }
        public string ADR_NAME_TYPE_CODE { get; set; }
        public string ADR_IDEN_CHECK_DIGIT { get; set; }
        public string ADR_CHECK_DIGIT_SCHEM { get; set; }
        public string ADR_IDEN_TYPE_CODE { get; set; }
        public string ADR_ASSIGN_FACILITY { get; set; }
        public string RDR_ID_NO { get; set; }
        public string RDR_FAM_NAME { get; set; }
        public string RDR_GIV_NAME { get; set; }
        public string RDR_MI_NAME { get; set; }
        public string RDR_SUFFIX { get; set; }
        public string RDR_PREFIX { get; set; }
        public string RDR_DEGREE { get; set; }
        public string RDR_SOURCE_TABLE { get; set; }
        public string RDR_ASSIGN_AUTHO { get; set; }
        public string RDR_NAME_TYPE_CODE { get; set; }
        public string RDR_IDEN_CHECK_DIGIT { get; set; }
        public string RDR_CHECK_DIGIT_SCHEM { get; set; }
        public string RDR_ASSIGN_FACILITY { get; set; }
        /// <summary>
        /// CDR_CLINIC_CODE appears only in this class. The rest of the CDR_ group matches
        /// CVA_Admission member for member.
        /// </summary>
        public string CDR_CLINIC_CODE { get; set; }
        public string CDR_ID_NO { get; set; }
        public string CDR_FAM_NAME { get; set; }
        public string CDR_GIV_NAME { get; set; }
        public string CDR_MI_NAME { get; set; }
        public string CDR_SUFFIX { get; set; }
        public string CDR_PREFIX { get; set; }
        public string CDR_DEGREE { get; set; }
        public string CDR_SOURCE_TABLE { get; set; }
        public string CDR_ASSIGN_AUTHO { get; set; }
        public string CDR_NAME_TYPE_CODE { get; set; }
        public string CDR_IDEN_CHECK_DIGIT { get; set; }
        public string CDR_CHECK_DIGIT_SCHEM { get; set; }
        public string CDR_IDEN_TYPE_CODE { get; set; }
        public string CDR_ASSIGN_FACILITY { get; set; }
        public string HOSP_SERVICES { get; set; }
        public string TEMP_LOC { get; set; }
        public string PRE_ADMIT_TEST_IND { get; set; }
        public string PRE_ADMIT_IND { get; set; }
        public string ADMIT_SOURCE { get; set; }
        public string AMBULATORY_STATUS { get; set; }
        public string VIP_INDICATOR { get; set; }
        public string ADMDR_ID_NO { get; set; }
        public string ADMDR_FAM_NAME { get; set; }
        public string ADMDR_GIV_NAME { get; set; }
        public string ADMDR_MI_NAME { get; set; }
        public string ADMDR_SUFFIX { get; set; }
        public string ADMDR_PREFIX { get; set; }
        public string ADMDR_DEGREE { get; set; }
        public string ADMDR_SOURCE_TABLE { get; set; }
        public string ADMDR_ASSIGN_AUTHO { get; set; }
        public string ADMDR_NAME_TYPE_CODE { get; set; }
        public string ADMDR_IDEN_CHECK_DIGIT { get; set; }
        public string ADMDR_CHECK_DIGIT_SCHEM { get; set; }
        public string ADMDR_IDEN_TYPE_CODE { get; set; }
        public string ADMDR_ASSIGN_FACILITY { get; set; }
        public string PAT_TYPE { get; set; }
        public string VISIT_NO { get; set; }
        public string FINANCIAL_CLASS { get; set; }
        public string CHARGE_PRICE_IND { get; set; }
        public string COURTESY_CODE { get; set; }
        public string CREDIT_RATING { get; set; }
        public string CONTRACT_CODE { get; set; }
        public string CONT_EFFEC_DATE { get; set; }
        public string CONT_AMOUNT { get; set; }
        public string CONT_PERIOD { get; set; }
        public string INTEREST_CODE { get; set; }
        public string TRANS_TO_BAD_DEBT_CODE { get; set; }
        public string TRANS_TO_BAD_DEBT_DATE { get; set; }
        public string BAD_DEBT_AGENCY_CODE { get; set; }
        public string BAD_DEBT_TRANS_AMOUNT { get; set; }
        public string DEL_ACCOUNT_IND { get; set; }
        public string DEL_ACCOUNT_DATE { get; set; }
        public string DISC_DISPOSATION { get; set; }
        public string DISC_TO_LOC { get; set; }
        public string DIET_TYPE { get; set; }
        public string SERV_FACILITY { get; set; }
        public string BED_STATUS { get; set; }
        public string ACCOUNT_STATUS { get; set; }
        public string PENDING_LOC { get; set; }
        public string PRIOR_TEMP_LOC { get; set; }
        public string ADMIT_DATETIME { get; set; }
        public string DISC_DATETIME { get; set; }
        public int REQ_ID { get; set; }
        public string MRN { get; set; }
        public string PROCESS_FLAG { get; set; }
        public string PRIOR_POINT_OF_CARE { get; set; }
        public string PRIOR_ROOM { get; set; }
        public string PRIOR_BED { get; set; }
        public string PRIOR_FACILITY { get; set; }
        public string PRIOR_BUILDING { get; set; }
        /// <summary>
        /// A plain DateTime here, so an unset value is DateTime.MinValue rather than null, and a
        /// check for a missing entry date has to compare against that value.
        /// </summary>
        public DateTime ENTRY_DATE { get; set; }
        public string ADR_ID_NO_R_1 { get; set; }
        public string ADMDR_ID_NO_R_1 { get; set; }
        public string MSG_CONTROL { get; set; }
        public string MSG_TYPE { get; set; }
        public string FIN_NUMBER { get; set; }

    }


    /// <summary>
    /// A flat set of strings and a few ints for printing. Several dates exist in paired forms, such
    /// as Dateofvisit and DateofvisitAR, DateofDisch and DateofDischAR, and SickStartDate and
    /// SickStartDateAR. Each pair is stored independently, so both members must be filled.
    /// </summary>
    public class PRINT_INFO
    {
        /// <summary>
        /// An int here but a long in SickLeave, so copying a SickLeave id into this field needs a
        /// cast. Above 2,147,483,647 a checked cast throws and an unchecked one wraps.
        /// </summary>
        public int SICKLEAVEDETLS_ID { get; set; }
        public string ENC_ID { get; set; }
        public string PATNO { get; set; }
        public string DOCTORCODE { get; set; }
        /// <summary>
        /// NOOFDAYS is stored on its own and is not computed from STARTDATE and ENDDATE, so the
        /// three can disagree unless the caller keeps them in step.
        /// </summary>
        public int NOOFDAYS { get; set; }
        public string STARTDATE { get; set; }
        public string SickStartDate { get; set; }
        public string ENDDATE { get; set; }
        public string REMARKS { get; set; }
        public string DISCHARGE_DATE { get; set; }
        public string DOB { get; set; }
        public string PRINTED { get; set; }
        /// <summary>
        /// PRINTCOUNT is a plain int that starts at 0, and it is not tied to the PRINTED string
        /// beside it.
        /// </summary>
        public int PRINTCOUNT { get; set; }
        public string Dateofvisit { get; set; }        
        public string DIAGNOSIS { get; set; } 
        public string FOLLOWUPBEFORE { get; set; } 
        public string APPROVALSL { get; set; } 
        public string ApprovalofSL { get; set; } 
        public string PPDISABILITY { get; set; } 
        public string APPROVED_DATE { get; set; } 
        public string NAME { get; set; } 
        public string SEX { get; set; } 
        public string DATE_OF_BIRTH { get; set; } 
        public string ELIG_CODE { get; set; } 
        public string EXPIRY_DATE { get; set; } 
        public string NATIONAL_ID { get; set; } 
        public string ENC_DATE { get; set; } 
        public string HEALTH_CENTER { get; set; } 
        public string CLINIC { get; set; } 
        public string INOUT { get; set; } 
        public string POSITION_MEDICAL { get; set; } 
        public string STATUS { get; set; } 
        public string STATUS_DESC { get; set; } 
        public string PATNAME_ARABIC { get; set; } 
        public string COSIGN1_NAME { get; set; } 
        public string COSIGN2_NAME { get; set; } 
        public string ARRIVAL_TIME { get; set; } 
        public string DateofDisch { get; set; } 
        public string Serialno { get; set; } 
        /// <summary>
        /// Ten separate members, Iqamano1 through Iqamano10, rather than one array, so code that
        /// fills them must address each member by name, one string per member.
        /// </summary>
        public string Iqamano1 { get; set; } 
        public string Iqamano2 { get; set; } 
        public string Iqamano3 { get; set; } 
        public string Iqamano4 { get; set; } 
        public string Iqamano5 { get; set; } 
        public string Iqamano6 { get; set; } 
        public string Iqamano7 { get; set; } 
        public string Iqamano8 { get; set; } 
        public string Iqamano9 { get; set; } 
        public string Iqamano10 { get; set; } 
        /// <summary>
        /// SexM and SexF are two strings independent of SEX, so each one has to be set on its own.
        /// </summary>
        public string SexM { get; set; } 
        public string SexF { get; set; } 
        public string DateofvisitAR { get; set; } 
        public string DateofAdmAR { get; set; } 
        public string SickStartDateAR { get; set; } 
        /// <summary>
        /// Physician and cosigner names, codes and departments are separate strings, and nothing
        /// here pairs a code with its name.
        /// </summary>
        public string APhysianName { get; set; } 
        public string PhysianName { get; set; } 
        public string PhysicianCode2 { get; set; } 
        public string COSIGN1_DEPARTMENT { get; set; } 
        public string COSIGN2_DEPARTMENT { get; set; } 
        public string PHYSICIAN_DEPARTMENT { get; set; } 
        public string APhysicianCode1 { get; set; } 
        public string APhysicianCode2 { get; set; } 
        public string APhysicianCode3 { get; set; } 
        public string DateofDischAR { get; set; } 
        public string DateofAdm { get; set; } 
        public string NATIONALITY { get; set; } 
        public string SYSTEM_NO { get; set; } 
        public string ENC_TIME { get; set; } 
    }
    /// <summary>
    /// A sick-leave row whose id and day count are 64-bit, wider than the matching int members of
    /// PRINT_INFO.
    /// </summary>
    public class SickLeave
    {

        public long SICKLEAVEDETLS_ID { get; set; }
        public string ENC_ID { get; set; }
        public string PATNO { get; set; }
        public string PAT_NAME { get; set; }
        public string ELIG_CODE { get; set; } 
        public string CLINIC_CODE { get; set; }
        public string ENC_DATE { get; set; }
        public string STARTDATE { get; set; }
        public string ENDDATE { get; set; }
        /// <summary>
        /// A long here but an int NOOFDAYS in PRINT_INFO, so copying it across narrows the value.
        /// </summary>
        public long NOOFDAYS { get; set; }
        public string DR_NAME { get; set; }
        public string HOSPITAL { get; set; }
        /// <summary>
        /// SICK_FALG is a string, so any flag test on it is a text comparison, and null stays a
        /// separate case.
        /// </summary>
        public string SICK_FALG { get; set; }
        public string PATIENT_TYPE { get; set; }
        public string ARRIVAL_CODE { get; set; }
        public string STATUS_DESC { get; set; }


    }
}
