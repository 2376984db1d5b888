using JallazaApi;
using Microsoft.AspNetCore.Builder;
using PelriNo.Models;
using PelriNo.Views;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xunit;
using static PelriNo.Tests.AppSession;

namespace PelriNo.Tests;

public class RefillTests
{
    const string Metformin = "Metformin 500 mg tablet", Atorvastatin = "Atorvastatin 20 mg tablet";
    const string Omeprazole = "Omeprazole 20 mg capsule", VitaminD = "Vitamin D3 50000 IU capsule";

    [Fact]
    public async Task An_order_is_placed_listed_with_its_drugs_and_pdf_and_its_drugs_are_no_longer_offered()
    {
        await using var s = await RefillStartAsync();
        var page = await s.RefillOpenAsync();
        // The page's own order of the offered drugs, not the order of the constants.
        Assert.Equal(new[] { Omeprazole, VitaminD, Atorvastatin, Metformin }, RefillOffered(page));
        RefillChoose(page, "0559876543");
        RefillTick(page, Metformin, Atorvastatin);
        s.Tap(Messages.PlaceOrder);
        await s.Alert(Messages.TransactionSuccess);

        var order = s.State.Refill.Orders.Single(o => o.SEQID == 5002);
        Assert.Equal(("4", "0501234567", "0559876543", RefillData.FirstCollectionDay(s.State.Today)),
            (order.PICKUP_LOCATION, order.MOBILE_NO_1, order.MOBILE_NO_2, order.COLLECTION_DATE));
        // The offer reloads after the order. It is waited for by count, because the two ordered
        // drugs leave four minus two.
        await Until(() => RefillOffered(page).Count == 2 ? page : null, "the offer without the ordered drugs");
        Assert.Equal(new[] { Omeprazole, VitaminD }, RefillOffered(page));
        RefillChoose(page, "0559876543");
        // The mobile number is valid again but no drug is ticked, so the button stays disabled.
        Assert.False(Field<Button>(page, "PlaceOrder").IsEnabled);

        var orders = Field<ListView>(page, "ListviewRefillOrder");
        var row = await Until(() => (orders.ItemsSource as List<MEDICATION_REFILL_ORDER_Info>)?.FirstOrDefault(o => o.SEQID == 5002), "the new order in the list");
        // Makes the second child page current before the row tap, so the tap navigates from there.
        page.CurrentPage = page.Children[1];
        orders.NotifyRowTapped(0);
        // The status page is checked only after it has bound its drug list.
        var status = await s.WaitFor<RefillOrderStatus>(p => Field<ListView>(p, "ListviewRefillOrder").ItemsSource != null);
        Assert.Equal(order.REQUEST_ID.ToString(), Field<Label>(status, "lblRequestId").Text);
        Assert.Equal(new[] { Atorvastatin, Metformin }, Field<ListView>(status, "ListviewRefillOrder").ItemsSource.Cast<REFILL_DRUG_Info>().Select(d => d.DRUG_DESC));
        await status.Navigation.PopAsync();

        // CreateCell builds the row's cell for that item, which gives the row's View file button
        // without any rendered list.
        Find<Button>(((ViewCell)orders.CreateCell(row)).View, b => b.Text == Messages.ViewFile).SendClicked();
        // LoadedDocument stays null until the viewer has loaded the PDF, so it is polled.
        var pdf = Pdf.Text(await Until(() => s.Shown is ViewRefilPDF v ? Field<SfPdfViewer>(v, "pdfViewerControl").LoadedDocument : null, "the refill PDF"));
        Assert.Contains("Request ID: " + order.REQUEST_ID, pdf);
        Assert.Contains("1. " + Atorvastatin + " - Pending", pdf);
        Assert.Contains("2. " + Metformin + " - Pending", pdf);
        Assert.Empty(s.Host.Errors);
    }

    [Fact]
    public async Task An_order_pdf_that_is_no_base64_is_reported()
    {
        await using var s = await RefillStartAsync();
        var page = await s.RefillOpenAsync();
        var orders = Field<ListView>(page, "ListviewRefillOrder");
        var row = await Until(() => (orders.ItemsSource as List<MEDICATION_REFILL_ORDER_Info>)?.FirstOrDefault(o => o.SEQID == 5001), "the seeded order");
        // A second server on port 0, which takes a free port. Its only route answers the PDF
        // request with a JSON string that is not a PDF. Moving BaseUrl to it sends only the next
        // request there.
        await using var server = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        server.MapGet("/api/Common/GetREFILLPDF", () => Microsoft.AspNetCore.Http.Results.Json("no pdf"));
        await server.StartAsync();
        Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("BaseUrl", server.Urls.First());
        var view = Find<Button>(((ViewCell)orders.CreateCell(row)).View, b => b.Text == Messages.ViewFile);
        // Sent through the main-thread context, so any unhandled exception would land in Errors.
        // The test expects the connection alert and no errors.
        s.Host.MainThread.Send(_ => view.SendClicked(), null);
        await s.Alert(Messages.connectionErrorDescr);
        Assert.Empty(s.Host.Errors);
    }

    [Fact]
    public async Task An_invalid_mobile_number_keeps_the_order_button_disabled()
    {
        await using var s = await RefillStartAsync();
        var page = await s.RefillOpenAsync();
        RefillChoose(page, "0612345678");
        RefillTick(page, Metformin);
        Assert.False(Field<Button>(page, "PlaceOrder").IsEnabled);
        // The rejected number shows ErrorMob2. Switching to an accepted number then enables the
        // button.
        Assert.True(Field<Label>(page, "ErrorMob2").IsVisible);
        RefillChoose(page, "0512345678");
        Assert.True(Field<Button>(page, "PlaceOrder").IsEnabled);
    }

    [Fact]
    public async Task A_Friday_collection_date_is_refused()
    {
        // on a Wednesday the collection window runs from Thursday to Sunday
        await using var s = await RefillStartAsync(d => d.AddDays(((int)DayOfWeek.Wednesday - (int)d.DayOfWeek + 7) % 7));
        var page = await s.RefillOpenAsync();
        Field<Picker>(page, "PickerLocation").SelectedIndex = 0;
        var date = Field<DatePicker>(page, "CollectionDate");
        // The collection date defaults to Thursday. The next day, Friday, is refused with an alert
        // and the date is put back.
        Assert.Equal(s.State.Today.AddDays(1), date.Date);
        date.Date = date.Date.AddDays(1);
        await s.Alert(Messages.CollectionDateMsg);
        Assert.Equal(s.State.Today.AddDays(1), date.Date);
    }

    [Fact]
    public async Task An_order_after_the_service_hours_is_refused()
    {
        await using var s = await RefillStartAsync();
        var page = await s.RefillOpenAsync();
        RefillChoose(page, "0559876543");
        RefillTick(page, Metformin);
        // The clock moves to 07:00 only after the page has loaded, so only the order request sees
        // it. Assert.Single then shows no order was added.
        var closed = s.State.Today.AddHours(7);
        s.State.Clock = () => closed;
        s.Tap(Messages.PlaceOrder);
        await s.Alert(Messages.RefillTimeC);
        Assert.Single(s.State.Refill.Orders);
    }

    [Fact]
    public async Task Medications_are_listed_searched_and_open_their_detail()
    {
        await using var s = await RefillStartAsync();
        s.Tap(Messages.TxtMedication);
        var page = await s.WaitFor<MedicationPageCer>(p => Field<ListView>(p, "ListviewMedication").ItemsSource != null);
        var list = Field<ListView>(page, "ListviewMedication");
        Assert.Equal(7, list.ItemsSource.Cast<PharmacyMedication>().Count());
        Field<SearchBar>(page, "SearchMedication").Text = "TABLET";
        var rows = list.ItemsSource.Cast<PharmacyMedication>().ToList();
        Assert.Equal(new[] { "Amlodipine 5 mg tablet", Metformin, Atorvastatin }, rows.Select(m => m.APPROVED));
        list.NotifyRowTapped(1);
        var detail = await s.WaitFor<MedicationDetailedPageCer>();
        Assert.Equal(new[] { "1 tablet twice daily", Metformin, "30", "Active" },
            new[] { "lblDose", "lblFormularyName", "lblPeriod", "lblStatus" }.Select(n => Field<Label>(detail, n).Text));
    }
}

public sealed partial class AppSession
{
    /// <summary>Server clock at 10:00 of the day chosen (default today); logs in as 1001 and waits for the dashboard.</summary>
    public static async Task<AppSession> RefillStartAsync(Func<DateTime, DateTime> day = null)
    {
        // With no day given the day is today. The clock then stays fixed at 10:00 of that day for
        // every request.
        var s = await StartAsync(st => { var now = (day ?? (d => d))(st.Today).AddHours(10); st.Clock = () => now; });
        await s.LoginAsync();
        return s;
    }

    /// <summary>
    /// Loaded means several things: no popup is open, both lists are bound, the centre picker is
    /// filled, and the date picker's minimum date has been set past the Xamarin.Forms default in
    /// 1900.
    /// </summary>
    static bool RefillLoaded(RefillMasterPageMatrixCer p) => PopupNavigation.Instance.PopupStack.Count == 0
        && Field<ListView>(p, "lDemandView").ItemsSource != null && Field<ListView>(p, "ListviewRefillOrder").ItemsSource != null
        && Field<Picker>(p, "PickerPrimarycare").Items.Count > 0 && Field<DatePicker>(p, "CollectionDate").MinimumDate.Year > 1900;

    /// <summary>Opens the refill page from the dashboard and waits for its loads (seen twice in a row: they chain).</summary>
    public async Task<RefillMasterPageMatrixCer> RefillOpenAsync()
    {
        Tap(Messages.TxtRefill);
        // Shown is the tabbed page's current child, so its Parent is the refill page.
        var page = await Until(() => Shown?.Parent as RefillMasterPageMatrixCer, "the refill page");
        int seen = 0;
        // Any poll that finds the page not loaded resets the count. Two loaded readings 20 ms
        // apart are needed, because a later load can start after an earlier one ends.
        return await Until(() => (seen = RefillLoaded(page) ? seen + 1 : 0) >= 2 ? page : null, "the refill page's lists");
    }

    public static List<string> RefillOffered(RefillMasterPageMatrixCer p) =>
        Field<ListView>(p, "lDemandView").ItemsSource.Cast<PharmacyMedication>().Select(m => m.APPROVED).ToList();

    /// <summary>Ticks the check box of these drugs' rows.</summary>
    public static void RefillTick(RefillMasterPageMatrixCer p, params string[] drugs)
    {
        var list = Field<ListView>(p, "lDemandView");
        foreach (var row in list.ItemsSource.Cast<PharmacyMedication>().Where(m => drugs.Contains(m.APPROVED)).ToList())
            Find<CheckBox>(((ViewCell)list.CreateCell(row)).View).IsChecked = true;
    }

    /// <summary>Inside Riyadh, the first centre, and this second mobile number (confirmed).</summary>
    public static void RefillChoose(RefillMasterPageMatrixCer p, string mobile2)
    {
        Field<Picker>(p, "PickerLocation").SelectedIndex = 0;
        Field<Picker>(p, "PickerPrimarycare").SelectedIndex = 0;
        var mobile = Field<Entry>(p, "TxtMob2");
        mobile.Text = mobile2;
        // Completed is raised as if return were pressed, which is what makes the page check the
        // number.
        mobile.SendCompleted();
    }
}
