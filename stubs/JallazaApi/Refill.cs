// Stand-in for the hospital API's pharmacy refill service: prescriptions, pickup places, refill orders and their drugs, medication lists.
using System.Globalization;
using System.Text.RegularExpressions;

namespace JallazaApi;

public partial class State
{
    public RefillData Refill { get; set; } = new();
}

/// <summary>Prescriptions, refill orders and lookups of all patients (seed key "Refill").</summary>
public class RefillData
{
    /// <summary>A prescription may be refilled this many days before its last supply runs out.</summary>
    public int GraceDays { get; set; } = 7;
    public List<RefillCity> Cities { get; set; } = new();
    /// <summary>Pickup places: MASTER_LOC "0" = top level; MASTER_LOC "2" = the centres under LOC_ID "2".</summary>
    public List<RefillLocation> Locations { get; set; } = new();
    public List<RefillStatus> OrderStatuses { get; set; } = new();
    public List<RefillStatus> DrugStatuses { get; set; } = new();
    public List<RefillPrescription> Prescriptions { get; set; } = new();
    public List<RefillOrder> Orders { get; set; } = new();

    /// <summary>Order statuses that still hold their drugs (submitted, in progress, ready); 4 collected and 5 cancelled are closed.</summary>
    public static bool IsOpenOrder(RefillOrder o) => o.ORDER_STATUS is 1 or 2 or 3;
    public const int DrugCancelled = 3;

    static bool Weekend(DateTime d) => d.DayOfWeek is DayOfWeek.Friday or DayOfWeek.Saturday;

    /// <summary>First day an order may be collected: tomorrow, moved past Friday/Saturday (as the app computes it).</summary>
    public static DateTime FirstCollectionDay(DateTime today)
    {
        var d = today.Date.AddDays(1);
        return d.DayOfWeek == DayOfWeek.Friday ? d.AddDays(2) : d.DayOfWeek == DayOfWeek.Saturday ? d.AddDays(1) : d;
    }

    /// <summary>Last day an order may be collected: first day + 2, moved past Friday/Saturday.</summary>
    public static DateTime LastCollectionDay(DateTime today)
    {
        var d = FirstCollectionDay(today).AddDays(2);
        return d.DayOfWeek == DayOfWeek.Friday ? d.AddDays(2) : d.DayOfWeek == DayOfWeek.Saturday ? d.AddDays(1) : d;
    }

    public static bool IsCollectionDay(DateTime day, DateTime today) =>
        day.Date >= FirstCollectionDay(today) && day.Date <= LastCollectionDay(today) && !Weekend(day);

    /// <summary>"Valid", or why the prescription cannot be refilled today: "Expired", "No refills left", "Already ordered", "Not due".</summary>
    public string Validity(RefillPrescription p, DateTime today)
    {
        if (p.STOP_DATE.HasValue && p.STOP_DATE.Value.Date < today) return "Expired";
        if (p.REFILLS_LEFT <= 0) return "No refills left";
        if (InOpenOrder(p)) return "Already ordered";
        if (DueDate(p) > today) return "Not due";
        return "Valid";
    }

    public DateTime DueDate(RefillPrescription p) =>
        p.LAST_DISPENSE.HasValue ? p.LAST_DISPENSE.Value.Date.AddDays(p.NO_OF_DAYS - GraceDays) : DateTime.MinValue;

    public bool InOpenOrder(RefillPrescription p) =>
        Orders.Any(o => o.PATNO == p.PATNO && IsOpenOrder(o) &&
            o.Drugs.Any(d => d.PRESCRIPTION_ID == p.RX_ID && d.ITEM_ID == p.RX_ITEM_ID && d.DRUG_STATUS != DrugCancelled));

    public RefillLocation Location(string id) => Locations.FirstOrDefault(l => l.LOC_ID == id);
    /// <summary>A place one can collect from: a known LOC_ID that is not itself a group of centres.</summary>
    public bool IsPickupPlace(string id) => Location(id) != null && !Locations.Any(l => l.MASTER_LOC == id);
    public RefillCity City(long? id) => Cities.FirstOrDefault(c => c.CITY_ID == id);
    public RefillStatus OrderStatus(int? id) => OrderStatuses.FirstOrDefault(x => x.ID == id);
    public RefillStatus DrugStatus(int? id) => DrugStatuses.FirstOrDefault(x => x.ID == id);
    public RefillPrescription Prescription(string patno, string rxId, string itemId) =>
        Prescriptions.FirstOrDefault(p => p.PATNO == patno && p.RX_ID == rxId && p.RX_ITEM_ID == itemId);

    /// <summary>A unique REQUEST_ID: yyyyMMdd of the order date, times 1000, plus the running number of that day.</summary>
    public long NewRequestId(DateTime orderDate)
    {
        long day = long.Parse(orderDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        return day * 1000 + Orders.Count(o => o.REQUEST_ID / 1000 == day) + 1;
    }
}

public class RefillCity
{
    public int CITY_ID { get; set; }
    public string CITY_ENG { get; set; }
    public string CITY_ARAB { get; set; }
    public string IS_SMSA { get; set; }
}

public class RefillLocation
{
    public string LOC_ID { get; set; }
    public string LOC_DESC { get; set; }
    public string LOC_ARDESC { get; set; }
    public string MASTER_LOC { get; set; }
}

/// <summary>A LOOKUP_ORDER_STATUS row.</summary>
public class RefillStatus
{
    public int ID { get; set; }
    public string STATUS { get; set; }
    public string STATUS_ARABIC { get; set; }
}

/// <summary>One prescribed item. LOCN_CODE = the place that prescribed it: "1" hospital, "2" primary care, "3" home care, "9" ministry centre.</summary>
public class RefillPrescription
{
    public string PATNO { get; set; }
    public string RX_ID { get; set; }
    public string RX_ITEM_ID { get; set; }
    public string DRUG_CODE { get; set; }
    public string DRUG_DESC { get; set; }
    public string DOSE { get; set; }
    public string UNIT { get; set; }
    public string DOS_DESC { get; set; }
    public string COMMENTS { get; set; }
    public string ORD_TYPE { get; set; }
    public string LOCN_CODE { get; set; }
    public string PRESCRIBER { get; set; }
    public DateTime ORDER_DATE { get; set; }
    public DateTime START_DATE { get; set; }
    public DateTime? STOP_DATE { get; set; }
    /// <summary>Days one dispense lasts.</summary>
    public int NO_OF_DAYS { get; set; }
    public int RX_QTY { get; set; }
    public DateTime? LAST_DISPENSE { get; set; }
    public int REFILLS_LEFT { get; set; }
}

/// <summary>A MEDICATION_REFILL_ORDER row with its REFILL_DRUG rows.</summary>
public class RefillOrder
{
    public long SEQID { get; set; }
    public string PATNO { get; set; }
    public int? ORDER_STATUS { get; set; }
    public DateTime? ORDER_DATE_TIME { get; set; }
    public DateTime? COLLECTION_DATE { get; set; }
    public string MOBILE_NO_1 { get; set; }
    public string MOBILE_NO_2 { get; set; }
    public DateTime? REFILL_DATE_TIME { get; set; }
    public int? CITY { get; set; }
    public string LOCATION { get; set; }
    public long REQUEST_ID { get; set; }
    public string PICKUP_LOCATION { get; set; }
    public int? SOURCE_REFILL { get; set; }
    public string PHARMACIST_EMP { get; set; }
    public string PHARMACY_NAME { get; set; }
    public List<RefillOrderDrug> Drugs { get; set; } = new();
}

public class RefillOrderDrug
{
    public int AUTO_ID { get; set; }
    public string PRESCRIPTION_ID { get; set; }
    public string DRUG_CODE { get; set; }
    public string ITEM_ID { get; set; }
    public string DRUG_DESC { get; set; }
    /// <summary>1 pending, 2 dispensed, 3 cancelled (see DrugStatuses).</summary>
    public int? DRUG_STATUS { get; set; }
    public string CANCEL_REASON { get; set; }
    public string PHARMACY_NAME { get; set; }
    public string PHARMACIST_EMP { get; set; }
}

/// <summary>Body of POST /api/Common/SubmitRefillOrder (the app's Submit_Medication_OrderandDrug).</summary>
public class RefillSubmit
{
    public RefillSubmitOrder MEDICATION_REFILL_ORDER { get; set; }
    public List<RefillSubmitDrug> REFILL_DRUG { get; set; }
}

public class RefillSubmitOrder
{
    public long? SEQID { get; set; }
    public string PATNO { get; set; }
    public long? ORDER_STATUS { get; set; }
    public DateTimeOffset? ORDER_DATE_TIME { get; set; }
    public DateTimeOffset? COLLECTION_DATE { get; set; }
    public string MOBILE_NO_1 { get; set; }
    public string MOBILE_NO_2 { get; set; }
    public DateTimeOffset? REFILL_DATE_TIME { get; set; }
    public long? CITY { get; set; }
    public string LOCATION { get; set; }
    public long? REQUEST_ID { get; set; }
    public string PICKUP_LOCATION { get; set; }
    public long? SOURCE_REFILL { get; set; }
    public string PHARMACIST_EMP { get; set; }
    public string PHARMACY_NAME { get; set; }
}

public class RefillSubmitDrug
{
    public long SEQID { get; set; }
    public string PRESCRIPTION_ID { get; set; }
    public string DRUG_CODE { get; set; }
    public string ITEM_ID { get; set; }
    public decimal AUTO_ID { get; set; }
    public decimal? DRUG_STATUS { get; set; }
    public string CANCEL_REASON { get; set; }
    public string PHARMACY_NAME { get; set; }
    public string PHARMACIST_EMP { get; set; }
    public string DRUG_RABET_DESCRIPTION { get; set; }
}

public static partial class Api
{
    const string Inside = "Inside Riyadh", Outside = "Outside Riyadh";
    static readonly Regex SaudiMobile = new(@"^05\d{8}$");
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>The time to the second, without a Kind (serialized without an offset).</summary>
    static DateTime Plain(DateTime d) => new DateTime(d.Ticks - d.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
    static string Dmy(DateTime? d) => d?.ToString("dd/MM/yyyy", Inv);
    /// <summary>HL7-style stamp: a string the app's Newtonsoft leaves as it is (ISO strings would be re-formatted) and that sorts as text.</summary>
    static string Stamp(DateTime? d) => d?.ToString("yyyyMMddHHmmss", Inv);

    static partial void MapRefill(WebApplication app, State s)
    {
        var r = s.Refill;
        lock (s.Gate)
            foreach (var o in r.Orders.OrderBy(o => o.SEQID))
                if (o.REQUEST_ID == 0)
                    o.REQUEST_ID = r.NewRequestId(o.ORDER_DATE_TIME ?? s.Today);

        IResult NoPatient(string patno) => Results.NotFound("Unknown patient " + patno);

        // ---- lookups ----
        app.MapGet("/api/Refill/getLOOKUP_CITY", () => Results.Json(r.Cities.OrderBy(c => c.CITY_ENG).ToList()));

        app.MapGet("/api/Refill/getUser_Location", (string MASTER_LOC) =>
            MASTER_LOC == null ? Results.BadRequest("MASTER_LOC is required")
                : Results.Json(r.Locations.Where(l => l.MASTER_LOC == MASTER_LOC).ToList()));

        app.MapGet("/api/Common/ServerTimeDetails", () =>
        {
            var now = Plain(s.Now);
            DateTime first = RefillData.FirstCollectionDay(now), last = RefillData.LastCollectionDay(now);
            return Results.Json(new
            {
                TodayDate = now.ToString("yyyyMMdd", Inv),
                TomorrowDate = now.AddDays(1).ToString("yyyyMMdd", Inv),
                CheckAppTime = s.RefillOpen(),
                GetCurrentTime = now.Hour * 100 + now.Minute,
                RefillStartDate = now,
                RefillNextDate = last,
                RefillStart_Date = Dmy(first),
                RefillNext_Date = Dmy(last),
            });
        });

        // ---- refillable medications, one endpoint per page generation ----
        object RxDetl(RefillPrescription p, string validity) => new
        {
            PATNUM = p.PATNO, p.RX_ID, p.RX_ITEM_ID, p.DRUG_CODE, p.DRUG_DESC, p.LOCN_CODE,
            LOCN_DESC = r.Location(p.LOCN_CODE)?.LOC_DESC,
            EXPIRY_DATE = Dmy(p.STOP_DATE), EXPIRY_DATE_2 = Dmy(p.STOP_DATE),
            p.RX_QTY, p.NO_OF_DAYS, PRESCRIBER_CODE = p.PRESCRIBER, RX_STATUS = validity == "Expired" ? "Expired" : "Active",
            FILL_DATE = p.LAST_DISPENSE?.ToString("yyyyMMdd", Inv), RX_START = p.START_DATE.ToString("yyyyMMdd", Inv),
            ISSUE_DATE = p.ORDER_DATE.ToString("yyyyMMdd", Inv),
            ExpiredWithBalance = validity == "Expired" && p.REFILLS_LEFT > 0 ? "1" : "0",
            ACTUAL_EXPIRY_FLAG = validity == "Expired" ? "Y" : "N",
            WITHIN_90DAYS_EXPIRY_FLAG = p.STOP_DATE.HasValue && p.STOP_DATE.Value.Date <= s.Today.AddDays(90) ? "Y" : "N",
            DUEDATETOREQUEST = p.LAST_DISPENSE.HasValue ? Math.Max(0, (int)(r.DueDate(p) - s.Today).TotalDays) : 0,
            REFILLVALIDITY = validity,
            BALANCE_QTY = p.REFILLS_LEFT * p.RX_QTY,
        };

        app.MapGet("/api/Common/GET_JALLAZA_REFILL_ORDER", (string PATNUM, string LOCATION) =>
        {
            lock (s.Gate)
                return s.Patient(PATNUM) == null ? NoPatient(PATNUM) : Results.Json(r.Prescriptions
                    .Where(p => p.PATNO == PATNUM && (string.IsNullOrEmpty(LOCATION) || p.LOCN_CODE == LOCATION))
                    .OrderBy(p => p.DRUG_DESC)
                    .Select(p => RxDetl(p, r.Validity(p, s.Today))).ToList());
        });

        app.MapGet("/api/Common/RX_OP_DETL_REFILL_MATRIX", (string PATNO) =>
        {
            lock (s.Gate)
            {
                if (s.Patient(PATNO) == null) return NoPatient(PATNO);
                var rows = r.Prescriptions.Where(p => p.PATNO == PATNO)
                    .Select(p => (p, v: r.Validity(p, s.Today)))
                    .Where(x => x.v == "Valid" || x.v == "Expired" && x.p.REFILLS_LEFT > 0)
                    .OrderBy(x => x.p.DRUG_DESC).ToList();
                var valid = rows.Where(x => x.v == "Valid").Select(x => x.p.LOCN_CODE).ToHashSet();
                List<object> Of(string loc) => rows.Where(x => x.p.LOCN_CODE == loc).Select(x => RxDetl(x.p, x.v)).ToList();
                return Results.Json(new
                {
                    ALL_MEDICATION = rows.Select(x => RxDetl(x.p, x.v)).ToList(),
                    EVRENIX_MEDICATION = Of("1"),
                    PRIMARYCARE_MEDICATION = Of("2"),
                    WAZARAT_MEDICATION = Of("9"),
                    HOMECARE_MEDICATION = Of("3"),
                    MED_LOCATIONS = string.Concat(new[] { "3", "9", "2", "1" }.Select(l => valid.Contains(l) ? '1' : '0')),
                    PRIMARYCARERX_START_DISTINCT_CODE = "",
                });
            }
        });

        object PharmacyMedication(RefillPrescription p, string validity) => new
        {
            PATNUM = p.PATNO, p.RX_ID, p.RX_ITEM_ID, p.DRUG_CODE, FORMULARY_NAME = p.DRUG_DESC, APPROVED = p.DRUG_DESC,
            p.DOSE, DOSAGE = p.DOSE, p.DOS_DESC, p.COMMENTS, PERIOD = p.NO_OF_DAYS, p.NO_OF_DAYS, p.LOCN_CODE,
            START_DATE = Stamp(p.START_DATE), STOP_DATE = Stamp(p.STOP_DATE), INPUT_DATE = Stamp(p.ORDER_DATE), ORDER_DATE = p.ORDER_DATE,
            ORD_TYPE = p.ORD_TYPE, PRESCRIBER = p.PRESCRIBER, RX_QTY = p.RX_QTY.ToString(Inv),
            ORD_STATUS = validity == "Expired" ? "Expired" : p.REFILLS_LEFT > 0 ? "Active" : "Completed",
            STATUS = p.LAST_DISPENSE.HasValue ? "Dispensed" : "Not dispensed",
            NO_OF_REFILLS_REMAIN = p.REFILLS_LEFT.ToString(Inv), DTO_MOST_RECENT_REFILL = Stamp(p.LAST_DISPENSE),
        };

        app.MapGet("/api/Common/Get_Pharmacy_Medication_Refill", (string patno) =>
        {
            lock (s.Gate)
                return s.Patient(patno) == null ? NoPatient(patno) : Results.Json(r.Prescriptions.Where(p => p.PATNO == patno && r.Validity(p, s.Today) == "Valid")
                    .OrderByDescending(p => p.START_DATE).Select(p => PharmacyMedication(p, "Valid")).ToList());
        });

        // ---- medication lists ----
        app.MapGet("/api/Common/Get_Pharmacy_Medication", (string PATNO) =>
        {
            lock (s.Gate)
                return s.Patient(PATNO) == null ? NoPatient(PATNO) : Results.Json(r.Prescriptions.Where(p => p.PATNO == PATNO).OrderByDescending(p => p.ORDER_DATE)
                    .Select(p => PharmacyMedication(p, r.Validity(p, s.Today))).ToList());
        });

        app.MapGet("/api/Common/GetPrescreptions", (string PATNO) =>
        {
            lock (s.Gate)
                return s.Patient(PATNO) == null ? NoPatient(PATNO) : Results.Json(r.Prescriptions.Where(p => p.PATNO == PATNO).OrderByDescending(p => p.ORDER_DATE)
                    .Select(p => new
                    {
                        p.PATNO, FORMULARY = p.DRUG_DESC, DOSAGE = p.DOSE, p.UNIT, PERIOD = (decimal)p.NO_OF_DAYS,
                        STATUS = p.LAST_DISPENSE.HasValue ? "Dispensed" : "Not dispensed", ORD_DATE = p.ORDER_DATE,
                        PREPARE_BY = p.PRESCRIBER, COMMENTS = p.DOS_DESC, CUSTOM_ORD_TYPE = p.ORD_TYPE,
                    }).ToList());
        });

        // ---- orders ----
        app.MapPost("/api/Common/SubmitRefillOrder", (RefillSubmit body) =>
        {
            var o = body?.MEDICATION_REFILL_ORDER;
            if (o == null) return Results.BadRequest("MEDICATION_REFILL_ORDER is required");
            lock (s.Gate)
                return Submit(o, body.REFILL_DRUG);
        });

        IResult Submit(RefillSubmitOrder o, List<RefillSubmitDrug> drugs)
        {
            if (s.Patient(o.PATNO) == null) return Str("Failed: unknown patient");
            // service hours: the same rule as /api/Common/IsRefillTiming (Dashboard.cs)
            if (!s.RefillOpen()) return Str("Failed: outside the refill service hours");
            drugs ??= new();
            if (drugs.Count == 0) return Str("Failed: no medication selected");
            if (!SaudiMobile.IsMatch(o.MOBILE_NO_1 ?? "") || !SaudiMobile.IsMatch(o.MOBILE_NO_2 ?? ""))
                return Str("Failed: mobile numbers must be 10 digits starting with 05");
            bool outside = o.LOCATION == Outside || (string.IsNullOrEmpty(o.PICKUP_LOCATION) || o.PICKUP_LOCATION == "0") && o.CITY > 0;
            DateTime? collection = null;
            if (outside)
            {
                if (r.City(o.CITY) == null) return Str("Failed: unknown city");
            }
            else
            {
                if (!r.IsPickupPlace(o.PICKUP_LOCATION)) return Str("Failed: unknown pickup location");
                if (o.COLLECTION_DATE == null) return Str("Failed: collection date is required");
                // the app sends the picked day as local midnight with its offset (or in UTC, "Z": read that in server time)
                var picked = o.COLLECTION_DATE.Value;
                collection = Plain((picked.Offset == TimeSpan.Zero ? picked.LocalDateTime : picked.DateTime).Date);
                if (collection.Value.DayOfWeek is DayOfWeek.Friday or DayOfWeek.Saturday)
                    return Str("Failed: no collection on Friday or Saturday");
                if (!RefillData.IsCollectionDay(collection.Value, s.Today))
                    return Str("Failed: collection date must be between " + Dmy(RefillData.FirstCollectionDay(s.Today)) + " and " + Dmy(RefillData.LastCollectionDay(s.Today)));
            }
            var rx = new List<RefillPrescription>();
            foreach (var d in drugs)
            {
                var p = r.Prescription(o.PATNO, d.PRESCRIPTION_ID, d.ITEM_ID);
                if (p == null || (d.DRUG_CODE != null && d.DRUG_CODE != p.DRUG_CODE))
                    return Str("Failed: prescription " + d.PRESCRIPTION_ID + "/" + d.ITEM_ID + " is not one of this patient's");
                if (rx.Contains(p)) return Str("Failed: " + p.DRUG_DESC + " selected twice");
                var v = r.Validity(p, s.Today);
                if (v != "Valid") return Str("Failed: " + p.DRUG_DESC + " cannot be refilled (" + v + ")");
                rx.Add(p);
            }
            var now = Plain(s.Now);
            var order = new RefillOrder
            {
                SEQID = r.Orders.Select(x => x.SEQID).DefaultIfEmpty(5000).Max() + 1,
                PATNO = o.PATNO,
                ORDER_STATUS = 1,
                ORDER_DATE_TIME = now,
                COLLECTION_DATE = collection,
                MOBILE_NO_1 = o.MOBILE_NO_1,
                MOBILE_NO_2 = o.MOBILE_NO_2,
                CITY = outside ? (int?)o.CITY : 0,
                LOCATION = outside ? Outside : Inside,
                REQUEST_ID = r.NewRequestId(now),
                PICKUP_LOCATION = outside ? "0" : o.PICKUP_LOCATION,
                SOURCE_REFILL = (int?)o.SOURCE_REFILL,
                PHARMACY_NAME = o.PHARMACY_NAME,
                Drugs = rx.Select((p, i) => new RefillOrderDrug
                {
                    AUTO_ID = i + 1, PRESCRIPTION_ID = p.RX_ID, ITEM_ID = p.RX_ITEM_ID, DRUG_CODE = p.DRUG_CODE,
                    DRUG_DESC = p.DRUG_DESC, DRUG_STATUS = 1,
                }).ToList(),
            };
            r.Orders.Add(order);
            return Str("Success");
        }

        object OrderInfo(RefillOrder o)
        {
            var city = r.City(o.CITY);
            var loc = o.LOCATION == Inside ? r.Location(o.PICKUP_LOCATION) : null;
            return new
            {
                o.SEQID, o.PATNO, o.ORDER_STATUS, o.ORDER_DATE_TIME, o.COLLECTION_DATE, o.MOBILE_NO_1, o.MOBILE_NO_2,
                o.REFILL_DATE_TIME, o.CITY, o.LOCATION, o.REQUEST_ID, o.PICKUP_LOCATION, o.SOURCE_REFILL, o.PHARMACIST_EMP,
                o.PHARMACY_NAME, city?.CITY_ENG, city?.CITY_ARAB, loc?.LOC_DESC, loc?.LOC_ARDESC,
                STATUS = r.OrderStatus(o.ORDER_STATUS)?.STATUS, ISRAMADANTIME = false,
            };
        }

        app.MapGet("/api/Refill/MEDICATION_REFILL_ORDER", (string PATNO) =>
        {
            lock (s.Gate)
                return s.Patient(PATNO) == null ? NoPatient(PATNO) : Results.Json(r.Orders.Where(o => o.PATNO == PATNO).OrderByDescending(o => o.SEQID).Select(OrderInfo).ToList());
        });

        RefillOrder FindOrder(string seqid) =>
            long.TryParse(seqid, NumberStyles.Integer, Inv, out var id) ? r.Orders.FirstOrDefault(o => o.SEQID == id) : null;

        app.MapGet("/api/Refill/Get_REFILL_DRUG", (string SEQID) =>
        {
            lock (s.Gate)
            {
                var o = FindOrder(SEQID);
                if (o == null) return Results.NotFound("Unknown refill order " + SEQID);
                return Results.Json(o.Drugs.Select(d => new
                {
                    SEQID = (int)o.SEQID, d.PRESCRIPTION_ID, d.DRUG_CODE, d.ITEM_ID, d.AUTO_ID, d.DRUG_STATUS, d.CANCEL_REASON,
                    d.PHARMACY_NAME, d.PHARMACIST_EMP, r.DrugStatus(d.DRUG_STATUS)?.STATUS, r.DrugStatus(d.DRUG_STATUS)?.STATUS_ARABIC,
                    d.DRUG_DESC,
                }).ToList());
            }
        });

        app.MapGet("/api/Common/GetREFILLPDF", (string SEQID) =>
        {
            lock (s.Gate)
            {
                var o = FindOrder(SEQID);
                if (o == null) return Results.NotFound("Unknown refill order " + SEQID);
                var patient = s.Patient(o.PATNO);
                var place = o.LOCATION == Inside
                    ? o.LOCATION + " - " + r.Location(o.PICKUP_LOCATION)?.LOC_DESC
                    : o.LOCATION + " - " + r.City(o.CITY)?.CITY_ENG;
                var lines = new List<string>
                {
                    "Request ID: " + o.REQUEST_ID,
                    "Order date: " + o.ORDER_DATE_TIME?.ToString("dd/MM/yyyy HH:mm", Inv),
                    "Patient: " + patient?.FullName + " (MRN " + o.PATNO + ")",
                    "Pickup: " + place,
                    "Collection date: " + (Dmy(o.COLLECTION_DATE) ?? "--"),
                    "Mobile numbers: " + o.MOBILE_NO_1 + ", " + o.MOBILE_NO_2,
                    "Order status: " + r.OrderStatus(o.ORDER_STATUS)?.STATUS,
                    "",
                    "Medications:",
                };
                lines.AddRange(o.Drugs.Select((d, i) => (i + 1) + ". " + d.DRUG_DESC + " - " + r.DrugStatus(d.DRUG_STATUS)?.STATUS
                    + (d.DRUG_STATUS == RefillData.DrugCancelled && !string.IsNullOrEmpty(d.CANCEL_REASON) ? " (" + d.CANCEL_REASON + ")" : "")));
                return Str(Pdf.Base64("Medication Refill Order", lines));
            }
        });
    }
}
