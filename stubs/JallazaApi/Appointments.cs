// Stand-in for the hospital API's appointment services (APMS, Rabet and Cerner scheduling): clinics, doctors' sessions, slots, bookings, cancel, reschedule and dental data.
using System.Globalization;

namespace JallazaApi;

/// <summary>Appointment data (seed key "Appointments"). Health centres themselves come from "Dashboard".</summary>
public class AppointmentsData
{
    /// <summary>Booking-service hours on the server's clock (both minutes included): outside them the general-appointment
    /// slot lists answer Status "Messages.ehealthcentermsg" and rescheduling is refused (IsApptTiming false).</summary>
    public string ServiceFrom { get; set; } = "06:00";
    public string ServiceTo { get; set; } = "23:59";
    /// <summary>Slots exist from today to today + SlotDays.</summary>
    public int SlotDays { get; set; } = 14;
    /// <summary>An appointment starting within this many hours cannot be cancelled or changed.</summary>
    public int EditHours { get; set; } = 4;
    /// <summary>Patients refused with "You are a VIP PAtient" (walk-in).</summary>
    public List<string> VipPatients { get; set; } = new();
    public bool DentalServiceStopped { get; set; }
    /// <summary>Patients whose dental booking runs on the old APMS system (IsDentalRabetLive false → DentalAppointmentPage).</summary>
    public List<string> DentalOldSystem { get; set; } = new();
    /// <summary>A hygienist visit within this many days suspends hygienist booking; an attended visit in the same dental clinic within FollowUpDays makes the next one a follow-up with the same doctor.</summary>
    public int HygienistRepeatDays { get; set; } = 90;
    public int FollowUpDays { get; set; } = 90;
    public List<ApptClinicType> ClinicTypes { get; set; } = new();
    public List<ApptClinic> Clinics { get; set; } = new();
    public List<ApptSession> Sessions { get; set; } = new();
    public List<ApptBooking> Bookings { get; set; } = new();
}

/// <summary>APPT_TYPES_ABBREVIATIONS: the clinic types the online booking offers.</summary>
public class ApptClinicType
{
    public string APPT_TYPE { get; set; }
    public string ABBREVIATION_CODE { get; set; }
    public string CLINIC_TYPE_EN { get; set; }
    public string CLINIC_TYPE_AR { get; set; }
}

/// <summary>A clinic: 6-character id, its health centre and type. Dental clinics have ids starting "34OL".</summary>
public class ApptClinic
{
    public string CLINIC_ID { get; set; }
    public string HEALTH_CENTER { get; set; }
    public string CLINIC_TYPE { get; set; }
    public string CLINIC_NAME { get; set; }
    public string CLINIC_NAME_ARAB { get; set; }
    /// <summary>Names used when HEALTH_CENTER is not one of the dashboard's health centres (e.g. the dental centre).</summary>
    public string HEALTH_CNTR_NAME { get; set; }
    public string HEALTH_CNTR_ARAB { get; set; }
    public string HOSPITAL { get; set; }
    public bool NotForCancellation { get; set; }
    public bool NotForReschedule { get; set; }
    /// <summary>Special dental clinic: a family member's appointment there is a RelatedSpecialAppt; it does not count as HasAppointment.</summary>
    public bool SpecialDental { get; set; }

    public bool IsDental => CLINIC_ID?.StartsWith("34OL") == true;
    public bool IsHygienist => CLINIC_ID?.StartsWith("34OLH") == true;
}

/// <summary>A doctor's daily session in a clinic: slots of GAP minutes from START to END ("HHmm") on every day, or on DAYS only.</summary>
public class ApptSession
{
    public string CLINIC_ID { get; set; }
    /// <summary>6 characters; DAILY_DOCTOR_SES = clinic id + yyyyMMdd + CODE (20 characters).</summary>
    public string CODE { get; set; }
    public string DOCTOR_ID { get; set; }
    public string DOCTOR_NAME { get; set; }
    public string START { get; set; }
    public string END { get; set; }
    public int GAP { get; set; } = 20;
    public List<string> DAYS { get; set; }

    public bool RunsOn(DateTime d) => DAYS == null || DAYS.Count == 0 || DAYS.Any(x => string.Equals(x, d.DayOfWeek.ToString(), StringComparison.OrdinalIgnoreCase));

    public IEnumerable<string> Times()
    {
        int start = Minutes(START), end = Minutes(END);
        for (int t = start; GAP > 0 && t + GAP <= end; t += GAP)
            yield return Hhmm(t);
    }

    public static int Minutes(string hhmm) => int.Parse(hhmm.Substring(0, 2)) * 60 + int.Parse(hhmm.Substring(2, 2));
    public static string Hhmm(int minutes) => (minutes / 60).ToString("00") + (minutes % 60).ToString("00");
}

/// <summary>An appointment. STATUS: "" = booked, "CAN" = cancelled, "ATT" = attended, "DNA" = did not attend.</summary>
public class ApptBooking
{
    public string PATNO { get; set; }
    public string CLINIC_ID { get; set; }
    /// <summary>yyyyMMdd.</summary>
    public string DATE { get; set; }
    /// <summary>HHmm.</summary>
    public string APPT_TIME { get; set; }
    public string SESSION { get; set; }
    public string APPT_MADE_BY { get; set; }
    public string APPT_MADE_ON { get; set; }
    public string APPT_TYPE { get; set; } = "N";
    public string APPT_TIME_ID { get; set; }
    public string STATUS { get; set; } = "";

    public bool IsBooked => string.IsNullOrEmpty(STATUS);
    public DateTime Day => DateTime.ParseExact(DATE, "yyyyMMdd", CultureInfo.InvariantCulture);
    public DateTime Start => Day.AddMinutes(ApptSession.Minutes(APPT_TIME));
    public string DATE_ID => CLINIC_ID + DATE;
    public string DAILY_DOCTOR_SES => DATE_ID + SESSION;
}

/// <summary>One slot of a session on a day, computed (never stored): taken when a booked appointment holds it.</summary>
public class ApptSlot
{
    public ApptClinic Clinic;
    public ApptSession Session;
    public int SessionIndex;
    public int Index;
    public DateTime Date;
    public string Time;
    public bool Taken;
    public bool Past;

    public bool Available => !Taken && !Past;
    public string Color => Available ? "Green" : "Gray";
    public string DateId => Clinic.CLINIC_ID + Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    public string Ses => DateId + Session.CODE;
    public string End => ApptSession.Hhmm(ApptSession.Minutes(Time) + Session.GAP);
    public string Display => Time.Insert(2, ":");
    /// <summary>Day number since 2000-01-01 * 100000 + session index * 100 + slot index: Rabet bookings carry only this.</summary>
    public int SchedId => (int)(Date - Epoch).TotalDays * 100000 + SessionIndex * 100 + Index;
    public static readonly DateTime Epoch = new(2000, 1, 1);
}

// Request bodies (the app's model classes; only the fields used here).
public class ApptDetlBody
{
    public string PATNO { get; set; }
    public string DOCTOR_ID { get; set; }
    public string DATE_ID { get; set; }
    public string APPT_MADE_BY { get; set; }
    public string APPT_TYPE { get; set; }
    public string DAILY_DOCTOR_SES { get; set; }
    public string APPT_TIME { get; set; }
    public string APPT_TIME_ID { get; set; }
}

public class ApptRabetBody
{
    public string MRN { get; set; }
    public int? SCHED_ID { get; set; }
    public string APPT_TIME { get; set; }
    public string APPT_MADE_BY { get; set; }
    public string CLINIC_CODE { get; set; }
    public string DAILY_DOCTOR_SES { get; set; }
    public string CLINIC_TYPE { get; set; }
}

public class ApptSchedulingBody
{
    public int? SCHED_ID { get; set; }
    public string CLINIC_CODE { get; set; }
    public string START_TIME { get; set; }
    public string DAILY_DOCTOR_SES { get; set; }
}

public class ApptDentalBody
{
    public string Daily_Doctor_Ses { get; set; }
    public string Date_ID { get; set; }
    public string APPT_TIME { get; set; }
    public string Start_Time { get; set; }
    public string Doctor_ID { get; set; }
    public string PATNO { get; set; }
    public bool ISFOLLOWUP { get; set; }
}

public class ApptRescheduleCernerBody
{
    public ApptDetlBody CurrentApptDate { get; set; }
    public ApptSchedulingBody NewApptData { get; set; }
}

public class ApptRescheduleBody
{
    public ApptDetlBody CurrentApptDate { get; set; }
    public ApptDetlBody NewApptData { get; set; }
}

public enum BookResult { Booked, Future, Taken, Failed }

public partial class State
{
    public AppointmentsData Appointments { get; set; } = new();

    public bool InServiceHours()
    {
        var from = TimeSpan.Parse(Appointments.ServiceFrom, CultureInfo.InvariantCulture);
        var to = TimeSpan.Parse(Appointments.ServiceTo, CultureInfo.InvariantCulture).Add(TimeSpan.FromMinutes(1));
        var t = Now.TimeOfDay;
        return t >= from && t < to;
    }

    public ApptClinic Clinic(string id) => Appointments.Clinics.FirstOrDefault(c => c.CLINIC_ID == id?.Trim());

    /// <summary>All slots of a clinic on a day (empty outside today..today+SlotDays).</summary>
    public List<ApptSlot> Slots(string clinicId, DateTime date)
    {
        var clinic = Clinic(clinicId);
        var list = new List<ApptSlot>();
        date = date.Date;
        if (clinic == null || date < Today || date > Today.AddDays(Appointments.SlotDays))
            return list;
        var day = date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        for (int si = 0; si < Appointments.Sessions.Count; si++)
        {
            var session = Appointments.Sessions[si];
            if (session.CLINIC_ID != clinic.CLINIC_ID || !session.RunsOn(date))
                continue;
            int i = 0;
            foreach (var time in session.Times())
            {
                list.Add(new ApptSlot
                {
                    Clinic = clinic, Session = session, SessionIndex = si, Index = i++, Date = date, Time = time,
                    Past = date.AddMinutes(ApptSession.Minutes(time)) <= Now,
                    Taken = Appointments.Bookings.Any(b => b.IsBooked && b.CLINIC_ID == clinic.CLINIC_ID && b.DATE == day && b.SESSION == session.CODE && b.APPT_TIME == time),
                });
            }
        }
        return list.OrderBy(x => x.Time).ThenBy(x => x.Session.CODE).ToList();
    }

    public ApptSlot SlotBySchedId(int? schedId)
    {
        if (schedId is not int id || id <= 0)
            return null;
        var date = ApptSlot.Epoch.AddDays(id / 100000);
        int si = id % 100000 / 100, index = id % 100;
        if (si >= Appointments.Sessions.Count)
            return null;
        return Slots(Appointments.Sessions[si].CLINIC_ID, date).FirstOrDefault(x => x.SessionIndex == si && x.Index == index);
    }

    /// <summary>The slot named by DAILY_DOCTOR_SES (clinic + yyyyMMdd + session code) and its "HHmm" time.</summary>
    public ApptSlot SlotBySes(string ses, string time)
    {
        ses = ses?.Trim();
        if (ses == null || ses.Length != 20 || time == null)
            return null;
        if (!DateTime.TryParseExact(ses.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            return null;
        return Slots(ses.Substring(0, 6), date).FirstOrDefault(x => x.Session.CODE == ses.Substring(14, 6) && x.Time == time.Trim().Replace(":", ""));
    }

    /// <summary>Dental clinics count as one clinic for the one-future-appointment rule.</summary>
    static string ClinicGroup(string clinicId) => clinicId?.StartsWith("34OL") == true ? "34OL" : clinicId;

    public List<ApptBooking> FutureBookings(string patno) =>
        Appointments.Bookings.Where(b => b.PATNO == patno && b.IsBooked && b.Day >= Today).OrderBy(b => b.Start).ToList();

    /// <summary>Books a slot: a patient with a future appointment in that clinic gets Future, a taken slot Taken, an unknown patient or slot (or a past one) Failed.</summary>
    public BookResult Book(string patno, ApptSlot slot, string madeBy, string timeId = null, string type = null)
    {
        patno = patno?.Trim();
        if (Patient(patno) == null || slot == null || slot.Past)
            return BookResult.Failed;
        if (FutureBookings(patno).Any(b => ClinicGroup(b.CLINIC_ID) == ClinicGroup(slot.Clinic.CLINIC_ID) && !(Clinic(b.CLINIC_ID)?.SpecialDental ?? false)))
            return BookResult.Future;
        if (slot.Taken)
            return BookResult.Taken;
        Appointments.Bookings.Add(new ApptBooking
        {
            PATNO = patno, CLINIC_ID = slot.Clinic.CLINIC_ID, DATE = slot.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture), APPT_TIME = slot.Time,
            SESSION = slot.Session.CODE, APPT_MADE_BY = madeBy, APPT_MADE_ON = Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
            APPT_TYPE = string.IsNullOrWhiteSpace(type) ? "N" : type,
            APPT_TIME_ID = string.IsNullOrWhiteSpace(timeId) ? slot.Session.CODE + "10" + madeBy + Now.ToString("MMddHHmm", CultureInfo.InvariantCulture) : timeId,
        });
        Console.WriteLine($"Appointment booked: {patno} {slot.Ses} {slot.Time} by {madeBy}");
        return BookResult.Booked;
    }

    /// <summary>A booked appointment of the patient, named as the app sends it back (PATNO + DAILY_DOCTOR_SES + APPT_TIME, or DATE_ID + APPT_TIME).</summary>
    public ApptBooking FindBooking(ApptDetlBody a)
    {
        if (a == null || string.IsNullOrWhiteSpace(a.PATNO) || string.IsNullOrWhiteSpace(a.APPT_TIME))
            return null;
        var time = a.APPT_TIME.Trim();
        return Appointments.Bookings.FirstOrDefault(b => b.IsBooked && b.PATNO == a.PATNO.Trim() && b.APPT_TIME == time &&
            (string.IsNullOrWhiteSpace(a.DAILY_DOCTOR_SES) ? b.DATE_ID == a.DATE_ID?.Trim() : b.DAILY_DOCTOR_SES == a.DAILY_DOCTOR_SES.Trim()));
    }

    public const string SameDay = "The appointment cannot be modified on the same day.";
    public const string FourHours = "You can cancel the appointment 4 hours in advance.";

    /// <summary>Why the appointment cannot be changed now, or null: starting within EditHours (or past) → the 4-hours message, else on today's date → the same-day message.</summary>
    public string NotEditable(ApptBooking b)
    {
        if (b.Start - Now < TimeSpan.FromHours(Appointments.EditHours))
            return FourHours;
        if (b.Day == Today)
            return SameDay;
        return null;
    }

    static string AmPm(string hhmm) => DateTime.Today.Add(TimeSpan.Parse(hhmm, CultureInfo.InvariantCulture)).ToString("h:mm tt", CultureInfo.InvariantCulture);

    public object EditableStatus(ApptBooking b)
    {
        var clinic = Clinic(b.CLINIC_ID);
        var why = NotEditable(b);
        var timing = InServiceHours();
        var noResched = clinic?.NotForReschedule ?? false;
        return new
        {
            IsFutureAppointmentResechedulable = why == null && timing && !noResched,
            IsNotForResechedule = noResched,
            Editable = why == null,
            IsApptTiming = timing,
            IsNotForCancellation = clinic?.NotForCancellation ?? false,
            IsDentalSplClinic = clinic?.SpecialDental ?? false,
            MessageResechedule = noResched ? "Appointments of this clinic cannot be rescheduled." : "",
            MessageEditable = why ?? "",
            MessageApptTiming = timing ? "" : "Rescheduling is available only between*" + AmPm(Appointments.ServiceFrom) + "*" + AmPm(Appointments.ServiceTo) + "*",
            MessageCancellation = clinic?.NotForCancellation == true ? "Appointments of this clinic cannot be cancelled." : "",
            MessageDentalSplClinic = clinic?.SpecialDental == true ? "Special dental clinic." : "",
        };
    }

    /// <summary>Cancel: "Success" (slot freed), the same-day / 4-hours message, "Not for cancellation", or "Error" (not found).</summary>
    public string Cancel(ApptDetlBody a)
    {
        var b = FindBooking(a);
        if (b == null)
            return "Error";
        if (Clinic(b.CLINIC_ID)?.NotForCancellation == true)
            return "Not for cancellation";
        if (NotEditable(b) is { } why)
            return why;
        b.STATUS = "CAN";
        Console.WriteLine($"Appointment cancelled: {b.PATNO} {b.DAILY_DOCTOR_SES} {b.APPT_TIME}");
        return "Success";
    }

    /// <summary>Reschedule within the same clinic: "Success", "slotnotavailable" (taken or past), or "Error" (not found, not changeable now, other clinic, unknown slot).</summary>
    public string Reschedule(ApptDetlBody current, ApptSlot slot, string madeBy)
    {
        var b = FindBooking(current);
        if (b == null || NotEditable(b) != null || !InServiceHours() || Clinic(b.CLINIC_ID)?.NotForReschedule == true)
            return "Error";
        if (slot == null || slot.Clinic.CLINIC_ID != b.CLINIC_ID)
            return "Error";
        if (!slot.Available)
            return "slotnotavailable";
        Console.WriteLine($"Appointment rescheduled: {b.PATNO} {b.DAILY_DOCTOR_SES} {b.APPT_TIME} -> {slot.Ses} {slot.Time}");
        b.DATE = slot.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        b.SESSION = slot.Session.CODE;
        b.APPT_TIME = slot.Time;
        if (!string.IsNullOrWhiteSpace(madeBy))
            b.APPT_MADE_BY = madeBy;
        return "Success";
    }

    /// <summary>The family of a patient: the head and the head's dependants.</summary>
    public List<Patient> FamilyOf(Patient p)
    {
        var head = string.IsNullOrEmpty(p.HEAD_PATNO) ? p.PATNO : p.HEAD_PATNO;
        return Patients.Where(x => x.PATNO == head || x.HEAD_PATNO == head).ToList();
    }
}

public static partial class Api
{
    static partial void MapAppointments(WebApplication app, State s)
    {
        var d = s.Appointments;
        var ci = CultureInfo.InvariantCulture;
        string Q(HttpRequest r, string name) => r.Query[name].ToString().Trim();
        string Iso(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss", ci);
        DateTime? Day(string yyyyMMdd) => DateTime.TryParseExact(yyyyMMdd?.Trim(), "yyyyMMdd", ci, DateTimeStyles.None, out var t) ? t : null;

        HealthCenter Centre(string hc) => s.Dashboard.HealthCenters.FirstOrDefault(h => h.HEALTH_CENTER == hc);
        string CentreName(ApptClinic c) => c.HEALTH_CNTR_NAME ?? Centre(c.HEALTH_CENTER)?.HEALTH_CNTR_NAME;
        string CentreArab(ApptClinic c) => c.HEALTH_CNTR_ARAB ?? Centre(c.HEALTH_CENTER)?.HEALTH_CNTR_ARAB;
        string Hospital(ApptClinic c) => c.HOSPITAL ?? Centre(c.HEALTH_CENTER)?.RABET_CODE;

        // The patient's own general clinic: the file's CLINIC_CODE, else the health centre's.
        ApptClinic PatientClinic(Patient p) => s.Clinic(p.CLINIC_CODE) ?? s.Clinic(Centre(p.PRIME_HC_CODE)?.CLINIC_CODE);

        // Shapes.
        object Scheduling(ApptSlot x) => new
        {
            SCHED_ID = (int?)x.SchedId,
            APPT_DATE = Iso(x.Date),
            HOSPITAL = Hospital(x.Clinic),
            CLINIC_CODE = x.Clinic.CLINIC_ID,
            DR_CODE = x.Session.DOCTOR_ID,
            START_TIME = x.Time,
            END_TIME = x.End,
            SLOT_GAP = x.Session.GAP.ToString(ci),
            BLOCK_FLAG = "N",
            GENDER = (string)null,
            x.Available,
            APPTDATE = x.Date.ToString("yyyyMMdd", ci),
            DOCTOR_CODE = x.Session.DOCTOR_ID,
            DOCTOR_NAME = x.Session.DOCTOR_NAME,
            HIS_CODE = x.Clinic.CLINIC_ID,
            DAILY_DOCTOR_SES = x.Ses,
            x.Color,
            DoctorName = x.Session.DOCTOR_NAME,
            Date_Sched = x.Date.ToString("dd/MM/yyyy", ci),
            ClinicName = x.Clinic.CLINIC_NAME,
            CER_LOC = x.Clinic.CLINIC_ID,
            ID = (int?)x.SchedId,
            START_TIME_D = x.Display,
            APPTDATE_D = x.Date.ToString("dd/MM/yyyy", ci),
            CLINIC_TYPE = x.Clinic.CLINIC_TYPE,
        };
        object Slot(ApptSlot x) => new
        {
            Date_ID = x.DateId,
            Doctor_ID = x.Session.DOCTOR_ID,
            Doctor_Sess_ID = x.Session.CODE,
            Daily_Doctor_Ses = x.Ses,
            Clinic_ID = x.Clinic.CLINIC_ID,
            Doc_Pattern_No = "01",
            Team_ID = "",
            Session_Type = "N",
            Full_Flag = "N",
            Start_Time = x.Session.START,
            End_Time = x.Session.END,
            Slot_Gap = x.Session.GAP,
            Appointment_Date = x.Date.ToString("dd/MM/yyyy", ci),
            Appointment_Start_Time = x.Time,
            Appointment_Start_Time_Display = x.Display,
            Appointment_End_Time = x.End,
            x.Color,
            x.Available,
        };
        object Schedule(ApptSlot x, bool followUp) => new
        {
            Daily_Doctor_Ses = x.Ses,
            Date_Sched = x.Date.ToString("dd/MM/yyyy", ci),
            Date_ID = x.DateId,
            APPT_TIME = x.Time,
            Start_Time = x.Display,
            End_Time = x.End.Insert(2, ":"),
            Status = x.Available ? "Available" : "Booked",
            Doctor_Name = x.Session.DOCTOR_NAME,
            Doctor_ID = x.Session.DOCTOR_ID,
            x.Color,
            x.Available,
            APPT_DATETIME = x.Date.ToString("dd/MM/yyyy", ci) + " " + x.Display,
            PATNO = (string)null,
            ISFOLLOWUP = followUp,
        };
        object SessionInfo(List<ApptSlot> slots) => new
        {
            DATE_ID = slots[0].DateId,
            DOCTOR_ID = slots[0].Session.DOCTOR_ID,
            DOCTOR_SESS_ID = slots[0].Session.CODE,
            CLINIC_ID = slots[0].Clinic.CLINIC_ID,
            DOC_PATTERN_NO = "01",
            TEAM_ID = "",
            SESSION_TYPE = "N",
            START_TIME = slots[0].Session.START,
            END_TIME = slots[0].Session.END,
            SLOT_GAP = (int?)slots[0].Session.GAP,
            TOTAL_ATTEND = (int?)slots.Count(x => x.Taken),
            FULL_FLAG = slots.Any(x => x.Available) ? "N" : "Y",
            OVERBOOK_FLAG = "N",
            BLOCKING_FLAG = "N",
            DAILY_DOCTOR_SES = slots[0].Ses,
            TOTAL_SLOTS = (int?)slots.Count,
            DOCTORNAME = slots[0].Session.DOCTOR_NAME,
        };
        object Detl(ApptBooking b)
        {
            var c = s.Clinic(b.CLINIC_ID);
            var session = d.Sessions.FirstOrDefault(x => x.CLINIC_ID == b.CLINIC_ID && x.CODE == b.SESSION);
            return new
            {
                VISITDATETIME = b.Day.ToString("dd/MM/yyyy", ci) + " " + b.APPT_TIME.Insert(2, ":"),
                b.PATNO,
                DOCTOR_ID = session?.DOCTOR_ID ?? b.SESSION,
                b.DATE_ID,
                b.APPT_MADE_BY,
                b.APPT_MADE_ON,
                b.APPT_TYPE,
                DOC_INITIATED = "NN",
                b.DAILY_DOCTOR_SES,
                b.APPT_TIME,
                NO_OF_SLOTS = "01",
                SERIAL_NO = "",
                TELEPH_NO = s.Patient(b.PATNO)?.MOBILE_NO ?? "",
                b.APPT_TIME_ID,
                TRANSFER_FLAG = "",
                HEALTH_CNTR_NAME = c == null ? "" : CentreName(c),
                HEALTH_CNTR_ARAB = c == null ? "" : CentreArab(c),
                CLINIC_NAME = c?.CLINIC_NAME ?? b.CLINIC_ID,
                CLINIC_NAME_ARAB = c?.CLINIC_NAME_ARAB ?? b.CLINIC_ID,
            };
        }
        object ClinicInfo(ApptClinic c) => new
        {
            c.HEALTH_CENTER,
            c.CLINIC_NAME,
            OVERBOOK_FLAG = "N",
            BLOCKING_FLAG = "N",
            c.CLINIC_ID,
            c.CLINIC_NAME_ARAB,
            HC_CODE = Centre(c.HEALTH_CENTER)?.HC_CODE,
            HEALTH_CNTR_NAME = CentreName(c),
            HEALTH_CNTR_ARAB = CentreArab(c),
        };
        object CentreOm(HealthCenter h) => new { h.HEALTH_CENTER, h.HEALTH_CNTR_NAME, h.HEALTH_CNTR_ARAB, h.HC_CODE, OVERBOOK_FLAG = "N", BLOCKING_FLAG = "N" };

        // General-appointment gate (dashboard): the patient's clinic, tomorrow. Status refusals in order:
        // unknown patient → "error: ..."; outside service hours → "Messages.ehealthcentermsg"; no health centre → "Kindly Select your Health Center"; VIP → "You are a VIP PAtient".
        object Gate(string patno, bool scheduling)
        {
            var p = s.Patient(patno);
            var tomorrow = s.Today.AddDays(1);
            string status = "Success";
            ApptClinic clinic = null;
            if (p == null)
                status = "error: patient not found";
            else if (!s.InServiceHours())
                status = "Messages.ehealthcentermsg";
            else if (string.IsNullOrWhiteSpace(p.PRIME_HC_CODE))
                status = "Kindly Select your Health Center";
            else if (d.VipPatients.Contains(p.PATNO))
                status = "You are a VIP PAtient";
            else if ((clinic = PatientClinic(p)) == null)
                status = "error: no clinic for the patient's health centre";
            var slots = status == "Success" ? s.Slots(clinic.CLINIC_ID, tomorrow) : new List<ApptSlot>();
            return new
            {
                Status = status,
                Pat_Clinic = clinic == null ? new List<object>() : new List<object> { new { p.PATNO, CLINIC_CODE = clinic.CLINIC_ID, clinic.CLINIC_NAME, APMS_CLINIC = clinic.CLINIC_ID } },
                HealthCenterList = s.Dashboard.HealthCenters.Select(CentreOm).ToList(),
                slot = scheduling ? slots.Select(Scheduling).ToList() : slots.Select(Slot).ToList(),
                ClinicInfoList = clinic == null ? new List<object>() : new List<object> { ClinicInfo(clinic) },
                ServerDateTime = new
                {
                    TodayDate = s.Today.ToString("yyyyMMdd", ci),
                    TomorrowDate = tomorrow.ToString("yyyyMMdd", ci),
                    CheckAppTime = s.InServiceHours(),
                    GetCurrentTime = int.Parse(s.Now.ToString("HHmm", ci), ci),
                },
            };
        }

        string[] rc = { "/api/Rabet/", "/api/Cerner/" };
        void Get(string[] prefixes, string name, Func<HttpRequest, IResult> h)
        {
            foreach (var p in prefixes)
                app.MapGet(p + name, (HttpRequest r) => { lock (s.Gate) return h(r); });
        }
        void Post<T>(string[] prefixes, string name, Func<T, IResult> h)
        {
            foreach (var p in prefixes)
                app.MapPost(p + name, (T body) => { lock (s.Gate) return h(body); });
        }
        string[] common = { "/api/Common/" };

        // ---- Slot lists ----
        Get(rc, "Get_SCHEDULING_SLOTS_GENERAL_APPT", r => Results.Json(Gate(Q(r, "PATNO"), true)));
        Get(common, "Get_Available_ApptSlots_Mobile", r => Results.Json(Gate(Q(r, "PATNO"), false)));
        Get(common, "Get_Available_ApptSlots_Mobile_New", r => Results.Json(Gate(Q(r, "PATNO"), false)));

        Get(rc, "Get_SCHEDULING_SLOTS_GENERAL_APPT_BYDAY", r =>
        {
            var p = s.Patient(Q(r, "PATNO"));
            var clinic = p == null ? null : PatientClinic(p);
            if (clinic == null || Day(Q(r, "APPDATEYYYYMMDD")) is not DateTime day)
                return Results.Json(new List<object>());
            return Results.Json(s.Slots(clinic.CLINIC_ID, day).Select(Scheduling).ToList());
        });

        // Clinics of the health centre with that Rabet code (or HOSPITAL = health centre code) and that clinic type.
        Get(rc, "Get_SCHEDULING_SLOTS_GENERAL_APPT_BYFILTER", r =>
        {
            string rabet = Q(r, "REBETCODE"), hospital = Q(r, "HOSPITAL"), type = Q(r, "CLINICTYPE");
            if (Day(Q(r, "APPDATEYYYYMMDD")) is not DateTime day)
                return Results.Json(new List<object>());
            var clinics = d.Clinics.Where(c => string.Equals(c.CLINIC_TYPE, type, StringComparison.OrdinalIgnoreCase)
                && (rabet != "" ? Hospital(c) == rabet : hospital == "" || c.HEALTH_CENTER == hospital || Hospital(c) == hospital));
            return Results.Json(clinics.SelectMany(c => s.Slots(c.CLINIC_ID, day)).Select(Scheduling).ToList());
        });

        // Reschedule (Rabet): the clinic's slots on that day ("Hospital" is the patient's Rabet code, informative only).
        Get(rc, "Get_SCHEDULING_SLOTS_REBET", r =>
            Results.Json(Day(Q(r, "APPT_DATE")) is DateTime day ? s.Slots(Q(r, "CLINIC_CODE"), day).Select(Scheduling).ToList() : new List<object>()));

        // Reschedule (old API): List<Slot>.
        Get(common, "Get_Available_ApptSlots", r =>
            Results.Json(Day(Q(r, "AppDateYYYYMMDD")) is DateTime day ? s.Slots(Q(r, "ClinicID"), day).Select(Slot).ToList() : new List<object>()));

        // Dental slots. Follow-up (attended this clinic within FollowUpDays): only the last doctor's slots; AVAILABLESESSIONS = sessions with a free slot.
        (List<ApptSlot> slots, List<List<ApptSlot>> sessions, bool followUp, ApptSession last) Dental(HttpRequest r)
        {
            var clinicId = Q(r, "ClinicID");
            var patno = Q(r, "PATNO");
            var slots = Day(Q(r, "AppDateYYYYMMDD")) is DateTime day ? s.Slots(clinicId, day) : new List<ApptSlot>();
            var attended = d.Bookings.Where(b => b.PATNO == patno && b.CLINIC_ID == clinicId && b.STATUS == "ATT" && b.Day >= s.Today.AddDays(-d.FollowUpDays) && b.Day <= s.Today)
                .OrderByDescending(b => b.Start).FirstOrDefault();
            var last = attended == null ? null : d.Sessions.FirstOrDefault(x => x.CLINIC_ID == clinicId && x.CODE == attended.SESSION);
            if (last != null)
                slots = slots.Where(x => x.Session.DOCTOR_ID == last.DOCTOR_ID).ToList();
            var sessions = slots.GroupBy(x => x.Session.CODE).Select(g => g.ToList()).Where(g => g.Any(x => x.Available)).ToList();
            return (slots, sessions, last != null, last);
        }
        Get(rc, "Get_SCHEDULING_SLOTS_DENTAL_APPT", r =>
        {
            var (slots, sessions, followUp, last) = Dental(r);
            return Results.Json(new
            {
                OLPC_STATUS = new
                {
                    AVAILABLESESSIONS = sessions.Select(g => Scheduling(g.First(x => x.Available))).ToList(),
                    IS_FOLLOWUP = followUp,
                    LAST_ATT_DOCTOR_CODE = last?.DOCTOR_ID ?? "",
                    LAST_ATT_DOCTOR_NAME = last?.DOCTOR_NAME ?? "",
                },
                slot = slots.Select(Scheduling).ToList(),
            });
        });
        Get(common, "Get_Available_DentalApptSlots_Mobile", r =>
        {
            var (slots, sessions, followUp, last) = Dental(r);
            return Results.Json(new
            {
                OLPC_STATUS = new
                {
                    AVAILABLESESSIONS = sessions.Select(SessionInfo).ToList(),
                    IS_FOLLOWUP = followUp,
                    LAST_ATT_DOCTOR_CODE = last?.DOCTOR_ID ?? "",
                    LAST_ATT_DOCTOR_NAME = last?.DOCTOR_NAME ?? "",
                },
                slot = slots.Select(x => Schedule(x, followUp)).ToList(),
            });
        });

        // ---- Booking ----
        // Rabet/Cerner bookings are resolved from SCHED_ID (Rabet/Submit_APPOINTMENT sends nothing else) and recorded as made by "JALLAZA".
        string RabetAnswer(BookResult b) => b switch
        {
            BookResult.Booked => "Appointment booked successfully",
            BookResult.Future => "You already have a future appointment with this clinic",
            BookResult.Taken => "This slot is already booked.Try booking another available slot",
            _ => "Failed to book an appointment",
        };
        IResult SubmitRabet(ApptRabetBody b)
        {
            if (b == null)
                return Str(RabetAnswer(BookResult.Failed));
            var slot = s.SlotBySchedId(b.SCHED_ID) ?? (b.SCHED_ID == null ? s.SlotBySes(b.DAILY_DOCTOR_SES, b.APPT_TIME) : null);
            return Str(RabetAnswer(s.Book(b.MRN, slot, "JALLAZA")));
        }
        Post<ApptRabetBody>(rc, "Submit_APPOINTMENT_RABET", SubmitRabet);
        Post<ApptRabetBody>(rc, "Submit_APPOINTMENT", SubmitRabet);

        // Old-API bookings: slot by DAILY_DOCTOR_SES + time; made by the body's APPT_MADE_BY (the app sends "MOBMGR").
        object CommonAnswer(BookResult b) => new { Status = RabetAnswer(b), IsFutureAppointment = b == BookResult.Future, slot = new List<object>() };
        Post<ApptDetlBody>(common, "GeneralBookappointment", b =>
            Results.Json(CommonAnswer(b == null ? BookResult.Failed
                : s.Book(b.PATNO, s.SlotBySes(b.DAILY_DOCTOR_SES, b.APPT_TIME), string.IsNullOrWhiteSpace(b.APPT_MADE_BY) ? "MOBMGR" : b.APPT_MADE_BY.Trim(), b.APPT_TIME_ID, b.APPT_TYPE))));
        Post<ApptDentalBody>(common, "DentalBookAppointment", b =>
            Results.Json(CommonAnswer(b == null ? BookResult.Failed : s.Book(b.PATNO, s.SlotBySes(b.Daily_Doctor_Ses, b.APPT_TIME ?? b.Start_Time), "MOBMGR"))));

        // ---- Future appointments, cancel, reschedule ----
        Get(new[] { "/api/Jallaza/" }, "Get_APPOINTMENT", r =>
        {
            var p = s.Patient(Q(r, "PATNO"));
            return p == null ? Results.NotFound() : Results.Json(s.FutureBookings(p.PATNO).Select(Detl).ToList());
        });
        Post<ApptDetlBody>(common, "CheckResecheduleFutureAppointment", a =>
            s.FindBooking(a) is { } b ? Results.Json(s.EditableStatus(b)) : Results.NotFound());
        Post<ApptDetlBody>(rc, "CancellFutureAppointmentCerner", a => Str(s.Cancel(a)));
        Post<ApptDetlBody>(common, "CancellFutureAppointment", a => Str(s.Cancel(a)));
        Post<ApptRescheduleCernerBody>(rc, "ResecheduleFutureAppointmentCerner", b =>
        {
            var n = b?.NewApptData;
            var slot = n == null ? null : s.SlotBySchedId(n.SCHED_ID) ?? s.SlotBySes(n.DAILY_DOCTOR_SES, n.START_TIME);
            return Str(s.Reschedule(b?.CurrentApptDate, slot, null));
        });
        Post<ApptRescheduleBody>(common, "ResecheduleFutureAppointment", b =>
        {
            var n = b?.NewApptData;
            var slot = n == null ? null : s.SlotBySes(n.DAILY_DOCTOR_SES, n.APPT_TIME);
            return Str(s.Reschedule(b?.CurrentApptDate, slot, n?.APPT_MADE_BY?.Trim()));
        });

        // ---- Lists for the online booking page ----
        // The health centres (dashboard's list), the patient's own first.
        Get(common, "GetHealthCenter_Group", r =>
        {
            var p = s.Patient(Q(r, "PATNO"));
            var list = s.Dashboard.HealthCenters.OrderBy(h => h.HEALTH_CENTER == p?.PRIME_HC_CODE ? 0 : 1).ThenBy(h => h.HEALTH_CENTER).Select(h => new
            {
                SYSTEM_NO = "1",
                h.HC_CODE,
                APMS_CODE = h.HEALTH_CENTER,
                h.HEALTH_CNTR_NAME,
                h.HEALTH_CNTR_ARAB,
                BLOCKING_FLAG = "N",
                RABET_LIVE = "Y",
                h.RABET_CODE,
                HIS_CODE = h.HC_CODE,
                GROUPNAME = "Primary Health Care",
                GROUPTYPE = "PHC",
            }).ToList();
            return Results.Json(list);
        });
        Get(common, "GET_APPT_TYPES_ABBREVIATIONS", r => Results.Json(d.ClinicTypes));

        // ---- Dental patient information (dashboard gate) ----
        Get(new[] { "/api/Cerner/", "/api/Common/", "/api/Rabet/" }, "GetPatDentalInfo", r =>
        {
            var p = s.Patient(Q(r, "PATNO"));
            if (p == null)
                return Results.NotFound();
            var dental = d.Bookings.Where(b => s.Clinic(b.CLINIC_ID)?.IsDental == true).ToList();
            var mine = dental.Where(b => b.PATNO == p.PATNO).ToList();
            object Related(ApptBooking b) => new { PatientNo = b.PATNO, PatientName = s.Patient(b.PATNO)?.FullName, Appointments = Detl(b) };
            var family = s.FamilyOf(p).Where(x => x.PATNO != p.PATNO).Select(x => x.PATNO).ToList();
            var familyFuture = dental.Where(b => family.Contains(b.PATNO) && b.IsBooked && b.Day >= s.Today).OrderBy(b => b.Start).ToList();

            // No-shows within the last year: 1 → one month, 2 → two months, 3+ → three months from the latest one.
            var dna = mine.Where(b => b.STATUS == "DNA" && b.Day <= s.Today && b.Day > s.Today.AddYears(-1)).OrderByDescending(b => b.Day).ToList();
            var months = Math.Min(dna.Count, 3);
            var dnaSuspended = dna.Count > 0 && s.Today < dna[0].Day.AddMonths(months);
            var hyg = mine.Where(b => b.STATUS == "ATT" && s.Clinic(b.CLINIC_ID).IsHygienist && b.Day <= s.Today && b.Day > s.Today.AddDays(-d.HygienistRepeatDays))
                .OrderByDescending(b => b.Day).FirstOrDefault();
            var cancelled = mine.Count(b => b.STATUS == "CAN");
            return Results.Json(new
            {
                PatientInfo = PatientFile(p),
                HasAppointment = mine.Any(b => b.IsBooked && b.Day >= s.Today && !s.Clinic(b.CLINIC_ID).SpecialDental),
                RelatedAppt = familyFuture.Where(b => !s.Clinic(b.CLINIC_ID).SpecialDental).Select(Related).ToList(),
                RelatedSpecialAppt = familyFuture.Where(b => s.Clinic(b.CLINIC_ID).SpecialDental).Select(Related).ToList(),
                DenatlServiceStopped = d.DentalServiceStopped,
                CancellationInfo = new { Suspended = false, Message = cancelled.ToString(ci), MessageMj = "" },
                DNAInfo = new
                {
                    Suspended = dnaSuspended,
                    Message = !dnaSuspended ? "" : months == 1 ? "OneMonth" : months == 2 ? "TwoMonths" : "ThreeMonths",
                    MessageMj = dnaSuspended ? dna[0].Day.ToString("dd/MM/yyyy", ci) : "",
                },
                PreviosDentalHygienistApptInfo = new
                {
                    Suspended = hyg != null,
                    Message = hyg != null ? "PrevHygienist" : "",
                    MessageMj = hyg?.Day.ToString("dd/MM/yyyy", ci) ?? "",
                },
                IsDentalRabetLive = !d.DentalOldSystem.Contains(p.PATNO),
            });
        });
    }
}
