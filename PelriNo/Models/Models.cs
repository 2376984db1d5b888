/*
 * Plain data-holding classes: every member is a public auto-implemented property with a getter and
 * setter, and there are no methods, constructors, initializers or validation. Several classes only
 * group lists of other model types (CHILD_VACCINATION_INFO, GeneralApptSlotsSechedule,
 * SickLeaveCVA, REFILL_ORDERS_DETLS), so a caller fills each list and then reads the container. No
 * state is shared between instances and no call order is required. Properties keep whatever is
 * assigned, and unset members keep the C# defaults: null for strings, lists and Nullable values,
 * and zero, false or '\0' for plain value types.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
    /// <summary>
    /// Mixes nullable and plain numeric types, so an unset instance holds null for SEQID and
    /// DRUG_STATUS but 0 for AUTO_ID.
    /// </summary>
    public class getREFILL_DRUG_By_SEQID
    {

        public string PATNO { get; set; }
        public string PICKUP_LOCATION { get; set; }
        /// <summary>
        /// Nullable&lt;decimal&gt;, so "no value" stays distinct from 0; the SEQID in
        /// AUTHENTICATION_RESPONSE is a string, so moving a value between the two needs an explicit
        /// conversion.
        /// </summary>
        public Nullable<decimal> SEQID { get; set; }
        public string PRESCRIPTION_ID { get; set; }
        public string DRUG_CODE { get; set; }
        public string CANCEL_REASON { get; set; }
        public string ITEM_ID { get; set; }
        /// <summary>
        /// Plain decimal with no null state: a record built without setting it reads as 0, which
        /// cannot be told apart from a real 0.
        /// </summary>
        public decimal AUTO_ID { get; set; }
        public Nullable<decimal> DRUG_STATUS { get; set; }
        public string PHARMATAL_DRUG_STATUS { get; set; }
        public string drug_desc { get; set; }
        /// <summary>
        /// Nullable&lt;DateTime&gt;, so a missing date is null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> COLLECTION_DATE { get; set; }
    }

    /// <summary>
    /// Clock values, dates and flags are held as strings and counts as Nullable&lt;int&gt;; the
    /// class parses, orders and checks none of them.
    /// </summary>
    public class Get_Available_ApptSlots
    {
      
        public string DATE_ID { get; set; }
        public string DOCTOR_ID { get; set; }
        public string DOCTOR_SESS_ID { get; set; }
        public string CLINIC_ID { get; set; }
        public string DOC_PATTERN_NO { get; set; }
        public string TEAM_ID { get; set; }
        public string SESSION_TYPE { get; set; }
        /// <summary>
        /// START_TIME through RESERVE_END are strings, so comparing or ordering times needs parsing
        /// by the caller, and nothing checks that a start comes before its end.
        /// </summary>
        public string START_TIME { get; set; }
        public string END_TIME { get; set; }
        /// <summary>
        /// Lifted C# arithmetic on these Nullable&lt;int&gt; counts yields null when either operand
        /// is null. For example, TOTAL_NEW = 3 plus TOTAL_FUP = null gives null, not 3.
        /// </summary>
        public Nullable<int> SLOT_GAP { get; set; }
        public string BREAK_START { get; set; }
        public string BREAK_END { get; set; }
        public string RESERVE_START { get; set; }
        public string RESERVE_END { get; set; }
        public Nullable<int> MAX_ATTEND { get; set; }
        public Nullable<int> MAX_NEW { get; set; }
        public Nullable<int> MAX_FUP { get; set; }
        public Nullable<int> TOTAL_ATTEND { get; set; }
        public Nullable<int> TOTAL_NEW { get; set; }
        public Nullable<int> TOTAL_FUP { get; set; }
        /// <summary>
        /// The flags are free strings, so no set of allowed values is enforced here.
        /// </summary>
        public string FULL_FLAG { get; set; }
        public string OVERBOOK_FLAG { get; set; }
        public string BLOCKING_FLAG { get; set; }
        public string INPUT_BY { get; set; }
        /// <summary>
        /// INPUT_DATE and INPUT_TIME are strings, while LOAD_UPD_DATE below is a
        /// Nullable&lt;DateTime&gt;; the two kinds of date are not linked or converted.
        /// </summary>
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string DAILY_DOCTOR_SES { get; set; }
        public Nullable<int> TOTAL_SLOTS { get; set; }
        public Nullable<System.DateTime> LOAD_UPD_DATE { get; set; }
        public string DOCTORNAME { get; set; }
    }
    /// <summary>
    /// Carries authentication and profile results in one object; nothing is derived inside it.
    /// </summary>
    public class AUTHENTICATION_RESPONSE
    {
        /// <summary>
        /// A plain bool that defaults to false, so a newly constructed instance reads as not
        /// authenticated until this is set.
        /// </summary>
        public bool ISAUTHENTICATED { get; set; }
        public string MOBILENO { get; set; }
        /// <summary>
        /// Held as a string here, unlike the Nullable&lt;decimal&gt; SEQID in
        /// getREFILL_DRUG_By_SEQID.
        /// </summary>
        public string SEQID { get; set; }
        public string SMSSENT { get; set; }
        public string STATUS { get; set; }
        public string PATNO { get; set; }
        public string EMAIL { get; set; }


        /// <summary>
        /// Both dates are nullable, so a missing value is null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> LAST_LOGIN { get; set; }

        public Nullable<System.DateTime> TODAYSERVERDATE { get; set; }

        public string SAUDIFLAG { get; set; }
        public System.Nullable<System.DateTime> FILEEXPDATE { get; set; }
        /// <summary>
        /// ISCORONA and ISOTP are strings, not bools, so any test on them is a string comparison
        /// whose accepted values this class does not define.
        /// </summary>
        public string ISCORONA { get; set; }
        public string ISOTP { get; set; }
        /// <summary>
        /// Plain bool with a default of false, unlike the string-typed flags above.
        /// </summary>
        public bool IsDummyPat { get; set; }

    }
    /// <summary>
    /// Most fields are strings. STRENGTH and DOSE are char and PERIOD is a non-nullable decimal.
    /// </summary>
    public class V_PAHARMACY_DET
    {
        public string PATNO { get; set; }
        public string FORMULARY { get; set; }
        public string DOSAGE { get; set; }
        /// <summary>
        /// A char holds exactly one UTF-16 character and defaults to '\0', so a value longer than
        /// one character cannot be stored here.
        /// </summary>
        public char STRENGTH { get; set; }
        public string UNIT { get; set; }
        public char DOSE { get; set; }
        /// <summary>
        /// Non-nullable decimal, so an unset PERIOD reads as 0.
        /// </summary>
        public decimal PERIOD { get; set; }
        public string STATUS { get; set; }
        public Nullable<System.DateTime> ORD_DATE { get; set; }
        public string PREPARE_BY { get; set; }
        public string REQUEST_BY_CODE { get; set; }
        public string PREPARE_BY_CODE { get; set; }
        public string COMMENTS { get; set; }
        public string CUSTOM_ORD_TYPE { get; set; }
        public string ARROW_DIR { get; set; }
    }
    /// <summary>
    /// Pairs English and Arabic text for names, titles, departments, nationality and grade; nothing
    /// keeps a pair in step.
    /// </summary>
    public class VW_EMPINFO
    {
        /// <summary>
        /// Nullable&lt;int&gt;, so a missing staff id is null, while the short codes below have no
        /// null state.
        /// </summary>
        public Nullable<int> STAFF_ID { get; set; }
        public string NAME { get; set; }
        public string TYPE { get; set; }
        public string JOB_TITLE { get; set; }
        public string ARABIC_JOB_TITLE { get; set; }
        public string DEP_CODE { get; set; }
        public string DEPARTMENT { get; set; }
        public string ARABIC_DEPARTMENT { get; set; }
        public Nullable<System.DateTime> HIRE_DATE { get; set; }
        public string NATIONALITY { get; set; }
        public string ARABIC_NATIONALITY { get; set; }
        public string STAFF_NAME_1 { get; set; }
        public string STAFF_NAME_2 { get; set; }
        public string STAFF_NAME_3 { get; set; }
        public string STAFF_NAME_FAMILY { get; set; }
        public string SEX { get; set; }
        /// <summary>
        /// These codes are non-nullable shorts, limited to -32768..32767, and read as 0 when unset,
        /// so 0 cannot be told apart from a missing code.
        /// </summary>
        public short NATIONALITY_CODE { get; set; }
        public short MARITAL_CODE { get; set; }
        public short RELIGION_CODE { get; set; }
        public string EMAIL_ADDRESS { get; set; }
        public string MOBILE_NO { get; set; }
        public string ARABIC_NAME_1 { get; set; }
        public string ARABIC_NAME_2 { get; set; }
        public string ARABIC_NAME_3 { get; set; }
        public string ARABIC_NAME_FAMILY { get; set; }
        public Nullable<System.DateTime> DATE_OF_BIRTH { get; set; }
        public string DESCRIPTION { get; set; }
        public string GL_SECTION_CODE { get; set; }
        public Nullable<System.DateTime> DATE_IN_KINGDOM { get; set; }
        public string C_TYPE { get; set; }
        public string ARABIC_C_TYPE { get; set; }
        public Nullable<System.DateTime> START_DATE { get; set; }
        public Nullable<System.DateTime> END_DATE { get; set; }
        public Nullable<System.DateTime> TERMINATION_DATE { get; set; }
        public string GRADE_CODE { get; set; }
        public string ARABIC_GRADE { get; set; }
        public string ENGLISH_GRADE { get; set; }
        public string DOC_NUMBER { get; set; }
        public Nullable<System.DateTime> DOC_EXPIRE_DATE { get; set; }
        public string ARABIC_NAME { get; set; }
        public string USER_POST_NUMBER { get; set; }
    }
    /// <summary>
    /// Text fields come in English and Arabic pairs; dates are Nullable&lt;DateTime&gt; except
    /// APPT_TIME, which is a string.
    /// </summary>
    public class VAN_NOTIFICATION
    {
        public string SN_NO { get; set; }
        public string PATNO { get; set; }
        public string WATCHER_ID { get; set; }
        public Nullable<System.DateTime> DATE_ADDED { get; set; }
        public string VA_ID { get; set; }
        public string WATCHER_NAME { get; set; }
        public string WATCHER_RELATION { get; set; }
        public string EMP_NO { get; set; }
        public string CLINIC_NAME_ARA { get; set; }
        public string HC_NAME_ARA { get; set; }
        public string RAD_ACTION_EN { get; set; }
        public string RAD_ACTION_AR { get; set; }
        /// <summary>
        /// Nullable&lt;long&gt;, so a missing id is null rather than 0.
        /// </summary>
        public Nullable<long> RD_ID { get; set; }
        public Nullable<System.DateTime> DATE_UPDATE { get; set; }
        public string PAT_ARABIC_NAME { get; set; }
        public string WATCHER_ARABIC_NAME { get; set; }
        public string APPT_TIME { get; set; }
        public string ADMISSION_LOC_AR { get; set; }
    }
    /// <summary>
    /// Six fields: identifiers, Arabic names and a nullable modification date.
    /// </summary>
    public class VAN_AMENDMENT_DETL
    {
        public string PATNO { get; set; }
        public string PAT_ARABIC_NAME { get; set; }
        public string WATCHER_ID { get; set; }
        public string WATCHER_ARABIC_NAME { get; set; }
        public Nullable<System.DateTime> MODIFY_DATE { get; set; }
        public string EMPNO { get; set; }
    }
    /// <summary>
    /// Four fields; DATE_ADDED is the only non-string and is nullable.
    /// </summary>
    public class VAN_ACCESS_GROUP
    {
        public string EMPNO { get; set; }
        public string ACCESS_TYPE { get; set; }
        public Nullable<System.DateTime> DATE_ADDED { get; set; }
        public string SYS_NO { get; set; }
    }
    /// <summary>
    /// A code with English and Arabic descriptions; the class does not require the code to be
    /// unique.
    /// </summary>
    public class WATCHERDB_SL_RELATION
    {
        public string ENG_DESCRIPTION { get; set; }
        public string ARA_DESCRIPTION { get; set; }
        public string S_CODE { get; set; }
    }
    /// <summary>
    /// A code with one description string.
    /// </summary>
    public class PDMGR_ST_DISDEPT
    {
        public string CODE { get; set; }
        public string DESC22 { get; set; }
    }
    /// <summary>
    /// Every field, including PAR_DATE, is a string, so no date is parsed or checked here.
    /// </summary>
    public class PI_ARABIC_DETL
    {
        public string PATNO { get; set; }
        public string AR_LASTNAME { get; set; }
        public string AR_MIDDLENAME { get; set; }
        public string AR_FIRSTNAME { get; set; }
        public string P_USER_PSWD { get; set; }
        public string PAR_DATE { get; set; }
        public string AR_GFATHER { get; set; }
    }
    /// <summary>
    /// Two string fields with no further rules.
    /// </summary>
    public class SY_VT_TERM_DETL
    {
        public string TERM_LOCATION { get; set; }
        public string ASSIGNED_LDEV { get; set; }
    }
    /// <summary>
    /// Apart from the two long identifiers, every field is a string, including quantities, amounts,
    /// refill counts and date-times, so any arithmetic or date handling must parse them first.
    /// </summary>
    public class RXE_RXR_RXC_RXD
    {
        /// <summary>
        /// ID and REQ_ID are non-nullable longs that read as 0 when unset.
        /// </summary>
        public long ID { get; set; }
        public string QT_QUANTITY { get; set; }
        public string QT_INTERVAL { get; set; }
        public string QT_DURATION { get; set; }
        public string QT_START_DATETIME { get; set; }
        public string QT_END_DATETIME { get; set; }
        public string QT_PRIORITTY { get; set; }
        public string GCODE_IDEN { get; set; }
        public string GCODE_TEXT { get; set; }
        public string GCODE_NAME { get; set; }
        public string GCODE_ALT_IDEN { get; set; }
        public string GCODE_ALT_TEXT { get; set; }
        public string AMOUNT_MIN { get; set; }
        public string AMOUNT_MAX { get; set; }
        public string UNITS { get; set; }
        public string DOSAGE_FORM { get; set; }
        public string ADMIN_INST_IDEN { get; set; }
        public string ADMIN_INST_TEXT { get; set; }
        public string DELIVER_TO_LOC { get; set; }
        public string SUBS_STATUS { get; set; }
        public string DISP_AMOUNT { get; set; }
        public string DISP_UNITS { get; set; }
        public string NO_OF_REFILLS { get; set; }
        public string ORD_PROV_DEA_NO { get; set; }
        public string PHAR_VER_ID_NO { get; set; }
        public string PHAR_VER_FAM_NAME { get; set; }
        public string PHAR_VER_GIV_NAME { get; set; }
        public string PHAR_VER_MI_NAME { get; set; }
        public string PHAR_VER_SUFFIX { get; set; }
        public string PHAR_VER_PREFIX { get; set; }
        public string PHAR_VER_DEGREE { get; set; }
        public string PHAR_VER_SOURCE_TABLE { get; set; }
        public string PHAR_VER_ASSIGN_AUTHO { get; set; }
        public string PHAR_VER_NAME_TYPE_CODE { get; set; }
        public string PHAR_VER_IDEN_CHECK_DIGIT { get; set; }
        public string PHAR_VER_CHECK_DIGIT_SCHEM { get; set; }
        public string PHAR_VER_IDEN_TYPE_CODE { get; set; }
        public string PHAR_VER_ASSIGN_FACILITY { get; set; }
        public string PRESCRIPTION_NO { get; set; }
        /// <summary>
        /// NO_OF_REFILLS_REMAIN, NO_OF_REFILL_REMAINING and NO_OF_REFILLS_DOSES_DISP are separate
        /// properties; setting one leaves the others unchanged.
        /// </summary>
        public string NO_OF_REFILLS_REMAIN { get; set; }
        public string NO_OF_REFILLS_DOSES_DISP { get; set; }
        public string DTO_MOST_RECENT_REFILL { get; set; }
        public string TOTAL_DAILY_DOSES { get; set; }
        public string NEEDS_HUMAN_REVIEW { get; set; }
        public string PHARM_TREAT_SUPP_SPE_DISP_INST { get; set; }
        public string GIVE_PER_TIME_UNIT { get; set; }
        public string GIVE_RATE_AMOUNT { get; set; }
        public string GIVE_RATE_UNITS { get; set; }
        public string GIVE_STRENTH { get; set; }
        public string GIVE_STRENTH_UNITS { get; set; }
        public string GIVE_INDICATION { get; set; }
        public string DISP_PACK_SIZE { get; set; }
        public string DISP_PACK_SIZE_UNIT { get; set; }
        public string DISP_MENTOD { get; set; }
        public long REQ_ID { get; set; }
        public string MRN { get; set; }
        public string ROUTE_IDEN { get; set; }
        public string ROUTE_TEXT { get; set; }
        public string RX_COMP_TYPE { get; set; }
        public string RX_COMP_CODE { get; set; }
        public string RX_COMP_AMOUNT { get; set; }
        public string RX_COMP_UNITS { get; set; }
        public string RX_COMP_STRENGTH { get; set; }
        public string RX_COMP_STRENGTH_UNITS { get; set; }
        public string DISPENSE_GIVE_CODE { get; set; }
        public string DATETIME_DISP { get; set; }
        public string ACTUAL_DISP_AMOUNT { get; set; }
        public string ACTUAL_DISP_UNITS { get; set; }
        public string ACTUAL_DOSAGE_FORM { get; set; }
        public string PRESC_NO { get; set; }
        public string NO_OF_REFILL_REMAINING { get; set; }
        public string DISPENSE_NOTES { get; set; }
        public string DISP_PROVIDER { get; set; }
        /// <summary>
        /// TOTAL_DAILY_DOSE is a separate property from TOTAL_DAILY_DOSES, and NEED_HUMAN_REVIEW
        /// below is separate from NEEDS_HUMAN_REVIEW; neither pair is synchronized.
        /// </summary>
        public string TOTAL_DAILY_DOSE { get; set; }
        public string DISP_TO_LOC { get; set; }
        public string NEED_HUMAN_REVIEW { get; set; }
        public string ACTUAL_STRENGTH { get; set; }
        public string ACTUAL_STRENGTH_UNIT { get; set; }
        public string SUBSTANCE_LOT_NO { get; set; }
        public string SUBSTANCE_EXP_DATE { get; set; }
        public string SUBSTANCE_MANU_NAME { get; set; }
        /// <summary>
        /// DISP_PACK_SIZE_UNITS is a separate property from DISP_PACK_SIZE_UNIT, so a reader must
        /// use the same one the writer filled.
        /// </summary>
        public string DISP_PACK_SIZE_UNITS { get; set; }
        public string DISP_PACK_METHODS { get; set; }
    }
    /// <summary>
    /// A display name paired with a value string.
    /// </summary>
    public class INSIDEOUTSIDELOCATION
    {
        public string LocationName { get; set; }
        public string LocationValue { get; set; }
    }
    /// <summary>
    /// Same name/value shape as INSIDEOUTSIDELOCATION, but for clinics.
    /// </summary>
    public class DENTALCLINICS
    {
        public string ClinicName { get; set; }
        public string ClinicValue { get; set; }
    }
    /// <summary>
    /// Groups three lists for one response. None of them is initialized, so each is null until
    /// assigned and must be checked before enumerating.
    /// </summary>
    public class CHILD_VACCINATION_INFO
    {
        /// <summary>
        /// Each property has the same name as its element type, which C# allows; inside this class
        /// the bare name refers to the property.
        /// </summary>
        public List<DISTRICT> DISTRICT { get; set; }
        public List<PH_CLINIC> PH_CLINIC { get; set; }
        public List<VACCINATION_MONTHS> VACCINATION_MONTHS

        {
            get; set;
        }

    }
    /// <summary>
    /// A month id with English and Arabic names, all strings.
    /// </summary>
    public class VACCINATION_MONTHS
    {
        public string MONTH_ID { get; set; }
        public string NAME_EN { get; set; }
        public string NAME_AR { get; set; }


    }
    /// <summary>
    /// A clinic id and name, both strings.
    /// </summary>
    public class PH_CLINIC
    {
        public string CLINIC_ID { get; set; }
        public string CLINIC_NAME { get; set; }
    }

    /// <summary>
    /// Both ids are Nullable&lt;int&gt;, so a missing district or area is null rather than 0.
    /// </summary>
    public class DISTRICT
    {
        public Nullable<int> DISTRICT_ID { get; set; }
        public String DISTRICT_DESC { get; set; }
        public String DISTRICT_EDESC { get; set; }
        public Nullable<int> AREAS_ID { get; set; }
    }
    /// <summary>
    /// Mixes non-nullable ints and DateTimes with nullable district fields. Unset DateTimes read as
    /// DateTime.MinValue, and unset ints read as 0.
    /// </summary>
    public class VACCINATION_REQUEST
    {

        /// <summary>
        /// Non-nullable int, so a new request reads as 0 until assigned.
        /// </summary>
        public int VACC_ID { get; set; }
        public string MRN { get; set; }
        public string ID_NO { get; set; }
        public string FAMILY_NAME { get; set; }
        public string GIVEN_NAME { get; set; }
        public string FATHER_NAME { get; set; }
        public string GFATHER_NAME { get; set; }
        public string FAMILY_NAME_AR { get; set; }
        public string GIVEN_NAME_AR { get; set; }
        public string FATHER_NAME_AR { get; set; }
        public string GFATHER_NAME_AR { get; set; }
        public string PAT_AGE { get; set; }
        public string PAT_CONTACT { get; set; }
        public string HOME_LOCATION { get; set; }
        public string VACCINATION_INFO { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset value is DateTime.MinValue rather than null; the same
        /// holds for the other three DateTime fields.
        /// </summary>
        public DateTime DATE_REQUEST { get; set; }
        public DateTime DATE_UPDATED { get; set; }
        public string STATUS { get; set; }
        public string CLINIC_ID { get; set; }
        public string UPDATED_BY { get; set; }
        /// <summary>
        /// A plain int, separate from DISTRICT_ID below; assigning one does not change the other.
        /// </summary>
        public int DISTRICT { get; set; }
        /// <summary>
        /// Nothing here requires DATE_REQUEST_FROM to be on or before DATE_REQUEST_TO.
        /// </summary>
        public DateTime DATE_REQUEST_FROM { get; set; }
        public DateTime DATE_REQUEST_TO { get; set; }



        /// <summary>
        /// These four repeat the DISTRICT class's fields as their own properties and are not tied
        /// to a DISTRICT instance.
        /// </summary>
        public Nullable<int> DISTRICT_ID { get; set; }
        public String DISTRICT_DESC { get; set; }
        public String DISTRICT_EDESC { get; set; }
        public Nullable<int> AREAS_ID { get; set; }

    }
    /// <summary>
    /// Bundles a status string, four lists and one server date/time object; the lists stay null
    /// unless assigned.
    /// </summary>
    public class GeneralApptSlotsSechedule
    {
        public String Status { get; set; }
        public List<PATIENT_CLINIC_OM> Pat_Clinic { get; set; }
        public List<APS_HEALTH_CENTER_M_OM> HealthCenterList { get; set; }
        public List<SCHEDULING> slot { get; set; }
        public List<Clinic_Info> ClinicInfoList { get; set; }
        public ServerDatesandTime ServerDateTime { get; set; }

    }
    /// <summary>
    /// Holds admission and discharge times both as nullable DateTimes (ODATE_*) and as separate
    /// string date and time fields; nothing keeps the two forms consistent.
    /// </summary>
    public class ADMISSION_CVA
    {
        public Nullable<System.DateTime> ODATE_DIS { get; set; }
        public Nullable<System.DateTime> ODATE_ADMIT { get; set; }
        public string LAST_LOCATION { get; set; }
        public string DIS_REF_CODE { get; set; }
        public string DIS_REF_DEPT { get; set; }
        public string PATNO { get; set; }
        public string PATNAME { get; set; }
        public string TRANSACTION_CODE { get; set; }

        public string ADMIT_DATE { get; set; }
        public string DIS_DATE { get; set; }
        public string ADMIT_TIME { get; set; }
        public string DIS_TIME { get; set; }
        public string DIS_DOCTOR { get; set; }
        /// <summary>
        /// AdmissionDate through DischargeTime are further strings, independent of ADMIT_DATE,
        /// DIS_DATE and the ODATE_* values.
        /// </summary>
        public string AdmissionDate { get; set; }
        public string AdmissionTime { get; set; }
        public string DischargeDate { get; set; }
        public string DischargeTime { get; set; }
        public string DOCTOR_NAME { get; set; }
        public string DOCTOR_CODE { get; set; }

        /// <summary>
        /// Nullable&lt;int&gt;, while HOSPITAL and LOS are strings, so LOS is not a computed number
        /// here.
        /// </summary>
        public Nullable<int> HOSP_CODE { get; set; }
        public string HOSPITAL { get; set; }
        public string LOS { get; set; }
        public string End_Reference { get; set; }
    }
    /// <summary>
    /// Groups three lists of record types; each is null until set.
    /// </summary>
    public class SickLeaveCVA
    {

        public List<VIEW_PRINT_OM> SickLeaves { get; set; }
        public List<getAPS_VISIT_DETL> ClinicalVisit { get; set; }
        public List<ADMISSION_CVA> Admission { get; set; }

    }
    /// <summary>
    /// Details for one record: dates are Nullable&lt;DateTime&gt;, counts are nullable numbers, and
    /// most other fields are strings.
    /// </summary>
    public class VIEW_PRINT_OM
    {

        public Nullable<long> SICKLEAVEDETLS_ID { get; set; }
        public string ELIG_CODE { get; set; }
        public Nullable<System.DateTime> ELIG_EXPIRY_DATE { get; set; }
        public string NAME { get; set; }
        public string SEX { get; set; }
        public Nullable<System.DateTime> DATE_OF_BIRTH { get; set; }
        public Nullable<System.DateTime> ENC_DATE { get; set; }
        public Nullable<System.DateTime> STARTDATE { get; set; }
        public Nullable<System.DateTime> ENDDATE { get; set; }
        /// <summary>
        /// Stored, not derived: setting STARTDATE and ENDDATE does not update NOOFDAYS.
        /// </summary>
        public Nullable<long> NOOFDAYS { get; set; }
        public string HEALTH_CENTER_CODE { get; set; }
        public string CLINIC_CODE { get; set; }
        public string INOUT { get; set; }
        public string DOCTORCODE { get; set; }
        public string DOCTORNAME { get; set; }
        public string HOSPITAL_CODE { get; set; }
        public string SYSTEM_NO { get; set; }
        public string PATNO { get; set; }
        public string FAMILY_NAME { get; set; }
        public string GIVEN_NAME { get; set; }
        public string EMPLOYER_NAME { get; set; }
        public string OCCUPATION_CODE { get; set; }
        public string FATHER_NAME { get; set; }
        public string ID_NO { get; set; }
        public string OCCUPATION { get; set; }

        public string REMARKS { get; set; }
        /// <summary>
        /// PRINTED and PRINTCOUNT are Nullable&lt;decimal&gt;; nothing here increments PRINTCOUNT
        /// or ties it to PRINTED.
        /// </summary>
        public Nullable<decimal> PRINTED { get; set; }

        public Nullable<decimal> PRINTCOUNT { get; set; }

        public string OTHER { get; set; }
        public string FOLLOWUPBEFORE { get; set; }
        public string APPROVALSL { get; set; }
        public string CANNOTTREATED { get; set; }
        public string PPDISABILITY { get; set; }
        public string ENC_TIME { get; set; }
        public Nullable<System.DateTime> DISCHARGE_DATE { get; set; }
        public string ARRIVAL_TIME { get; set; }
        public string TREATMENT { get; set; }
        public string NATION_CODE { get; set; }
        public string TITLE { get; set; }
        public string EMPLOYEE_NO { get; set; }
    }
    /// <summary>
    /// Every field except LOAD_UPD_DATE is a string, including dates and times, so no format is
    /// enforced.
    /// </summary>
    public class getAPS_VISIT_DETL
    {
        public string PATNO { get; set; }
        public string DATE_ID { get; set; }
        public string APPT_TYPE { get; set; }
        public string DOCTOR_ID { get; set; }
        public string DAILY_DOCTOR_SES { get; set; }
        public string HEALTH_CENTER { get; set; }
        public string HEALTH_CNTR_NAME { get; set; }
        public string ARRIVAL_CODE { get; set; }
        public string DISPOSAL_CODE { get; set; }
        public string APPT_TIME { get; set; }
        public string ARRIVAL_TIME { get; set; }
        public string ENTRY_TIME { get; set; }
        public string EXIT_TIME { get; set; }
        public string REFER_SOURCE { get; set; }
        public string ELIGIBILITY { get; set; }
        public string CLINIC_CODE { get; set; }
        public string CLINIC_NAME { get; set; }
        public string ELIG_EXPIRY { get; set; }
        public string SPONSOR { get; set; }
        public string APPT_MADE_ON { get; set; }
        public string APPT_MADE_BY { get; set; }
        public Nullable<System.DateTime> LOAD_UPD_DATE { get; set; }
        /// <summary>
        /// VISIT_DATE1 and VISIT_DATE are two independent string properties.
        /// </summary>
        public string VISIT_DATE1 { get; set; }
        public string VISIT_DATE { get; set; }

    }
    /// <summary>
    /// Each event has string date and time fields alongside a nullable DateTime ODATE_* field. The
    /// class converts between neither form, so a writer must fill whichever form the reader uses.
    /// </summary>
    public class getADR_VISIT_HIST
    {
        public string EPISODE_ID { get; set; }
        public string HOSP_CODE { get; set; }
        public string LAST_LOCATION { get; set; }
        public string BED_NO { get; set; }
        public string NURSE_STATION { get; set; }
        public string BED_READINESS { get; set; }
        public string PATNO { get; set; }
        public string F_SOUNDEX { get; set; }
        public string ADMIT_DATE { get; set; }
        public string ADMIT_TIME { get; set; }
        public string BED_ARR_DATE { get; set; }
        public string BED_ARR_TIME { get; set; }
        public string ADMIT_ELIG { get; set; }
        public string ADMIT_LOCATION { get; set; }
        public string ADMIT_TYPE { get; set; }
        public string AVAILABILITY_CDE { get; set; }
        public string ISOLATION_CODE { get; set; }
        public string OUTSIDE_REF { get; set; }
        public string REFER_DOC { get; set; }
        public string REFER_SOURCE { get; set; }
        public string REFER_DEPT { get; set; }
        public string CHIEF_COMPLAINT { get; set; }
        public string PROB_SPECIALTY { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string BED_CLASS { get; set; }
        public string TRAN_BED_NO { get; set; }
        public string TRAN_DOCTOR { get; set; }
        public string TRAN_SPECIALTY { get; set; }
        public string TRAN_DATE { get; set; }
        public string TRAN_TIME { get; set; }
        public string DIS_DATE { get; set; }
        public string DIS_TIME { get; set; }
        public string DIS_DOCTOR { get; set; }
        public string DIS_REF_CODE { get; set; }
        public string DIS_REF_DEPT { get; set; }
        public string DIS_AFTER_CODE { get; set; }
        public string TRANSACTION_CODE { get; set; }
        public string DELETE_FLAG { get; set; }
        public string EPISODE_ID_1 { get; set; }
        public string EPISODE_NUMBER { get; set; }
        public string INPUT_BY { get; set; }
        public string INPUT_DATE { get; set; }
        public string INPUT_TIME { get; set; }
        public string DB11_CN_IND { get; set; }
        public Nullable<System.DateTime> LOAD_UPD_DATE { get; set; }
        /// <summary>
        /// The ODATE_* values are Nullable&lt;DateTime&gt;, so a missing date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> ODATE_ADMIT { get; set; }
        public Nullable<System.DateTime> ODATE_BED_ARR { get; set; }
        public Nullable<System.DateTime> ODATE_DIS_EST { get; set; }
        public Nullable<System.DateTime> ODATE_TRAN { get; set; }
        public Nullable<System.DateTime> ODATE_DIS { get; set; }
        public Nullable<System.DateTime> ODATE_INPUT { get; set; }

    }
    /// <summary>
    /// Holds five lists of the same element type plus two strings. The lists are not initialized,
    /// and nothing here makes ALL_MEDICATION contain or match the other four lists.
    /// </summary>
    public class REFILL_ORDERS_DETLS
    {
        public List<OP_RX_DETL> ALL_MEDICATION { get; set; }
        public List<OP_RX_DETL> EVRENIX_MEDICATION { get; set; }
        public List<OP_RX_DETL> PRIMARYCARE_MEDICATION { get; set; }
        public List<OP_RX_DETL> WAZARAT_MEDICATION { get; set; }
        public List<OP_RX_DETL> HOMECARE_MEDICATION { get; set; }

        /// <summary>
        /// Both of these are single strings, not lists, so any multi-value content is encoded
        /// inside the string by its producer.
        /// </summary>
        public string MED_LOCATIONS { get; set; }
        public string PRIMARYCARERX_START_DISTINCT_CODE { get; set; }
    }
}
