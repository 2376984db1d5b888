// Stand-in for the hospital API's patient register: a patient, the account and the file fields the app reads.
using System.Text.Json.Serialization;

namespace JallazaApi;

public class Patient
{
    // Account (never sent to the app).
    [JsonIgnore] public string NationalId => P_ID_NO;
    public string PASSWORD { get; set; }
    public bool HAS_ACCOUNT { get; set; }
    public string EMAIL { get; set; }
    public string HEAD_PATNO { get; set; }
    public DateTime? LAST_LOGIN { get; set; }
    public bool IsDummyPat { get; set; }
    public string ISCORONA { get; set; }
    /// <summary>"true": login and restore send an OTP; "false": they don't (AUTHENTICATION_RESPONSE.ISOTP).</summary>
    public string ISOTP { get; set; } = "true";
    /// <summary>Eligibility code; "6", "7" and "9" refuse registration (eligibiltycode6/7/9).</summary>
    public string ELIG_CODE { get; set; }

    // File (PI_PAT_DETL_1_AND_2 field names).
    public string PATNO { get; set; }
    public string P_ID_NO { get; set; }
    public string P_GIVEN { get; set; }
    public string P_FATHER { get; set; }
    public string P_GFATHER { get; set; }
    public string P_FAM_NAME { get; set; }
    public string P_SEX { get; set; }
    public string P_NAT_CODE { get; set; }
    public string P_REG_HOSP { get; set; }
    public string MOBILE_NO { get; set; }
    public DateTime? DATE_OF_BIRTH { get; set; }
    public DateTime? ELIG_EXPIRY_DATE { get; set; }
    public string PRIME_HC_CODE { get; set; }
    public string HEALTH_CNTR_NAME { get; set; }
    public string HEALTH_CNTR_ARAB { get; set; }
    public string RABET_LIVE { get; set; }
    public string RABET_CODE { get; set; }
    public string HIS_CODE { get; set; }
    public string CLINIC_CODE { get; set; }

    public string FullName => P_GIVEN + " " + P_FATHER + " " + P_FAM_NAME;
}
