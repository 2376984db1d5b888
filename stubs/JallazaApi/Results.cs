// Stand-in for the hospital API's lab (LIS/CDR) and radiology (RIS) result services: orders per patient, their results and report texts.
using System.Globalization;
using System.Text.RegularExpressions;

namespace JallazaApi;

/// <summary>Lab and radiology orders of all patients (seed key "Results").</summary>
public class ResultsData
{
    public List<ResultOrder> Lab { get; set; } = new();
    public List<ResultOrder> Radiology { get; set; } = new();
}

/// <summary>One lab or radiology order. CODE "CD:nnnn" = coded service (NAME is its text); no CODE = the NAME is the service id.</summary>
public class ResultOrder
{
    public string PATNO { get; set; }
    public string ORDER_NO { get; set; }
    public string ACCESSION_NO { get; set; }
    public string CODE { get; set; }
    public string NAME { get; set; }
    public string STATUS { get; set; }
    public string SECTION { get; set; }
    public string SPECIMEN { get; set; }
    public string PRIORITY { get; set; }
    public string DOCTOR { get; set; }
    public string PERFORMING_BY { get; set; }
    public string APPROVED_BY { get; set; }
    public DateTime ORDERED { get; set; }
    public DateTime? COLLECTED { get; set; }
    public DateTime? RESULTED { get; set; }
    public List<ResultRow> Results { get; set; } = new();

    public bool IsCompleted => string.Equals(STATUS?.Trim(), "Completed", StringComparison.OrdinalIgnoreCase);
}

/// <summary>One result row: a measured VALUE against its RANGE, or a narrative REPORT (lines separated by &lt;br/&gt;).</summary>
public class ResultRow
{
    public string TEST { get; set; }
    public string VALUE { get; set; }
    public string UNITS { get; set; }
    public string RANGE { get; set; }
    public string REPORT { get; set; }
    public string COMMENTS { get; set; }
}

/// <summary>The abnormal-flag rule: a numeric value against its reference range.</summary>
public static class ResultFlags
{
    static readonly Regex Between = new(@"^\s*(-?\d+(?:\.\d+)?)\s*-\s*(-?\d+(?:\.\d+)?)\s*$");
    static readonly Regex Bound = new(@"^\s*(<=|>=|<|>)\s*(-?\d+(?:\.\d+)?)\s*$");

    /// <summary>"L" below the range, "H" above it, "N" within it; "" when the value or the range is not numeric (text results, reports).
    /// Ranges: "a-b" (a and b count as normal), "&lt;b", "&lt;=b", "&gt;a", "&gt;=a".</summary>
    public static string Flag(string value, string range)
    {
        if (!decimal.TryParse(value?.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) || string.IsNullOrWhiteSpace(range))
            return "";
        if (Between.Match(range) is { Success: true } m)
        {
            var lo = decimal.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            var hi = decimal.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            return v < lo ? "L" : v > hi ? "H" : "N";
        }
        if (Bound.Match(range) is { Success: true } b)
        {
            var x = decimal.Parse(b.Groups[2].Value, CultureInfo.InvariantCulture);
            return b.Groups[1].Value switch
            {
                "<" => v < x ? "N" : "H",
                "<=" => v <= x ? "N" : "H",
                ">" => v > x ? "N" : "L",
                _ => v >= x ? "N" : "L",
            };
        }
        return "";
    }

    /// <summary>The colour of the test name: "Red" for H/L, "Green" for N, "Black" when there is no flag.</summary>
    public static string Color(string flag) => flag switch { "H" or "L" => "Red", "N" => "Green", _ => "Black" };
}

public partial class State
{
    public ResultsData Results { get; set; } = new();
}

public static partial class Api
{
    static partial void MapResults(WebApplication app, State s)
    {
        const string DateTimeShown = "dd/MM/yyyy HH:mm";
        string Q(HttpRequest r, string name) => r.Query[name].ToString().Trim();
        string Shown(DateTime? d, string format = DateTimeShown) => d?.ToString(format, CultureInfo.InvariantCulture) ?? "";
        string[] Lines(string text) => (text ?? "").Split(new[] { "<br/>", "<br />", "<br>" }, StringSplitOptions.None);

        // The patient's orders, newest first; null when the patient does not exist.
        List<ResultOrder> OrdersOf(List<ResultOrder> all, string patno)
        {
            lock (s.Gate)
                return s.Patient(patno) == null ? null : all.Where(o => o.PATNO == patno).OrderByDescending(o => o.ORDERED).ToList();
        }

        // One order of that patient (by order number; the accession number must match when given), else null.
        ResultOrder OrderOf(IEnumerable<ResultOrder> all, string patno, string orderNo, string accession)
        {
            lock (s.Gate)
                return all.FirstOrDefault(o => o.PATNO == patno && o.ORDER_NO == orderNo
                    && (accession == "" || string.Equals(o.ACCESSION_NO ?? "", accession, StringComparison.OrdinalIgnoreCase)));
        }

        object Obr(ResultOrder o, int reqId) => new
        {
            REQ_ID = reqId,
            MRN = o.PATNO,
            PLACER_ORDNO_IDEN = o.ORDER_NO,
            UNIVERSAL_SERV_IDEN_IDEN = string.IsNullOrEmpty(o.CODE) ? o.NAME : o.CODE,
            UNIVERSAL_SERV_IDEN_TEXT = string.IsNullOrEmpty(o.CODE) ? "" : o.NAME,
            OBS_DATETIME = Shown(o.COLLECTED ?? o.ORDERED),
            SPECIMEN_RECEIVED_DATETIME = Shown(o.COLLECTED),
            RSULT_RPORT_STATUS_DATETIME = Shown(o.RESULTED),
            DIAGNOSIS_SERV_SECT_ID = o.SECTION ?? "",
            RESULT_STATUS = o.IsCompleted ? "F" : "P",
            PARENT_RESULT = "",
            QT_START_DATETIME = Shown(o.ORDERED),
            QT_PRIORITTY = o.PRIORITY ?? "Routine",
            ACCESSION_NO = o.ACCESSION_NO ?? "",
            ACCESSION_NO_DISPLAY = o.ACCESSION_NO ?? "",
            STATUS = o.STATUS ?? "",
            TEST_NAME = o.NAME,
            SPECIMEN_SOURCE = o.SPECIMEN ?? "",
            IS_MICRO_SPEC = string.Equals(o.SECTION, "MIC", StringComparison.OrdinalIgnoreCase),
            OBS_DATE = Shown(o.COLLECTED ?? o.ORDERED, "dd/MM/yyyy"),
            OBS_TIME = Shown(o.COLLECTED ?? o.ORDERED, "HH:mm"),
        };

        IEnumerable<object> Obx(ResultOrder o, int reqId) => o.Results.Select((r, i) =>
        {
            bool report = !string.IsNullOrEmpty(r.REPORT);
            string flag = report ? "" : ResultFlags.Flag(r.VALUE, r.RANGE);
            return (object)new
            {
                REQ_ID = reqId,
                MRN = o.PATNO,
                SET_ID = (i + 1).ToString(CultureInfo.InvariantCulture),
                OBS_TEXT = r.TEST,
                VALUE_TYPE = report ? "FT" : decimal.TryParse(r.VALUE, NumberStyles.Number, CultureInfo.InvariantCulture, out _) ? "NM" : "ST",
                UNITS_NAME = r.UNITS ?? "",
                REF_RANGE = r.RANGE ?? "",
                OBS_VALUE = report ? r.REPORT : r.VALUE ?? "",
                OBS_VALUE_D = report ? "" : r.VALUE ?? "",
                ABNORMAL_FLAGS = flag,
                DATETIME_OBSERVATION = Shown(o.RESULTED ?? o.COLLECTED),
                COMMENTS = r.COMMENTS ?? "",
                SPECIMEN_SOURCE = o.SPECIMEN ?? "",
                COLOR = ResultFlags.Color(flag),
                OBR_ID = reqId,
                COMMENT_TESTNAME = !string.IsNullOrEmpty(r.COMMENTS),
                REPORT_TESTVALUE = report,
            };
        });

        // Cerner lists (NewLabPage, RadiologyPageCerner): MAIN_LAB_OBR rows without their results.
        IResult OrderList(List<ResultOrder> all, HttpRequest r)
        {
            var orders = OrdersOf(all, Q(r, "PATNO"));
            if (orders == null)
                return Results.NotFound();
            return Results.Json(orders.Select(o => Obr(o, all.IndexOf(o) + 1)).ToList());
        }

        // Cerner results of one order (NewLabDetlPage, RadiologyDatailPageCerner): DETL_LAB_OBX rows.
        IResult OrderResults(List<ResultOrder> all, HttpRequest r)
        {
            if (OrderOf(all, Q(r, "PATNO"), Q(r, "ORDER_NO"), Q(r, "ACCESSION_NO")) is { } o)
                return Results.Json(Obx(o, all.IndexOf(o) + 1).ToList());
            return Results.NotFound();
        }

        app.MapGet("/api/Common/getNewPATLAB_NOLABDETL", (HttpRequest r) => OrderList(s.Results.Lab, r));
        app.MapGet("/api/Common/getNewPATRAD_NOLABDETL", (HttpRequest r) => OrderList(s.Results.Radiology, r));
        app.MapGet("/api/Common/getNewPATLAB_DET_NOREQ_ID", (HttpRequest r) => OrderResults(s.Results.Lab, r));
        app.MapGet("/api/Common/getNewPATRAD_DET_NOREQ_ID", (HttpRequest r) => OrderResults(s.Results.Radiology, r));

        // Older CDR lab list (LabPage): OBR_CDR rows; ORDER_STATUS upper case ("COMPLETED").
        app.MapGet("/api/Common/getPATLAB", (HttpRequest r) =>
        {
            var orders = OrdersOf(s.Results.Lab, Q(r, "PATNO"));
            if (orders == null)
                return Results.NotFound();
            return Results.Json(orders.Select(o => new
            {
                PROC_CODE = o.NAME,
                TEST_CODE = string.IsNullOrEmpty(o.CODE) ? o.NAME : o.CODE,
                REQ_DOCTOR_CODE = o.DOCTOR ?? "",
                ACCESSION_NO = o.ACCESSION_NO ?? "",
                ORDER_NO = o.ORDER_NO,
                ORDER_DATE = o.ORDERED.Date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                ORDER_TIME = Shown(o.ORDERED, "HH:mm"),
                ORDER_STATUS = (o.STATUS ?? "").Trim().ToUpperInvariant(),
                PATIENT_NO = o.PATNO,
                CUSTOM_ORD_DATE = Shown(o.ORDERED, "dd/MM/yyyy"),
            }).ToList());
        });

        // Older CDR lab report text (LabDetailPage): one {TEXT} per line.
        app.MapGet("/api/Common/getLabTestResultText", (HttpRequest r) =>
        {
            var o = OrderOf(s.Results.Lab, Q(r, "PATNO"), Q(r, "ORDER_NO"), "");
            if (o == null)
                return Results.NotFound();
            var lines = new List<string> { o.NAME + " - order " + o.ORDER_NO + " - " + (o.STATUS ?? "") };
            if (o.Results.Count == 0)
                lines.Add("Result pending.");
            foreach (var row in o.Results)
            {
                if (!string.IsNullOrEmpty(row.REPORT))
                {
                    lines.Add(row.TEST + ":");
                    lines.AddRange(Lines(row.REPORT));
                }
                else
                {
                    var flag = ResultFlags.Flag(row.VALUE, row.RANGE);
                    lines.Add(row.TEST + ": " + row.VALUE + (string.IsNullOrEmpty(row.UNITS) ? "" : " " + row.UNITS)
                        + (string.IsNullOrEmpty(row.RANGE) ? "" : " (range " + row.RANGE + ")") + (flag == "" ? "" : " " + flag));
                }
                if (!string.IsNullOrEmpty(row.COMMENTS))
                    lines.AddRange(Lines("Comment: " + row.COMMENTS));
            }
            return Results.Json(lines.Select(t => new { TEXT = t }).ToList());
        });

        // Older RIS list (RadiologyPage): RadioResult rows; REPORT_KEY = the order number.
        app.MapGet("/api/Common/getRadTestResults", (HttpRequest r) =>
        {
            var orders = OrdersOf(s.Results.Radiology, Q(r, "PATNO"));
            if (orders == null)
                return Results.NotFound();
            return Results.Json(orders.Select(o => new
            {
                APPROVED_BY = o.APPROVED_BY ?? "",
                PERFORMING_BY = o.PERFORMING_BY ?? "",
                PROCEDURE_KEY = string.IsNullOrEmpty(o.CODE) ? o.NAME : o.CODE,
                PROCEDURE_NAME = o.NAME,
                PROCEDURE_START = Shown(o.COLLECTED ?? o.ORDERED),
                REPORT_KEY = o.ORDER_NO,
                SECTION_CODE = o.SECTION ?? "",
            }).ToList());
        });

        // Older RIS report text (RadiologyDetailPage): one {BEFUND_ASCII_TEXT} per line.
        app.MapGet("/api/Common/getRadTestResultsText", (HttpRequest r) =>
        {
            var o = OrderOf(s.Results.Radiology, Q(r, "PATNO"), Q(r, "REPORT_KEY"), "");
            if (o == null)
                return Results.NotFound();
            var lines = new List<string> { o.NAME + " - " + Shown(o.COLLECTED ?? o.ORDERED) };
            var reports = o.Results.Where(x => !string.IsNullOrEmpty(x.REPORT)).ToList();
            if (reports.Count == 0)
                lines.Add("Report not yet available.");
            foreach (var row in reports)
            {
                lines.Add(row.TEST + ":");
                lines.AddRange(Lines(row.REPORT));
            }
            if (reports.Count > 0 && !string.IsNullOrEmpty(o.APPROVED_BY))
                lines.Add("Approved by " + o.APPROVED_BY);
            return Results.Json(lines.Select(t => new { BEFUND_ASCII_TEXT = t }).ToList());
        });
    }
}
