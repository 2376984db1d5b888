/*
 * Defines four record shapes for report requests and watcher data. MED_REPORT_REQ_REASONS and
 * SECURITY_WATCHERLIST share an identical run of members from PRINT_COUNT to USER_NAME, with the
 * same names and types, and differ only in their leading members. WatcherReport holds similar data
 * under partly different names, casing and types, and DENTAL_ABBREVIATIONS is a small lookup row
 * of four strings. None of the classes inherit from each other, so moving data between them means
 * copying members one by one.
 */
using System;

namespace PelriNo.Models
{
    /// <summary>
    /// Starts with the lookup fields ID, ENG_DESC and AR_DSC, then carries the shared member run;
    /// ID is an int and defaults to 0.
    /// </summary>
    public class MED_REPORT_REQ_REASONS
    {
        public int ID { get; set; }
        public string ENG_DESC { get; set; }
        public string AR_DSC { get; set; }
        /// <summary>
        /// Nullable, so null marks a missing count and stays distinct from 0.
        /// </summary>
        public long? PRINT_COUNT { get; set; }

        public long? REQ_ID { get; set; }

        public long? ROLEID { get; set; }
        /// <summary>
        /// ADMIN_DATE, APP_DATE, FROMDATE and TODATE are nullable DateTime, while DATE_FROM,
        /// DATE_TO and ADMIN_DATEE below hold text; nothing keeps the typed and string versions in
        /// step.
        /// </summary>
        public DateTime? ADMIN_DATE { get; set; }
        public DateTime? APP_DATE { get; set; }

        public DateTime? FROMDATE { get; set; }

        public DateTime? TODATE { get; set; }
        public string PATNO { get; set; }
        public DateTime? TIME_STAMP { get; set; }
        public string ROOM_NO { get; set; }
        public string RELATION { get; set; }
        public string REASON_TEXT { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string ID_IQAMA_NO { get; set; }
        public string WatcherEndDate { get; set; }
        public string ATTATCH { get; set; }
        public string FILE_NAME { get; set; }
        public String STAYTIME { get; set; }
        public string WATCHERNAME { get; set; }
        public string ENG_DESCRIPTION { get; set; }
        public string WATCHERNAMEA { get; set; }
        public string COMPANY_NAME { get; set; }
        public string A_COMPANY_NAME { get; set; }
        public string NS_CODE { get; set; }
        public string NS_DESC1 { get; set; }
        public string BUILDING { get; set; }
        public string RBT_BUILDING { get; set; }
        public String PATNAME { get; set; }
        public String PATNAME_ARABIC { get; set; }
        public String SEX { get; set; }
        public String GENDER { get; set; }
        public String PAT_ID_No { get; set; }

        public string DATE_FROM { get; set; }
        public string DATE_TO { get; set; }
        public string ADMIN_DATEE { get; set; }
        public string REPORT_DATE { get; set; }
        /// <summary>
        /// DATE_FILTER, BILDING_FILTER and USER_NAME are plain strings with no checks, so both
        /// empty and null pass through.
        /// </summary>
        public string DATE_FILTER { get; set; }
        public string BILDING_FILTER { get; set; }
        public string USER_NAME { get; set; }
       
    }
    /// <summary>
    /// Uses mixed-case names such as PatNo, StayTime and WatcherName where the other two classes
    /// use upper-case forms, so a case-sensitive name match will not pair them.
    /// </summary>
    public class WatcherReport
    {
        /// <summary>
        /// A string here, while SECURITY_WATCHERLIST.APP_DAYS is an int; APP_DAYS_CHAR is a second
        /// string beside it.
        /// </summary>
        public string APP_DAYS { get; set; }
        public string PatNo { get; set; }
        public string Pat_ID_No { get; set; }
        /// <summary>
        /// DOB and AGE are independent; AGE is not computed from DOB, so both must be set for them
        /// to agree.
        /// </summary>
        public DateTime? DOB { get; set; }
        public long? AGE { get; set; }
        public DateTime? TIME_STAMP { get; set; }
        public long? SERIAL_NO { get; set; }
        /// <summary>
        /// A string here but a DateTime? in the other two classes, so copying needs an explicit
        /// conversion, for example ToString one way and a parse the other.
        /// </summary>
        public string ADMIN_DATE { get; set; }

        public DateTime? APP_DATE { get; set; }
        public string ROOM_NO { get; set; }
        public string RELATION { get; set; }
        public string REASON_TEXT { get; set; }
        public string DOCTOR_CODE { get; set; }
        public string DOCTOR_NAME { get; set; }
        public string ID_IQAMA_NO { get; set; }
        /// <summary>
        /// FromDate and ToDate are nullable DateTime, with FromDatestr and ToDatestr as separate
        /// strings; PrintDate is also plain text.
        /// </summary>
        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }
        public string FromDatestr { get; set; }

        public string ToDatestr { get; set; }
        public string PrintDate { get; set; }
        public string ATTATCH { get; set; }
        public string FILE_NAME { get; set; }
        public string FLAG_STATUS { get; set; }
        public String StayTime { get; set; }
        public string WatcherName { get; set; }
        public string ENG_DESCRIPTION { get; set; }
        public string ARA_DESCRIPTION { get; set; }
        public string WatcherNameA { get; set; }
        public string COMPANY_NAME { get; set; }
        public string A_COMPANY_NAME { get; set; }
        public string NS_CODE { get; set; }
        public string NS_DESC1 { get; set; }
        public string BUILDING { get; set; }
        public String PatName { get; set; }
        public string PATNAME_ARABIC { get; set; }
        public string NATIONALITY_AR { get; set; }
        /// <summary>
        /// Sex and PATIENTSEX are two separate strings, and nothing here derives one from the
        /// other.
        /// </summary>
        public String Sex { get; set; }
        public String PATIENTSEX { get; set; }
        public string APP_DAYS_CHAR { get; set; }
        public long? REQ_ID { get; set; }

    }



    /// <summary>
    /// A lookup row of four strings: a TYPE, an ABBREVIATION_CODE and two clinic-type texts.
    /// </summary>
    public class DENTAL_ABBREVIATIONS
    {
        public string TYPE { get; set; }
        public string ABBREVIATION_CODE { get; set; }
        public string CLINIC_TYPE_EN { get; set; }
        public string CLINIC_TYPE_AR { get; set; }
    }

    /// <summary>
    /// Begins with SERIAL_NO, APP_DAYS, FLAG_STATUS and PRINT_FLAG, then repeats the shared run
    /// from PRINT_COUNT onward.
    /// </summary>
    public class  SECURITY_WATCHERLIST
    {
               public long? SERIAL_NO { get; set; }
               /// <summary>
               /// A non-nullable int, so an unset value reads as 0 rather than null, unlike the
               /// long? members around it.
               /// </summary>
               public int APP_DAYS { get; set; }
               public string FLAG_STATUS { get; set; }
               public long? PRINT_FLAG { get; set; }

               public long? PRINT_COUNT { get; set; }

               public long? REQ_ID { get; set; }

               public long? ROLEID { get; set; }
               public DateTime? ADMIN_DATE { get; set; }

               public DateTime? APP_DATE { get; set; }

               public DateTime? FROMDATE { get; set; }

               public DateTime? TODATE { get; set; }
               public string PATNO { get; set; }
               public DateTime? TIME_STAMP { get; set; }
               public string ROOM_NO { get; set; }
               public string RELATION { get; set; }
               public string REASON_TEXT { get; set; }
               public string DOCTOR_CODE { get; set; }
               public string ID_IQAMA_NO { get; set; }
               public string WatcherEndDate { get; set; }
               public string ATTATCH { get; set; }
               public string FILE_NAME { get; set; }
                public String STAYTIME { get; set; }
                public string WATCHERNAME { get; set; }
               public string ENG_DESCRIPTION { get; set; }
               public string WATCHERNAMEA { get; set; }
               public string COMPANY_NAME { get; set; }
               public string A_COMPANY_NAME { get; set; }
               public string NS_CODE { get; set; }
               public string NS_DESC1 { get; set; }
               public string BUILDING { get; set; }
               public string RBT_BUILDING { get; set; }
                public String PATNAME { get; set; }
                public String PATNAME_ARABIC { get; set; }
                public String SEX { get; set; }
                public String GENDER { get; set; }
                public String PAT_ID_No { get; set; }

                public string DATE_FROM { get; set; }
               public string DATE_TO { get; set; }
               public string ADMIN_DATEE { get; set; }
               public string REPORT_DATE { get; set; }
               public string DATE_FILTER { get; set; }
               public string BILDING_FILTER { get; set; }
               public string USER_NAME { get; set; }

    }
}
