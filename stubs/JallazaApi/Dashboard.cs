// Stand-in for the hospital API's dashboard services: the family file list, primary health centres and the service switches the dashboard reads.
using System.Globalization;

namespace JallazaApi;

/// <summary>Dashboard data (seed key "Dashboard").</summary>
public class DashboardData
{
    public List<HealthCenter> HealthCenters { get; set; } = new();
    /// <summary>IsMedicalReportLive answers "1" when true, "0" when false.</summary>
    public bool MedicalReportLive { get; set; } = true;
    /// <summary>Refill service hours on the server's clock, both minutes included ("08:00" to "23:59" = 8:00 AM to 11:59 PM).</summary>
    public string RefillFrom { get; set; } = "08:00";
    public string RefillTo { get; set; } = "23:59";
}

/// <summary>A primary health centre (APS_HEALTH_CENTER_M_OM); choosing it also gives the patient its Rabet and clinic codes.</summary>
public class HealthCenter
{
    public string HEALTH_CENTER { get; set; }
    public string HEALTH_CNTR_NAME { get; set; }
    public string HEALTH_CNTR_ARAB { get; set; }
    public string HC_CODE { get; set; }
    public string RABET_CODE { get; set; }
    public string CLINIC_CODE { get; set; }
}

public partial class State
{
    public DashboardData Dashboard { get; set; } = new();

    /// <summary>The family list of PATIENT_INFO__Get_Patient_Family_Head_Child: the patient first, then the dependants whose HEAD_PATNO is that patient.</summary>
    public List<Patient> Family(string patno)
    {
        lock (Gate)
        {
            var p = Patient(patno);
            if (p == null)
                return null;
            return new[] { p }.Concat(Patients.Where(d => d.HEAD_PATNO == p.PATNO && d.PATNO != p.PATNO)).ToList();
        }
    }

    /// <summary>Is the refill service open now (server clock)?</summary>
    public bool RefillOpen()
    {
        var from = TimeSpan.Parse(Dashboard.RefillFrom, CultureInfo.InvariantCulture);
        var to = TimeSpan.Parse(Dashboard.RefillTo, CultureInfo.InvariantCulture).Add(TimeSpan.FromMinutes(1));
        var t = Now.TimeOfDay;
        return t >= from && t < to;
    }
}

public static partial class Api
{
    /// <summary>A patient's file as PI_PAT_DETL_1_AND_2 (the fields the app reads; no account data).</summary>
    public static object PatientFile(Patient p) => new
    {
        p.HIS_CODE,
        p.RABET_CODE,
        p.CLINIC_CODE,
        p.HEALTH_CNTR_NAME,
        p.HEALTH_CNTR_ARAB,
        p.RABET_LIVE,
        p.PRIME_HC_CODE,
        p.PATNO,
        p.P_FAM_NAME,
        p.P_GIVEN,
        p.P_FATHER,
        p.P_GFATHER,
        p.P_SEX,
        p.P_NAT_CODE,
        p.P_REG_HOSP,
        p.MOBILE_NO,
        E_CODE = p.ELIG_CODE,
        p.P_ID_NO,
        ELIG_EXPIRY_DATE = p.ELIG_EXPIRY_DATE?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
        DATE_OF_BIRTH = p.DATE_OF_BIRTH?.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
        p.FullName,
    };

    static partial void MapDashboard(WebApplication app, State s)
    {
        app.MapGet("/api/Jallaza/PATIENT_INFO__Get_Patient_Family_Head_Child", (string PATNO) =>
        {
            var family = s.Family(PATNO?.Trim());
            if (family == null)
                return Results.NotFound();
            lock (s.Gate)
                return Results.Json(family.Select(PatientFile).ToList());
        });

        app.MapGet("/api/Common/GetHealthCenter", () =>
        {
            lock (s.Gate)
                return Results.Json(s.Dashboard.HealthCenters.Select(h => new { h.HEALTH_CENTER, h.HEALTH_CNTR_NAME, h.HEALTH_CNTR_ARAB, h.HC_CODE, OVERBOOK_FLAG = "N", BLOCKING_FLAG = "N" }).ToList());
        });

        // Both store the chosen centre on the patient: "Success", or "Failed" for an unknown patient or centre.
        IResult UpdateHealthCenter(string patno, string hc)
        {
            lock (s.Gate)
            {
                var p = s.Patient(patno?.Trim());
                var centre = s.Dashboard.HealthCenters.FirstOrDefault(h => h.HEALTH_CENTER == hc?.Trim());
                if (p == null || centre == null)
                    return Str("Failed");
                p.PRIME_HC_CODE = centre.HEALTH_CENTER;
                p.HEALTH_CNTR_NAME = centre.HEALTH_CNTR_NAME;
                p.HEALTH_CNTR_ARAB = centre.HEALTH_CNTR_ARAB;
                p.RABET_CODE = centre.RABET_CODE ?? p.RABET_CODE;
                p.CLINIC_CODE = centre.CLINIC_CODE ?? p.CLINIC_CODE;
                Console.WriteLine($"Health centre of {p.PATNO} set to {centre.HEALTH_CENTER} ({centre.HEALTH_CNTR_NAME})");
                return Str("Success");
            }
        }
        app.MapGet("/api/Common/UpdateHealthCenterCerner", (string PATNUM, string HC) => UpdateHealthCenter(PATNUM, HC));
        app.MapGet("/api/Common/UpdateHealthCenter", (string PATNUM, string HC) => UpdateHealthCenter(PATNUM, HC));

        // The dashboard compares the raw body with "1".
        app.MapGet("/api/Cerner/IsMedicalReportLive", () => Results.Text(s.Dashboard.MedicalReportLive ? "1" : "0"));

        app.MapGet("/api/Common/IsRefillTiming", () => Results.Json(s.RefillOpen()));
    }
}
