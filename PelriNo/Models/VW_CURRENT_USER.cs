/*
 * Combines one person's web login fields, name and eligibility fields, and one session's details
 * into a single flat row. The session details are login and logout times, device, session id, IP,
 * browser and platform. It carries both PATIENTNO and PATNO as separate properties. The class does
 * not require them to match, so callers must choose which one to read.
 */
using System;

namespace PelriNo.Models
{
    public class VW_CURRENT_USER_OM
    {
        /// <summary>
        /// PATIENTNO here; the session part below has its own PATNO.
        /// </summary>
        public string PATIENTNO { get; set; }
        public string PAT_PASSWORD { get; set; }
        public string EMAIL { get; set; }
        public DateTime? REGISTRATION_DATE { get; set; }
        public string GIVEN_NAME { get; set; }
        public string FAMILY_NAME { get; set; }
        public string FATHER_NAME { get; set; }
        public string GFATHER_NAME { get; set; }
        public string FAMILY_PATNO { get; set; }
        public string ID_NO { get; set; }
        public string MOBILE_NO { get; set; }
        public string ELIG_CODE { get; set; }
        public DateTime? ELIG_EXPIRY_DATE { get; set; }
        public string SEX { get; set; }
        public string NATION_CODE { get; set; }
        public string TREATMENT_TYPE { get; set; }
        /// <summary>
        /// decimal?, so a row without a session can leave SEQNO null.
        /// </summary>
        public decimal? SEQNO { get; set; }
        public string PATNO { get; set; }
        public DateTime? LOGIN_DATETIME { get; set; }
        /// <summary>
        /// Nullable, so a row can carry a login time without a logout time.
        /// </summary>
        public DateTime? LOGOUT_DATETIME { get; set; }
        public string DEVICE_LOGIN { get; set; }
        public string SESSION_ID { get; set; }
        /// <summary>
        /// IP, browser and platform are free strings with no format check.
        /// </summary>
        public string IP_ADDRESS { get; set; }
        public string BROWSER_INFO { get; set; }
        public string PLATFORM_INFO { get; set; }
    }
}
