/*
 * Drives the patient-document screens of the app through an AppSession: sick leave, clinical
 * visits, admissions, medical reports, child vaccination, the transport form and watcher permits.
 * Each test starts with DocStartAsync, which pins the server clock, logs in and selects a family
 * member. It then taps a dashboard entry, finds a list row with DocRow and reads the text lines of
 * the opened viewer with DocPdf. The helpers poll with Until against the page on screen (Shown),
 * so each step waits for the asynchronous loads before it acts. Tests that submit something check
 * the alert shown and also the record stored in s.State.Documents.
 */
using JallazaApi;
using PelriNo.Models;
using PelriNo.PopupViews;
using PelriNo.Views;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xunit;
using static PelriNo.Tests.AppSession;

namespace PelriNo.Tests;

public class DocumentTests
{
    /// <summary>
    /// The three fixture leaves open different viewer pages: 8001 and 8002 share
    /// ViewSickLeavePDFCer but differ in title, while 8003 opens ViewSickLeavePDF.
    /// </summary>
    [Theory]
    [InlineData(8001, typeof(ViewSickLeavePDFCer), "Sick Leave Report")]
    [InlineData(8002, typeof(ViewSickLeavePDFCer), "Military Sick Leave Report")]
    [InlineData(8003, typeof(ViewSickLeavePDF), "Sick Leave Report")]
    public async Task Sick_leave_opens_its_details_and_the_pdf_of_its_route(long id, Type viewer, string title)
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.HeaderSickLeave);
        await s.DocRow<SickleaveON, SickLeave>("ListviewSickLeave", l => l.SICKLEAVEDETLS_ID == id, tap: true);
        // Tapping the row opens a details popup, not a page, so the popup is awaited before its
        // fields are read.
        var popup = await s.WaitFor<PopupSickleaveDetailsPageCern>();
        // The start date is read from the popup before submitting so that the same text can later
        // be checked against the stored STARTDATE and against the PDF line.
        var from = Field<Label>(popup, "lblStartDate").Text;
        Assert.Equal("Ahmed Ali Alqahtani", Field<Label>(popup, "lblPatName").Text);
        Field<Button>(popup, "BtnSubmit").SendClicked();
        var text = await s.DocPdf(viewer);
        // The leave is looked up in fixture state after the flow, and its dates are formatted
        // dd/MM/yyyy to match both the popup and the PDF.
        var leave = s.State.Documents.SickLeaves.Single(l => l.SICKLEAVEDETLS_ID == id);
        Assert.Equal(title, text[0]);
        Assert.Equal(leave.STARTDATE.ToString("dd/MM/yyyy"), from);
        Assert.Contains("Patient name: Ahmed Ali Alqahtani", text);
        Assert.Contains("Sick leave from: " + from, text);
        Assert.Contains("Sick leave to: " + leave.ENDDATE.ToString("dd/MM/yyyy"), text);
    }

    [Fact]
    public async Task Sick_leave_list_reports_a_lost_connection()
    {
        await using var s = await DocStartAsync();
        // Binding to port 0 lets the OS pick a free loopback port. Stopping the listener right
        // away leaves an address that refuses connections, which gives a repeatable lost
        // connection.
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        var address = "http://" + closed.LocalEndpoint;
        closed.Stop();
        // BaseUrl is changed after DocStartAsync has already logged in, so only the sick-leave
        // load hits the closed port.
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("BaseUrl", address);
        s.Tap(Messages.HeaderSickLeave);
        await s.Alert(Messages.UnexpectedError);
        // After the alert the list page must be back on screen with the popup stack empty.
        await s.WaitFor<SickleaveON>(p => PopupNavigation.Instance.PopupStack.Count == 0);
        // The failure must show up only as the alert, with nothing recorded in Host.Errors.
        Assert.Empty(s.Host.Errors);
    }

    [Fact]
    public async Task Clinical_visit_opens_its_pdf_and_its_appointment_slip()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.HeaderClinicalVisit);
        // Tapping a visit row opens that visit's attendance PDF directly.
        await s.DocRow<ClinicalON, CVA_ClinicalVisit>("ListviewClinicalVisit", v => v.ID == 6002, tap: true);
        var text = await s.DocPdf(typeof(ClionicalVisitPDFCer));
        Assert.Equal("Clinical Visit Attendance", text[0]);
        Assert.Contains("Visit no: 6002", text);
        // The test pops back to the list to reach the row's button. The row is fetched again
        // without tap, because a tap would reopen the attendance PDF.
        await s.Shown.Navigation.PopAsync();
        var visit = await s.DocRow<ClinicalON, CVA_ClinicalVisit>("ListviewClinicalVisit", v => v.ID == 6002);
        // DocButton builds a cell for the row, and clicking its button opens the appointment slip
        // instead of the attendance PDF.
        s.DocButton("ListviewClinicalVisit", visit).SendClicked();
        text = await s.DocPdf(typeof(ViewAppointmentSlipPDF));
        // The second line is blank, and the reference is MC followed by the visit id.
        Assert.Equal(new[] { "Appointment Slip", "", "Reference: MC6002", "Patient name: Ahmed Ali Alqahtani" }, text.Take(4));
    }

    [Fact]
    public async Task Print_all_gives_one_pdf_of_all_visits()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.PrintCVA);
        var text = await s.DocPdf(typeof(CvaPrintAllPDFCer));
        Assert.Equal("Clinical Visit Attendance - All Visits", text[0]);
        // Filtering by prefix checks that every visit appears exactly once, in id order.
        Assert.Equal(new[] { "Visit no: 6001", "Visit no: 6002", "Visit no: 6003" }, text.Where(l => l.StartsWith("Visit no:")));
    }

    [Fact]
    public async Task Admission_opens_its_pdf()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.HeaderAdmission);
        // Admission rows are keyed by EPISODE_ID, which is a string and not a number.
        await s.DocRow<AdmissionON, CVA_Admission>("ListviewAdmission", a => a.EPISODE_ID == "7100001", tap: true);
        var text = await s.DocPdf(typeof(ViewAdmissionCernerPDF));
        Assert.Equal(new[] { "Admission Report", "", "Episode: 7100001" }, text.Take(3));
        Assert.Contains("Patient name: Ahmed Ali Alqahtani", text);
    }

    [Fact]
    public async Task Medical_report_request_shows_in_the_history_and_a_completed_one_opens_its_pdf()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.MedicalReportMenu);
        // DocRequestAsync picks out-patient visit 6001 with the first report type and reason, then
        // submits.
        await s.DocRequestAsync(6001);
        await s.Alert(Messages.MedicalReportNewSuccesMsg);
        var stored = s.State.Documents.ReportRequests.Single(q => q.FINNO == 6001);
        // The stored request carries the patient's MRN, the out-patient visit type and the
        // in-progress status.
        Assert.Equal(("1001", "Out-Patient", DocumentsData.InProgress), (stored.MRN, stored.VISIT_TYPE, stored.STATUS_ID));
        s.Tap(Messages.MedicalReportNewTab2);
        // The new row is matched by the SEQID that the store assigned, because the test cannot
        // know that id beforehand.
        var mine = await s.DocRow<MedicalRequestNew, MedReport_REQUEST>("ListviewReqHistory", q => q.SEQID == stored.SEQID);
        Assert.Equal("تحت الاجراء", mine.REP_STATUS_ENDESC); // In Progress, in the app's default language
        // The view button stays hidden while the request is in progress. Fixture request 9001 is
        // completed, so its button is visible.
        Assert.False(s.DocButton("ListviewReqHistory", mine).IsVisible);
        var done = await s.DocRow<MedicalRequestNew, MedReport_REQUEST>("ListviewReqHistory", q => q.SEQID == 9001);
        var view = s.DocButton("ListviewReqHistory", done);
        Assert.True(view.IsVisible);
        view.SendClicked();
        var text = await s.DocPdf(typeof(ViewMedicalReportNewPDF));
        Assert.Equal(new[] { "Medical Report", "", "Request no: 9001" }, text.Take(3));
    }

    [Fact]
    public async Task Medical_alert_opens_the_latest_completed_report()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.HeaderMedicalReport);
        // No list is involved here: the dashboard entry opens the viewer directly, on request
        // 9001, the same document that the completed history row opens.
        var text = await s.DocPdf(typeof(MedicalAlertPdfPage));
        Assert.Equal(new[] { "Medical Report", "", "Request no: 9001" }, text.Take(3));
    }

    [Fact]
    public async Task Child_vaccination_request_is_stored_for_the_dependant()
    {
        // Patient 1003 is a member of the family of the logged-in 1001 and is selected in the
        // dashboard picker.
        await using var s = await DocStartAsync("1003");
        var page = await s.DocVaccinationAsync();
        // The first name comes prefilled from the selected patient.
        Assert.Equal("Omar", Field<Entry>(page, "TxtFirstName").Text);
        Field<Button>(page, "PlaceOrder").SendClicked();
        await s.Alert(Messages.VacSuccess);
        var r = Assert.Single(s.State.Documents.VaccinationRequests);
        // The first months option is stored as "18" and the first district as 1. The mobile is the
        // prefilled one, and the home location is the text typed by DocVaccinationAsync.
        Assert.Equal(("1003", "0501234567", "18", 1, "Al Olaya, street 12"), (r.MRN, r.PAT_CONTACT, r.VACCINATION_INFO, r.DISTRICT, r.HOME_LOCATION));
    }

    [Fact]
    public async Task Transport_form_shows_its_pdf()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.TxtTransportForm);
        var text = await s.DocPdf(typeof(TransportForm));
        Assert.Equal("Transport Form", text[0]);
        Assert.Contains("MRN: 1001", text);
    }

    [Fact]
    public async Task Watcher_permit_opens_its_pdf()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.Watcher);
        // The permit row is not tapped; its PDF opens from the row's button.
        var permit = await s.DocRow<Watcher, SECURITY_WATCHERLIST>("ListviewWatcher", w => w.SERIAL_NO == 50001);
        s.DocButton("ListviewWatcher", permit).SendClicked();
        var text = await s.DocPdf(typeof(ViewWatcherPDF));
        Assert.Equal(new[] { "Companion (Watcher) Permit", "", "Serial no: 50001" }, text.Take(3));
        Assert.Contains("Watcher name: Khalid Ali Alqahtani", text);
    }

    [Fact]
    public async Task Pending_leave_and_military_leave_for_the_committee_are_not_printed()
    {
        // The arrange callback edits fixture state before the app starts, so 8011 is already
        // Pending when the list loads.
        await using var s = await DocStartAsync("1002", st => st.Documents.SickLeaves.Single(l => l.SICKLEAVEDETLS_ID == 8011).STATUS_DESC = "Pending");
        s.Tap(Messages.HeaderSickLeave);
        await s.DocRow<SickleaveON, SickLeave>("ListviewSickLeave", l => l.SICKLEAVEDETLS_ID == 8011, tap: true);
        var popup = await s.WaitFor<PopupSickleaveDetailsPageCern>();
        // A pending leave cannot be submitted, so the submit button is disabled.
        Assert.False(Field<Button>(popup, "BtnSubmit").IsEnabled);
        // Cancel closes the popup so that the next row on the list page can be tapped.
        Field<Button>(popup, "BtnCancel").SendClicked();
        foreach (var id in new long[] { 8012, 8013 }) // over 30 days; in-patient not by emergency
        {
            await s.DocRow<SickleaveON, SickLeave>("ListviewSickLeave", l => l.SICKLEAVEDETLS_ID == id, tap: true);
            popup = await s.WaitFor<PopupSickleaveDetailsPageCern>();
            Field<Button>(popup, "BtnSubmit").SendClicked();
            // The alert text must match exactly, including its trailing space.
            await s.Alert("الرجاء مراجعة اللجنة الطبية العسكرية المحلية "); // the app's default language is Arabic
            Field<Button>(popup, "BtnCancel").SendClicked();
        }
        // After every popup is cancelled, the list page must be on screen again.
        await s.WaitFor<SickleaveON>();
    }

    [Fact]
    public async Task Identical_second_medical_report_request_is_refused()
    {
        await using var s = await DocStartAsync();
        s.Tap(Messages.MedicalReportMenu);
        await s.DocRequestAsync(6001);
        await s.Alert(Messages.MedicalReportNewSuccesMsg);
        // The second request uses the same visit and the same first type and reason, so it is
        // refused as already existing.
        await s.DocRequestAsync(6001);
        await s.Alert(Messages.MedicalReportNewExistMsg);
        // Only one request for visit 6001 may be stored after both submissions.
        Assert.Single(s.State.Documents.ReportRequests, q => q.FINNO == 6001);
    }

    [Fact]
    public async Task Invalid_mobile_number_is_refused_for_child_vaccination()
    {
        await using var s = await DocStartAsync("1003");
        var page = await s.DocVaccinationAsync();
        var mobile = Field<Entry>(page, "TxtMob1");
        // A number starting with 06 is rejected when Completed fires: the entry is cleared and the
        // error label is shown.
        mobile.Text = "0612345678";
        mobile.SendCompleted();
        Assert.Equal("", mobile.Text);
        Assert.True(Field<Label>(page, "ErrorMob1").IsVisible);
        Field<Button>(page, "PlaceOrder").SendClicked();
        // Clicking the button leaves it disabled, and nothing is stored.
        Assert.False(Field<Button>(page, "PlaceOrder").IsEnabled);
        Assert.Empty(s.State.Documents.VaccinationRequests);
    }
}

public sealed partial class AppSession
{
    /// <summary>Starts with the server clock pinned at 10:00, logs in as 1001, waits for the dashboard's family list and
    /// medical-report check, and selects the patient.</summary>
    public static async Task<AppSession> DocStartAsync(string patno = "1001", Action<State> arrange = null)
    {
        // The clock returns one captured instant, so every read sees 10:00 of Today. The arrange
        // callback runs after the clock is set, so it can replace the clock or use Today.
        var s = await StartAsync(st => { var now = st.Today.AddHours(10); st.Clock = () => now; arrange?.Invoke(st); });
        await s.LoginAsync();
        // Login must have finished before this step, because the picker belongs to the dashboard
        // on screen.
        s.DocSelect(patno);
        return s;
    }

    /// <summary>Selects a patient of the family in the dashboard's picker.</summary>
    public void DocSelect(string patno)
    {
        var picker = Field<Picker>(Shown, "PickerPatient");
        // The patient is found by full name among the picker items. If the name is missing,
        // IndexOf gives -1 and nothing is selected.
        picker.SelectedIndex = picker.Items.IndexOf(State.Patient(patno).FullName);
    }

    /// <summary>Waits until the list of the page on screen holds a matching row; taps it if asked.</summary>
    public async Task<T> DocRow<TPage, T>(string list, Func<T, bool> match, bool tap = false) where TPage : Page where T : class
    {
        ListView view = null;
        // The lambda yields null until the page on screen is TPage and its list has ItemsSource
        // with a matching row. It also captures view as a side effect so the tap can use it.
        var item = await Until(() => Shown is TPage p && (view = Field<ListView>(p, list)).ItemsSource is { } rows ? rows.OfType<T>().FirstOrDefault(match) : null, list);
        // The index is counted over all items in ItemsSource, so items of other types do not shift
        // it.
        if (tap) view.NotifyRowTapped(view.ItemsSource.Cast<object>().ToList().IndexOf(item));
        return item;
    }

    /// <summary>The button of a row's cell in a list of the page on screen.</summary>
    public Button DocButton(string list, object item) => Find<Button>(((ViewCell)Field<ListView>(Shown, list).CreateCell(item)).View);

    /// <summary>The text lines of the PDF the viewer page on screen has loaded.</summary>
    public async Task<List<string>> DocPdf(Type viewer) =>
        Pdf.Text(await Until(() => Shown?.GetType() == viewer ? Field<SfPdfViewer>(Shown, "pdfViewerControl").LoadedDocument : null, viewer.Name + " PDF"));

    /// <summary>Fills MedicalRequestNew for an out-patient visit (first type and reason) and submits it.</summary>
    public async Task DocRequestAsync(long visitId)
    {
        // Selecting index 0 on an empty picker does nothing, so the type and reason pickers must
        // be populated first.
        var page = await WaitFor<MedicalRequestNew>(p => Field<Picker>(p, "SelectMRType").Items.Count > 0 && Field<Picker>(p, "SelectMRReason").Items.Count > 0);
        var visits = Field<Picker>(page, "SelectMRVisitsOP");
        // Picking the visit type reloads the visits picker asynchronously, so the old ItemsSource
        // is kept to detect that the reload has arrived.
        var before = visits.ItemsSource;
        Field<Picker>(page, "SelectVisitType").SelectedIndex = 0;
        var list = await Until(() => visits.ItemsSource != before ? visits.ItemsSource?.Cast<Med_Report_CVA>().ToList() : null, "out-patient visits");
        // If the visit is not found, FindIndex returns -1 and no visit is selected.
        visits.SelectedIndex = list.FindIndex(v => v.ID == visitId);
        Field<Picker>(page, "SelectMRType").SelectedIndex = 0;
        Field<Picker>(page, "SelectMRReason").SelectedIndex = 0;
        Field<Button>(page, "BtnSubmitMR").SendClicked();
    }

    /// <summary>Opens ChildVaccination from the dashboard and fills all but the name and mobile entries (prefilled).</summary>
    public async Task<ChildVaccination> DocVaccinationAsync()
    {
        Tap(Messages.VacMonths);
        // Both pickers load asynchronously and must hold items before index 0 can be selected.
        var page = await WaitFor<ChildVaccination>(p => Field<Picker>(p, "PickerDistrict").Items.Count > 0 && Field<Picker>(p, "PickeVaccinationMonths").Items.Count > 0);
        Field<Picker>(page, "PickerDistrict").SelectedIndex = 0;
        Field<Picker>(page, "PickeVaccinationMonths").SelectedIndex = 0;
        Field<Editor>(page, "TxtHomeLocation").Text = "Al Olaya, street 12";
        return page;
    }
}
