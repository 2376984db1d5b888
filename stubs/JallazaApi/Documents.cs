// Stand-in for the hospital API's documents and requests services: sick leaves, clinical visits, admissions, medical report requests, child vaccination requests, transport forms and watcher permits, with their PDFs.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace JallazaApi;

public partial class State
{
    public DocumentsData Documents { get; set; } = new();
}

/// <summary>Documents and requests of all patients (seed key "Documents").</summary>
public class DocumentsData
{
    // Status ids of a medical report request: the app's enum PelriNo.Models.ReportRequestStatus.
    public const long Completed = 0, InProgress = 1, Rejected = 2;

    public List<DocSickLeave> SickLeaves { get; set; } = new();
    public List<DocVisit> Visits { get; set; } = new();
    public List<DocAdmission> Admissions { get; set; } = new();
    public List<DocLookup> ReportTypes { get; set; } = new();
    public List<DocLookup> ReportReasons { get; set; } = new();
    /// <summary>Names of the request statuses (ID = Completed / InProgress / Rejected).</summary>
    public List<DocLookup> ReportStatuses { get; set; } = new();
    /// <summary>Report type hidden from (and refused for) patients under 18, as MedicalRequestNew hides it.</summary>
    public int AdultOnlyReportType { get; set; } = 2;
    public List<DocReportRequest> ReportRequests { get; set; } = new();
    public List<DocDistrict> Districts { get; set; } = new();
    public List<DocPhClinic> PhClinics { get; set; } = new();
    public List<DocVaccMonth> VaccinationMonths { get; set; } = new();
    public List<DocVaccinationRequest> VaccinationRequests { get; set; } = new();
    public List<DocWatcher> Watchers { get; set; } = new();
}

/// <summary>A sick leave (SickLeave). ELIG_CODE "01" = military. SICK_FALG "0" = legacy print route (ViewSickLeavePDF), else Cerner route (ViewSickLeavePDFCer).</summary>
public class DocSickLeave
{
    public long SICKLEAVEDETLS_ID { get; set; }
    public string ENC_ID { get; set; }
    public string PATNO { get; set; }
    public string ELIG_CODE { get; set; }
    /// <summary>Shown by the details popup as the clinic: a clinic name.</summary>
    public string CLINIC_CODE { get; set; }
    public string HOSPITAL { get; set; }
    public string DR_NAME { get; set; }
    public string DOCTOR_CODE { get; set; }
    public DateTime ENC_DATE { get; set; }
    public DateTime STARTDATE { get; set; }
    public long NOOFDAYS { get; set; }
    public DateTime ENDDATE => STARTDATE.AddDays(NOOFDAYS - 1);
    public string SICK_FALG { get; set; } = "1";
    /// <summary>"O" out-patient, "I" in-patient.</summary>
    public string PATIENT_TYPE { get; set; } = "O";
    public string ARRIVAL_CODE { get; set; } = "Walk-in";
    public string STATUS_DESC { get; set; } = "Approved";
    public string DIAGNOSIS { get; set; }

    public bool IsMilitary => ELIG_CODE == "01";
    public bool IsApproved => STATUS_DESC == "Approved";
    /// <summary>A military leave over 30 days, or of an in-patient not arrived by emergency, is printed by the local committee only (as the details popup says).</summary>
    public bool NeedsCommittee => IsMilitary && (NOOFDAYS > 30 || (PATIENT_TYPE == "I" && (ARRIVAL_CODE ?? "").ToUpperInvariant() != "EMERGENCY"));
}

/// <summary>An out-patient clinical visit (CVA_ClinicalVisit / Med_Report_CVA / legacy getAPS_VISIT_DETL with DATE_ID = ID).</summary>
public class DocVisit
{
    public long ID { get; set; }
    public string PATNO { get; set; }
    public DateTime APPT_DATE { get; set; }
    public string APPT_TIME { get; set; }
    public string Health_Center { get; set; }
    public string HEALTH_CNTR_NAME { get; set; }
    public string CLINIC_NAME { get; set; }
    public string Doctor_Code { get; set; }
    public string Doctor_Name { get; set; }
    public int Leave_Days { get; set; }
    public string DIAGNOSIS { get; set; }
    public string ENCOUNTER_ID_NUMBER { get; set; }
    public string FIN_NUMBER { get; set; }
    string msgControl;
    /// <summary>Message control id the appointment slip is fetched by; default "MC" + ID.</summary>
    public string MSG_CONTROL { get => msgControl ?? "MC" + ID; set => msgControl = value; }
}

/// <summary>An admission (CVA_Admission by EPISODE_ID; legacy ADMISSION_CVA by ADMIT_DATE + TRANSACTION_CODE).</summary>
public class DocAdmission
{
    /// <summary>Numeric (MedicalRequestNew converts it to a long).</summary>
    public string EPISODE_ID { get; set; }
    public string PATNO { get; set; }
    public string TRANSACTION_CODE { get; set; }
    public DateTime ADMIT_DATE { get; set; }
    public DateTime? DISCHARGE_DATE { get; set; }
    public string HOSPITAL { get; set; }
    public string Health_Center { get; set; }
    public string CLINIC_NAME { get; set; }
    public string NURSE_STATION { get; set; }
    public string ROOM { get; set; }
    public string BEDNO { get; set; }
    public string BUILDING { get; set; }
    public string Doctor_Code { get; set; }
    public string Doctor_Name { get; set; }
    public string ARRIVAL_CODE { get; set; }
    public string DIAGNOSIS { get; set; }
    public int Leave_Days { get; set; }
}

/// <summary>An {ID, ENG_DESC, AR_DSC} lookup row (MED_REPORT_REQ_TYPES / MED_REPORT_REQ_REASONS).</summary>
public class DocLookup
{
    public int ID { get; set; }
    public string ENG_DESC { get; set; }
    public string AR_DSC { get; set; }
}

/// <summary>A medical report request (MedReport_REQUEST).</summary>
public class DocReportRequest
{
    public long SEQID { get; set; }
    public long? REQ_NO { get; set; }
    public long? FINNO { get; set; }
    public string MRN { get; set; }
    public long STATUS_ID { get; set; }
    public long REPORT_TYPE { get; set; }
    public long REQ_REASON { get; set; }
    public long? NID { get; set; }
    public DateTime REQ_DATE { get; set; }
    public string REQ_SOURCE { get; set; }
    /// <summary>"Out-Patient" (FINNO = visit ID) or "In-Patient" (FINNO = EPISODE_ID).</summary>
    public string VISIT_TYPE { get; set; }
    public string VISIT_DETAILS { get; set; }
    public string REJECTED_REASON { get; set; }
    public DateTime? COMPLETED_DATE { get; set; }
    /// <summary>Findings written by the reporting doctor (PDF of a completed report).</summary>
    public List<string> REPORT_TEXT { get; set; } = new();
}

public class DocDistrict
{
    public int? DISTRICT_ID { get; set; }
    public string DISTRICT_DESC { get; set; }
    public string DISTRICT_EDESC { get; set; }
    public int? AREAS_ID { get; set; }
}

public class DocPhClinic
{
    public string CLINIC_ID { get; set; }
    public string CLINIC_NAME { get; set; }
}

public class DocVaccMonth
{
    public string MONTH_ID { get; set; }
    public string NAME_EN { get; set; }
    public string NAME_AR { get; set; }
}

/// <summary>A stored child vaccination request (VACCINATION_REQUEST as posted, with the id and date given here).</summary>
public class DocVaccinationRequest
{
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
    public int DISTRICT { get; set; }
    public string CLINIC_ID { get; set; }
    public string STATUS { get; set; }
    public DateTime DATE_REQUEST { get; set; }
}

/// <summary>A companion (watcher) permit of an admitted patient (SECURITY_WATCHERLIST).</summary>
public class DocWatcher
{
    public long SERIAL_NO { get; set; }
    public string PATNO { get; set; }
    public string EPISODE_ID { get; set; }
    public string WATCHERNAME { get; set; }
    public string WATCHERNAMEA { get; set; }
    public string ID_IQAMA_NO { get; set; }
    public string RELATION { get; set; }
    public DateTime FROMDATE { get; set; }
    public DateTime TODATE { get; set; }
    public string ROOM_NO { get; set; }
    public string BUILDING { get; set; }
    public string NS_CODE { get; set; }
    public string NS_DESC1 { get; set; }
    public string DOCTOR_CODE { get; set; }
    public string DOCTOR_NAME { get; set; }
    public string REASON_TEXT { get; set; }
    public string STAYTIME { get; set; } = "24 hours";
    public string FLAG_STATUS { get; set; } = "A";
    public DateTime? ADMIN_DATE { get; set; }
    public int APP_DAYS => (TODATE.Date - FROMDATE.Date).Days + 1;
}

public static partial class Api
{
    static partial void MapDocuments(WebApplication app, State s)
    {
        var ci = CultureInfo.InvariantCulture;
        var d = s.Documents;
        string Day(DateTime t) => t.ToString("dd/MM/yyyy", ci);
        string Ymd(DateTime t) => t.ToString("yyyyMMdd", ci);
        string Iso(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss", ci);
        string Q(HttpRequest r, string key) => r.Query[key].ToString().Trim();
        IResult Refuse(int code, string why) => Results.Text(why, "text/plain", null, code);
        IResult PdfResult(string title, IEnumerable<string> lines) => Str(Pdf.Base64(title, lines));
        int Age(Patient p) => p.DATE_OF_BIRTH is DateTime b ? s.Today.Year - b.Year - (s.Today < b.Date.AddYears(s.Today.Year - b.Year) ? 1 : 0) : 0;
        IEnumerable<string> PatientLines(Patient p) => new[]
        {
            "Patient name: " + p.FullName,
            "MRN: " + p.PATNO,
            "National ID: " + p.P_ID_NO,
            "Sex: " + (p.P_SEX == "F" ? "Female" : "Male"),
            "Date of birth: " + (p.DATE_OF_BIRTH is DateTime b ? Day(b) : "") + "  (age " + Age(p) + ")",
        };
        string Lookup(List<DocLookup> list, long id, bool ar = false) => list.FirstOrDefault(x => x.ID == id) is { } l ? (ar ? l.AR_DSC : l.ENG_DESC) : "";
        string Name(string patno) => s.Patient(patno)?.FullName;

        // ---- Sick leaves ----
        object SickLeaveRow(DocSickLeave l) => new
        {
            l.SICKLEAVEDETLS_ID,
            l.ENC_ID,
            l.PATNO,
            PAT_NAME = Name(l.PATNO),
            l.ELIG_CODE,
            l.CLINIC_CODE,
            ENC_DATE = Day(l.ENC_DATE),
            STARTDATE = Day(l.STARTDATE),
            ENDDATE = Day(l.ENDDATE),
            l.NOOFDAYS,
            l.DR_NAME,
            l.HOSPITAL,
            l.SICK_FALG,
            l.PATIENT_TYPE,
            ARRIVAL_CODE = l.ARRIVAL_CODE ?? "",
            l.STATUS_DESC,
        };

        app.MapGet("/api/Common/GET_SICK_LEAVE_INTEGRATED_ENCOUNTER_BY_PAT_ID_ALL", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(d.SickLeaves.Where(l => l.PATNO == p.PATNO).OrderByDescending(l => l.STARTDATE).Select(SickLeaveRow).ToList());
            }
        });

        IResult SickLeavePdf(DocSickLeave l, bool military)
        {
            if (!l.IsApproved)
                return Refuse(400, "Sick leave not approved");
            if (l.NeedsCommittee)
                return Refuse(400, "Kindly visit local committee for print");
            var p = s.Patient(l.PATNO);
            var lines = new List<string> { "Sick leave no: " + l.SICKLEAVEDETLS_ID, "Encounter: " + l.ENC_ID };
            lines.AddRange(PatientLines(p));
            if (military)
                lines.Add("Eligibility: Military (" + l.ELIG_CODE + ")");
            lines.AddRange(new[]
            {
                "Hospital: " + l.HOSPITAL,
                "Clinic: " + l.CLINIC_CODE,
                "Visit date: " + Day(l.ENC_DATE),
                "Patient type: " + (l.PATIENT_TYPE == "I" ? "In-patient" : "Out-patient") + ", arrival: " + l.ARRIVAL_CODE,
                "Diagnosis: " + l.DIAGNOSIS,
                "Doctor: " + l.DR_NAME + (string.IsNullOrEmpty(l.DOCTOR_CODE) ? "" : " (" + l.DOCTOR_CODE + ")"),
                "Sick leave from: " + Day(l.STARTDATE),
                "Sick leave to: " + Day(l.ENDDATE),
                "Number of days: " + l.NOOFDAYS,
                "Status: " + l.STATUS_DESC,
                "Printed: " + s.Now.ToString("dd/MM/yyyy HH:mm", ci),
            });
            return PdfResult(military ? "Military Sick Leave Report" : "Sick Leave Report", lines);
        }

        // Cerner route: ?ID= (civil leaves; the app sends military ones to GetMilitarySickLeavePDF); legacy route: ?ECODE=&patno=&va_id=
        // (the leave must be that patient's; ECODE, when sent, must be the leave's).
        app.MapGet("/api/Common/GetSickLeavePDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var legacy = string.IsNullOrEmpty(Q(r, "ID"));
                if (!long.TryParse(legacy ? Q(r, "va_id") : Q(r, "ID"), out var id) || d.SickLeaves.FirstOrDefault(x => x.SICKLEAVEDETLS_ID == id) is not { } l)
                    return Refuse(404, "Sick leave not found");
                if (legacy && l.PATNO != Q(r, "patno"))
                    return Refuse(404, "Sick leave not found");
                if (legacy && Q(r, "ECODE") is { Length: > 0 } ecode && ecode != l.ELIG_CODE)
                    return Refuse(400, "Eligibility code does not match the sick leave");
                if (!legacy && l.IsMilitary)
                    return Refuse(400, "Military sick leave: print it through GetMilitarySickLeavePDF");
                return SickLeavePdf(l, l.IsMilitary);
            }
        });

        app.MapGet("/api/Common/GetMilitarySickLeavePDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                if (!long.TryParse(Q(r, "ID"), out var id) || d.SickLeaves.FirstOrDefault(x => x.SICKLEAVEDETLS_ID == id) is not { } l)
                    return Refuse(404, "Sick leave not found");
                if (!l.IsMilitary)
                    return Refuse(400, "Not a military sick leave");
                return SickLeavePdf(l, true);
            }
        });

        // ---- Clinical visits ----
        List<DocVisit> VisitsOf(string patno) => d.Visits.Where(v => v.PATNO == patno).OrderByDescending(v => v.APPT_DATE).ThenByDescending(v => v.APPT_TIME).ThenByDescending(v => v.ID).ToList();
        string VisitInfo(DocVisit v) => Day(v.APPT_DATE) + " - " + v.CLINIC_NAME + " - " + v.Doctor_Name;
        DateTime VisitTime(DocVisit v) => TimeSpan.TryParse(v.APPT_TIME, ci, out var t) ? v.APPT_DATE.Date.Add(t) : v.APPT_DATE.Date;

        app.MapGet("/api/Common/GetClinicalVisits", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(VisitsOf(p.PATNO).Select((v, i) => new
                {
                    v.HEALTH_CNTR_NAME,
                    v.Health_Center,
                    v.CLINIC_NAME,
                    v.ID,
                    APPT_DATE = Ymd(v.APPT_DATE),
                    v.APPT_TIME,
                    v.Doctor_Code,
                    v.Doctor_Name,
                    v.Leave_Days,
                    v.ENCOUNTER_ID_NUMBER,
                    RN = i + 1,
                    REQ_NO = (int)v.ID,
                    REQ_ID = (int)v.ID,
                    PAT_CLASS = "O",
                    PAT_LOC_POINT_OF_CARE = v.CLINIC_NAME,
                    PAT_LOC_FACILITY = v.Health_Center,
                    MRN = v.PATNO,
                    ENTRY_DATE = Iso(VisitTime(v)),
                    v.MSG_CONTROL,
                    MSG_TYPE = "ADT",
                    v.FIN_NUMBER,
                }).ToList());
            }
        });

        app.MapGet("/api/Common/Get_OP_Visit", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(VisitsOf(p.PATNO).Select(v => new
                {
                    v.HEALTH_CNTR_NAME,
                    v.Health_Center,
                    v.CLINIC_NAME,
                    v.ID,
                    APPT_DATE = Ymd(v.APPT_DATE),
                    PAT_LOC_FACILITY = v.Health_Center,
                    PAT_LOC_POINT_OF_CARE = v.CLINIC_NAME,
                    v.FIN_NUMBER,
                    v.Doctor_Code,
                    v.Doctor_Name,
                    v.Leave_Days,
                    v.APPT_TIME,
                    REQ_NO = (int)v.ID,
                    v.ENCOUNTER_ID_NUMBER,
                    MRN = v.PATNO,
                    VISITINFOID = v.ID.ToString(ci),
                    VISITINFO = VisitInfo(v) + " - " + v.HEALTH_CNTR_NAME,
                    VISITINFOMOB = VisitInfo(v),
                }).ToList());
            }
        });

        List<string> VisitLines(DocVisit v) => new()
        {
            "Visit no: " + v.ID,
            "Health centre: " + v.HEALTH_CNTR_NAME,
            "Clinic: " + v.CLINIC_NAME,
            "Doctor: " + v.Doctor_Name,
            "Visit date: " + Day(v.APPT_DATE) + " " + v.APPT_TIME,
            "Diagnosis: " + v.DIAGNOSIS,
            "Sick leave days: " + v.Leave_Days,
        };

        IResult VisitPdf(DocVisit v)
        {
            var p = s.Patient(v.PATNO);
            var lines = new List<string>(PatientLines(p));
            lines.Add("This is to certify that the patient attended the clinic as below.");
            lines.AddRange(VisitLines(v));
            lines.Add("Printed: " + s.Now.ToString("dd/MM/yyyy HH:mm", ci));
            return PdfResult("Clinical Visit Attendance", lines);
        }

        app.MapGet("/api/Common/GetClinicalVisitsPDF/{ID}", (string ID, HttpRequest r) =>
        {
            lock (s.Gate)
            {
                if (!long.TryParse(ID, out var id) || d.Visits.FirstOrDefault(v => v.ID == id) is not { } v || v.PATNO != Q(r, "patno"))
                    return Refuse(404, "Clinical visit not found");
                return VisitPdf(v);
            }
        });

        // Legacy: va_id = DATE_ID = the visit ID; HC, when not empty, must be the visit's health centre.
        app.MapGet("/api/Common/GetClinicalVisitPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                if (!long.TryParse(Q(r, "va_id"), out var id) || d.Visits.FirstOrDefault(v => v.ID == id) is not { } v || v.PATNO != Q(r, "patno")
                    || (Q(r, "HC") is { Length: > 0 } hc && hc != v.Health_Center))
                    return Refuse(404, "Clinical visit not found");
                return VisitPdf(v);
            }
        });

        app.MapGet("/api/Common/GetAllCVA_Print", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "patno"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                var visits = VisitsOf(p.PATNO).Where(v => v.APPT_DATE.Date <= s.Today).ToList();
                if (visits.Count == 0)
                    return Refuse(404, "No clinical visits");
                var lines = new List<string>(PatientLines(p)) { "Number of visits: " + visits.Count };
                foreach (var v in visits)
                {
                    lines.Add("");
                    lines.AddRange(VisitLines(v));
                }
                lines.Add("");
                lines.Add("Printed: " + s.Now.ToString("dd/MM/yyyy HH:mm", ci));
                return PdfResult("Clinical Visit Attendance - All Visits", lines);
            }
        });

        app.MapGet("/api/Common/GetAppointmentSlipPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var mc = Q(r, "MSG_CONTROL");
                if (d.Visits.FirstOrDefault(v => v.MSG_CONTROL == mc) is not { } v || mc.Length == 0)
                    return Refuse(404, "Appointment not found");
                var p = s.Patient(v.PATNO);
                var lines = new List<string> { "Reference: " + v.MSG_CONTROL, "Patient name: " + p.FullName, "MRN: " + p.PATNO, "National ID: " + p.P_ID_NO };
                lines.AddRange(new[]
                {
                    "Health centre: " + v.HEALTH_CNTR_NAME,
                    "Clinic: " + v.CLINIC_NAME,
                    "Doctor: " + v.Doctor_Name,
                    "Appointment date: " + Day(v.APPT_DATE),
                    "Appointment time: " + v.APPT_TIME,
                    "Please arrive 15 minutes before the appointment time.",
                });
                return PdfResult("Appointment Slip", lines);
            }
        });

        // ---- Admissions ----
        List<DocAdmission> AdmissionsOf(string patno) => d.Admissions.Where(a => a.PATNO == patno).OrderByDescending(a => a.ADMIT_DATE).ToList();
        int Los(DocAdmission a) => ((a.DISCHARGE_DATE ?? s.Today).Date - a.ADMIT_DATE.Date).Days;
        string AdmissionInfo(DocAdmission a) => Day(a.ADMIT_DATE) + " to " + (a.DISCHARGE_DATE is DateTime t ? Day(t) : "now") + " - " + a.CLINIC_NAME + " - " + a.Doctor_Name;
        object AdmissionRow(DocAdmission a, int i) => new
        {
            HEALTH_CNTR_NAME = a.HOSPITAL,
            a.Health_Center,
            a.CLINIC_NAME,
            a.EPISODE_ID,
            DISCHARGE_DATE = a.DISCHARGE_DATE is DateTime t ? Ymd(t) : null,
            DISCHARGE_TIME = a.DISCHARGE_DATE?.ToString("HH:mm", ci),
            a.NURSE_STATION,
            a.ROOM,
            a.BEDNO,
            ADMIT_DATE = Ymd(a.ADMIT_DATE),
            ADMIT_TIME = a.ADMIT_DATE.ToString("HH:mm", ci),
            a.Doctor_Code,
            a.Doctor_Name,
            Leave_Days = (int?)a.Leave_Days,
            RN = i + 1,
            REQ_NO = int.TryParse(a.EPISODE_ID, out var n) ? n : 0,
            REQ_ID = int.TryParse(a.EPISODE_ID, out var m) ? m : 0,
            PAT_CLASS = "I",
            PAT_LOC_POINT_OF_CARE = a.NURSE_STATION,
            PAT_LOC_ROOM = a.ROOM,
            PAT_LOC_BED = a.BEDNO,
            PAT_LOC_FACILITY = a.Health_Center,
            PAT_LOC_BUILDING = a.BUILDING,
            ADMIT_DATETIME = a.ADMIT_DATE.ToString("yyyyMMddHHmm", ci),
            DISC_DATETIME = a.DISCHARGE_DATE?.ToString("yyyyMMddHHmm", ci),
            MRN = a.PATNO,
            ENTRY_DATE = Iso(a.ADMIT_DATE),
            FIN_NUMBER = a.EPISODE_ID,
            VISITINFOID = a.EPISODE_ID,
            VISITINFO = AdmissionInfo(a) + " - " + a.HOSPITAL,
            VISITINFOMOB = AdmissionInfo(a),
        };

        IResult AdmissionsList(HttpRequest r)
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(AdmissionsOf(p.PATNO).Select(AdmissionRow).ToList());
            }
        }
        app.MapGet("/api/Common/GetAdmissions", AdmissionsList);
        app.MapGet("/api/Common/Get_IP_Visit", AdmissionsList);

        IResult AdmissionPdf(DocAdmission a)
        {
            var lines = new List<string> { "Episode: " + a.EPISODE_ID, "Transaction code: " + a.TRANSACTION_CODE };
            lines.AddRange(PatientLines(s.Patient(a.PATNO)));
            lines.AddRange(new[]
            {
                "Hospital: " + a.HOSPITAL,
                "Department: " + a.CLINIC_NAME,
                "Ward / room / bed: " + a.NURSE_STATION + " / " + a.ROOM + " / " + a.BEDNO,
                "Admission date: " + a.ADMIT_DATE.ToString("dd/MM/yyyy HH:mm", ci),
                "Discharge date: " + (a.DISCHARGE_DATE?.ToString("dd/MM/yyyy HH:mm", ci) ?? "Still admitted"),
                "Length of stay: " + Los(a) + " days",
                "Arrival: " + a.ARRIVAL_CODE,
                "Doctor: " + a.Doctor_Name + (string.IsNullOrEmpty(a.Doctor_Code) ? "" : " (" + a.Doctor_Code + ")"),
                "Diagnosis: " + a.DIAGNOSIS,
                "Printed: " + s.Now.ToString("dd/MM/yyyy HH:mm", ci),
            });
            return PdfResult("Admission Report", lines);
        }

        app.MapGet("/api/Common/GetAdmissionsPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var ep = Q(r, "EPISODE_ID");
                if (d.Admissions.FirstOrDefault(a => a.EPISODE_ID == ep) is not { } a || a.PATNO != Q(r, "patno"))
                    return Refuse(404, "Admission not found");
                return AdmissionPdf(a);
            }
        });

        // Legacy: va_id = ADMIT_DATE ("yyyyMMdd" or "dd/MM/yyyy"), trans_code = TRANSACTION_CODE, of that patient.
        app.MapGet("/api/Common/GetAdmissionPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var va = Q(r, "va_id");
                var a = d.Admissions.FirstOrDefault(x => x.PATNO == Q(r, "patno") && x.TRANSACTION_CODE == Q(r, "trans_code")
                    && (va == Ymd(x.ADMIT_DATE) || va == Day(x.ADMIT_DATE)));
                return a == null ? Refuse(404, "Admission not found") : AdmissionPdf(a);
            }
        });

        // ---- Medical report requests ----
        app.MapGet("/api/Common/Get_MedReq_Types", () => { lock (s.Gate) return Results.Json(d.ReportTypes.OrderBy(t => t.ID).ToList()); });
        app.MapGet("/api/Common/Get_MedReq_Reasons", () => { lock (s.Gate) return Results.Json(d.ReportReasons.OrderBy(t => t.ID).ToList()); });

        string RequestVisit(DocReportRequest q) => q.VISIT_DETAILS
            ?? (q.VISIT_TYPE == "In-Patient" ? d.Admissions.FirstOrDefault(a => a.EPISODE_ID == q.FINNO?.ToString(ci)) is { } a ? AdmissionInfo(a) : null
                : d.Visits.FirstOrDefault(v => v.ID == q.FINNO) is { } v ? VisitInfo(v) : null);
        object RequestRow(DocReportRequest q) => new
        {
            SEQID = (long?)q.SEQID,
            q.REQ_NO,
            q.FINNO,
            q.MRN,
            STATUS_ID = (long?)q.STATUS_ID,
            REPORT_TYPE = (long?)q.REPORT_TYPE,
            q.NID,
            REQ_DATE = Iso(q.REQ_DATE),
            REQ_REASON = (long?)q.REQ_REASON,
            q.REQ_SOURCE,
            q.VISIT_TYPE,
            VISIT_DETAILS = RequestVisit(q),
            REP_TYPE_ARDESC = Lookup(d.ReportTypes, q.REPORT_TYPE, true),
            REP_TYPE_ENDESC = Lookup(d.ReportTypes, q.REPORT_TYPE),
            REP_STATUS_ARDESC = Lookup(d.ReportStatuses, q.STATUS_ID, true),
            REP_STATUS_ENDESC = Lookup(d.ReportStatuses, q.STATUS_ID),
            REQ_DATE2 = Day(q.REQ_DATE),
            REJECTED_REASON = q.STATUS_ID == DocumentsData.Rejected ? q.REJECTED_REASON : null,
            Req_Res_ARDESC = Lookup(d.ReportReasons, q.REQ_REASON, true),
            Req_Res_DESC = Lookup(d.ReportReasons, q.REQ_REASON),
            SEQID_FILE = q.STATUS_ID == DocumentsData.Completed ? (long?)q.SEQID : null,
            DELETED = (long?)0,
        };

        app.MapGet("/api/Common/Get_ALL_MedRequest", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(d.ReportRequests.Where(q => q.MRN == p.PATNO).OrderByDescending(q => q.REQ_DATE).ThenByDescending(q => q.SEQID).Select(RequestRow).ToList());
            }
        });

        // Answers (JSON string): "Success", "Record already exist", or "error: <why>" (the page shows TransactionFailed for any text containing "error").
        app.MapPost("/api/Common/SubmitMedicalRequest", async (HttpRequest r) =>
        {
            if (await DocBody(r) is not JsonElement b)
                return Refuse(400, "Unreadable request");
            lock (s.Gate)
            {
                var p = s.Patient(DocStr(b, "MRN")?.Trim());
                if (p == null)
                    return Str("error: unknown patient");
                var type = DocLong(b, "REPORT_TYPE");
                var reason = DocLong(b, "REQ_REASON");
                if (type == null || !d.ReportTypes.Any(t => t.ID == type))
                    return Str("error: unknown report type");
                if (reason == null || !d.ReportReasons.Any(t => t.ID == reason))
                    return Str("error: unknown request reason");
                if (type == d.AdultOnlyReportType && Age(p) < 18)
                    return Str("error: report type not available for patients under 18");
                var visitType = DocStr(b, "VISIT_TYPE");
                var fin = DocLong(b, "FINNO") ?? DocLong(b, "REQ_NO");
                string details;
                if (visitType == "Out-Patient" && d.Visits.FirstOrDefault(v => v.ID == fin && v.PATNO == p.PATNO) is { } v)
                    details = VisitInfo(v);
                else if (visitType == "In-Patient" && d.Admissions.FirstOrDefault(a => a.EPISODE_ID == fin?.ToString(ci) && a.PATNO == p.PATNO) is { } a)
                    details = AdmissionInfo(a);
                else
                    return Str("error: unknown visit");
                if (d.ReportRequests.Any(q => q.MRN == p.PATNO && q.VISIT_TYPE == visitType && q.FINNO == fin && q.REPORT_TYPE == type && q.STATUS_ID != DocumentsData.Rejected))
                    return Str("Record already exist");
                var sent = DocStr(b, "VISIT_DETAILS");
                var req = new DocReportRequest
                {
                    SEQID = d.ReportRequests.Select(q => q.SEQID).DefaultIfEmpty(9000).Max() + 1,
                    REQ_NO = fin,
                    FINNO = fin,
                    MRN = p.PATNO,
                    STATUS_ID = DocumentsData.InProgress,
                    REPORT_TYPE = type.Value,
                    REQ_REASON = reason.Value,
                    NID = DocLong(b, "NID"),
                    REQ_DATE = s.Now,
                    REQ_SOURCE = DocStr(b, "REQ_SOURCE") ?? "MOBILE",
                    VISIT_TYPE = visitType,
                    VISIT_DETAILS = string.IsNullOrWhiteSpace(sent) ? details : sent,
                };
                d.ReportRequests.Add(req);
                Console.WriteLine($"Medical report request {req.SEQID} stored for {p.PATNO} ({visitType} {fin}, type {type})");
                return Str("Success");
            }
        });

        app.MapGet("/api/Common/GetMedicalReportPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                if (!long.TryParse(Q(r, "SEQID"), out var id) || d.ReportRequests.FirstOrDefault(q => q.SEQID == id) is not { } q)
                    return Refuse(404, "Medical report not found");
                if (q.STATUS_ID != DocumentsData.Completed)
                    return Refuse(400, "Medical report not completed");
                var p = s.Patient(q.MRN);
                var lines = new List<string> { "Request no: " + q.SEQID, "Report type: " + Lookup(d.ReportTypes, q.REPORT_TYPE), "Reason: " + Lookup(d.ReportReasons, q.REQ_REASON) };
                lines.AddRange(PatientLines(p));
                lines.Add("Visit type: " + q.VISIT_TYPE);
                lines.Add("Visit: " + RequestVisit(q));
                if (q.VISIT_TYPE == "Out-Patient" && d.Visits.FirstOrDefault(v => v.ID == q.FINNO) is { } v)
                    lines.AddRange(new[] { "Health centre: " + v.HEALTH_CNTR_NAME, "Clinic: " + v.CLINIC_NAME, "Doctor: " + v.Doctor_Name, "Diagnosis: " + v.DIAGNOSIS });
                if (q.VISIT_TYPE == "In-Patient" && d.Admissions.FirstOrDefault(a => a.EPISODE_ID == q.FINNO?.ToString(ci)) is { } a)
                    lines.AddRange(new[] { "Hospital: " + a.HOSPITAL, "Department: " + a.CLINIC_NAME, "Doctor: " + a.Doctor_Name, "Admitted: " + Day(a.ADMIT_DATE) + ", discharged: " + (a.DISCHARGE_DATE is DateTime t ? Day(t) : "-") + " (" + Los(a) + " days)", "Diagnosis: " + a.DIAGNOSIS });
                lines.Add("");
                lines.AddRange(q.REPORT_TEXT);
                lines.Add("");
                lines.Add("Requested: " + Day(q.REQ_DATE) + "   Issued: " + (q.COMPLETED_DATE is DateTime c ? Day(c) : Day(s.Today)));
                return PdfResult("Medical Report", lines);
            }
        });

        // ---- Child vaccination ----
        app.MapGet("/api/Common/CHILD_VACCINATION_INFO", () =>
        {
            lock (s.Gate)
                return Results.Json(new { DISTRICT = d.Districts.ToList(), PH_CLINIC = d.PhClinics.ToList(), VACCINATION_MONTHS = d.VaccinationMonths.ToList() });
        });

        // Answers (JSON string): "Success", "Record already exist" (an open request for that child and that age), or "Failed: <why>" (the page shows TransactionFailed).
        app.MapPost("/api/Common/INSERT_REQUEST_VACCINATION", async (HttpRequest r) =>
        {
            if (await DocBody(r) is not JsonElement b)
                return Refuse(400, "Unreadable request");
            lock (s.Gate)
            {
                string F(string n) => DocStr(b, n)?.Trim() ?? "";
                var p = s.Patient(F("MRN"));
                if (p == null)
                    return Str("Failed: unknown patient");
                if (F("ID_NO").Length > 0 && F("ID_NO") != p.P_ID_NO)
                    return Str("Failed: ID number does not match the patient's file");
                if (!Regex.IsMatch(F("PAT_CONTACT"), @"^05\d{8}$"))
                    return Str("Failed: invalid mobile number");
                if (new[] { "GIVEN_NAME_AR", "FATHER_NAME_AR", "GFATHER_NAME_AR", "FAMILY_NAME_AR", "HOME_LOCATION" }.FirstOrDefault(n => F(n).Length == 0) is { } missing)
                    return Str("Failed: " + missing + " is required");
                var district = DocLong(b, "DISTRICT");
                if (!d.Districts.Any(x => x.DISTRICT_ID == district))
                    return Str("Failed: unknown district");
                var month = F("VACCINATION_INFO");
                if (!d.VaccinationMonths.Any(x => x.MONTH_ID == month))
                    return Str("Failed: unknown vaccination month");
                if (d.VaccinationRequests.Any(x => x.MRN == p.PATNO && x.VACCINATION_INFO == month && x.STATUS == "Request"))
                    return Str("Record already exist");
                var req = new DocVaccinationRequest
                {
                    VACC_ID = d.VaccinationRequests.Select(x => x.VACC_ID).DefaultIfEmpty(0).Max() + 1,
                    MRN = p.PATNO,
                    ID_NO = p.P_ID_NO,
                    FAMILY_NAME = p.P_FAM_NAME,
                    GIVEN_NAME = p.P_GIVEN,
                    FATHER_NAME = p.P_FATHER,
                    GFATHER_NAME = p.P_GFATHER,
                    FAMILY_NAME_AR = F("FAMILY_NAME_AR"),
                    GIVEN_NAME_AR = F("GIVEN_NAME_AR"),
                    FATHER_NAME_AR = F("FATHER_NAME_AR"),
                    GFATHER_NAME_AR = F("GFATHER_NAME_AR"),
                    PAT_AGE = F("PAT_AGE"),
                    PAT_CONTACT = F("PAT_CONTACT"),
                    HOME_LOCATION = F("HOME_LOCATION"),
                    VACCINATION_INFO = month,
                    DISTRICT = (int)district.Value,
                    CLINIC_ID = F("CLINIC_ID"),
                    STATUS = "Request",
                    DATE_REQUEST = s.Now,
                };
                d.VaccinationRequests.Add(req);
                Console.WriteLine($"Vaccination request {req.VACC_ID} stored for {p.PATNO} (month {month}, district {district})");
                return Str("Success");
            }
        });

        // ---- Transport form ----
        app.MapGet("/api/Common/GetTransportFormPDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "patno"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                var lines = new List<string>(PatientLines(p))
                {
                    "Mobile: " + p.MOBILE_NO,
                    "Health centre: " + (p.HEALTH_CNTR_NAME ?? "None"),
                    "Date issued: " + Day(s.Today),
                    "The patient named above is to be transported to the clinic for the appointment.",
                };
                return PdfResult("Transport Form", lines);
            }
        });

        // ---- Watcher (companion) permits ----
        app.MapGet("/api/Common/GetWatcherList", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                var p = s.Patient(Q(r, "PATNO"));
                if (p == null)
                    return Refuse(404, "Unknown patient");
                return Results.Json(d.Watchers.Where(w => w.PATNO == p.PATNO).OrderByDescending(w => w.FROMDATE).Select(w => new
                {
                    SERIAL_NO = (long?)w.SERIAL_NO,
                    w.APP_DAYS,
                    w.FLAG_STATUS,
                    PRINT_FLAG = (long?)1,
                    REQ_ID = (long?)w.SERIAL_NO,
                    ADMIN_DATE = Iso(w.ADMIN_DATE ?? w.FROMDATE),
                    APP_DATE = Iso(w.FROMDATE),
                    FROMDATE = Iso(w.FROMDATE),
                    TODATE = Iso(w.TODATE),
                    w.PATNO,
                    w.ROOM_NO,
                    w.RELATION,
                    w.REASON_TEXT,
                    w.DOCTOR_CODE,
                    w.ID_IQAMA_NO,
                    w.STAYTIME,
                    w.WATCHERNAME,
                    w.WATCHERNAMEA,
                    w.NS_CODE,
                    w.NS_DESC1,
                    w.BUILDING,
                    PATNAME = p.FullName,
                    SEX = p.P_SEX,
                    PAT_ID_No = p.P_ID_NO,
                    DATE_FROM = Day(w.FROMDATE),
                    DATE_TO = Day(w.TODATE),
                    ISVIEW = true,
                }).ToList());
            }
        });

        app.MapGet("/api/Common/GenerateWatcherReport_PDF", (HttpRequest r) =>
        {
            lock (s.Gate)
            {
                if (!long.TryParse(Q(r, "SNO"), out var sno) || d.Watchers.FirstOrDefault(w => w.SERIAL_NO == sno) is not { } w)
                    return Refuse(404, "Watcher permit not found");
                var p = s.Patient(w.PATNO);
                var lines = new List<string> { "Serial no: " + w.SERIAL_NO };
                lines.AddRange(PatientLines(p));
                lines.AddRange(new[]
                {
                    "Building: " + w.BUILDING + ", nursing station: " + w.NS_DESC1 + ", room: " + w.ROOM_NO,
                    "Doctor: " + w.DOCTOR_NAME,
                    "Watcher name: " + w.WATCHERNAME,
                    "Watcher ID / Iqama: " + w.ID_IQAMA_NO,
                    "Relation: " + w.RELATION,
                    "From: " + Day(w.FROMDATE) + "   To: " + Day(w.TODATE) + "   (" + w.APP_DAYS + " days, " + w.STAYTIME + ")",
                    "Reason: " + w.REASON_TEXT,
                    "Printed: " + s.Now.ToString("dd/MM/yyyy HH:mm", ci),
                });
                return PdfResult("Companion (Watcher) Permit", lines);
            }
        });
    }

    /// <summary>The JSON object of a POST body, or null when it is not one.</summary>
    static async Task<JsonElement?> DocBody(HttpRequest r)
    {
        try
        {
            using var doc = await JsonDocument.ParseAsync(r.Body);
            return doc.RootElement.ValueKind == JsonValueKind.Object ? doc.RootElement.Clone() : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static JsonElement? DocProp(JsonElement o, string name) =>
        o.EnumerateObject().Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Select(p => (JsonElement?)p.Value).FirstOrDefault();

    static string DocStr(JsonElement o, string name) => DocProp(o, name) is { } v
        ? v.ValueKind switch { JsonValueKind.String => v.GetString(), JsonValueKind.Number => v.GetRawText(), _ => null }
        : null;

    static long? DocLong(JsonElement o, string name) =>
        long.TryParse(DocStr(o, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : null;
}
