/*
 * Checks the lab and radiology result screens: list contents, search, detail rows with their flags
 * and colours, notes and report alerts, and the empty-list text. Start pins the clock and can add
 * orders to s.State.Results before the app runs. ResultsRows reads the bound rows of a page's
 * ListviewLab, and ResultsLoaded tells an empty answer apart from one still loading.
 */
using System.Collections;
using System.Reflection;
using JallazaApi;
using PelriNo.Models;
using PelriNo.Views;
using Xamarin.Forms;
using Xunit;

namespace PelriNo.Tests;

public class ResultsTests
{
    /// <summary>
    /// The clock lambda computes 10:00 of the captured Today on each call, so every read returns
    /// the same time.
    /// </summary>
    static Task<AppSession> Start(Action<State> arrange = null) => AppSession.StartAsync(st =>
    {
        var today = st.Today;
        st.Clock = () => today.AddHours(10);
        arrange?.Invoke(st);
    });

    [Fact]
    public async Task Lab_list_search_and_an_order_with_values_ranges_and_flags()
    {
        await using var s = await Start();
        var dashboard = await s.LoginAsync();
        AppSession.Field<Button>(dashboard, "BtnNewLab").SendClicked();
        var list = await s.WaitFor<NewLabPage>(p => AppSession.ResultsRows<MAIN_LAB_OBR>(p) != null);
        var orders = AppSession.ResultsRows<MAIN_LAB_OBR>(list);
        Assert.Equal(new[] { "700104", "700101", "700102", "700103" }, orders.Select(o => o.PLACER_ORDNO_IDEN));
        Assert.Equal(new[] { "HBA1C", "Complete Blood Count", "Lipid Profile", "Peripheral Blood Film" }, orders.Select(o => o.UNIVERSAL_SERV_IDEN_TEXT));
        Assert.Equal(new[] { "Black", "Green", "Green", "Green" }, orders.Select(o => o.TEXTCOLOR));
        Assert.False(AppSession.Field<Label>(list, "lblNoRecord").IsVisible);

        // The lower-case "blood" matches two order names, and the list filters as soon as the text
        // is set.
        AppSession.Field<SearchBar>(list, "SearchLab").Text = "blood";
        Assert.Equal(new[] { "700101", "700103" }, AppSession.ResultsRows<MAIN_LAB_OBR>(list).Select(o => o.PLACER_ORDNO_IDEN));
        AppSession.Field<ListView>(list, "ListviewLab").NotifyRowTapped(0);

        var detail = await s.WaitFor<NewLabDetlPage>(p => AppSession.ResultsRows<DETL_LAB_OBX>(p) != null);
        Assert.Equal("Complete Blood Count", AppSession.Field<Label>(detail, "lblListLab").Text);
        var rows = AppSession.ResultsRows<DETL_LAB_OBX>(detail);
        // Values below or above the range get L or H and Red, while values inside get N and Green.
        Assert.Equal(new[] { "WBC 7.2 x10^9/L 4.0-11.0 N Green", "Haemoglobin 11.2 g/dL 13.0-17.0 L Red", "Platelets 452 x10^9/L 150-400 H Red", "MCV 84 fL 80-100 N Green" },
            rows.Select(r => $"{r.OBS_TEXT} {r.OBS_VALUE} {r.UNITS_NAME} {r.REF_RANGE} {r.ABNORMAL_FLAGS} {r.COLOR}"));

        var cell = (ViewCell)AppSession.Field<ListView>(detail, "ListviewLab").CreateCell(rows[1]);
        // The filter on IsVisible picks the visible button with that text.
        AppSession.Find<Button>(cell.View, b => b.IsVisible && b.Text == "\uf27a").SendClicked();
        await s.Alert("Mild anaemia.\nRepeat in 3 months.");
        // With no network, the toolbar action shows the connection alert, and the app ends back on
        // the list page.
        Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
        detail.ToolbarItems[0].Activate();
        await s.Alert(Messages.InternetConnection);
        await s.WaitFor<NewLabPage>();
    }

    [Fact]
    public async Task Radiology_list_opens_the_study_report()
    {
        await using var s = await Start();
        var dashboard = await s.LoginAsync();
        AppSession.Field<Button>(dashboard, "BtnRadiologyCerner").SendClicked();
        var list = await s.WaitFor<RadiologyPageCerner>(p => AppSession.ResultsRows<MAIN_LAB_OBR>(p) != null);
        Assert.Equal(new[] { "US ABDOMEN", "Chest X-Ray PA View" }, AppSession.ResultsRows<MAIN_LAB_OBR>(list).Select(o => o.UNIVERSAL_SERV_IDEN_TEXT));
        var search = AppSession.Field<SearchBar>(list, "SearchLab");
        Assert.Equal(Messages.SearchRadiology, search.Placeholder);
        search.Text = "chest";
        Assert.Equal(new[] { "800101" }, AppSession.ResultsRows<MAIN_LAB_OBR>(list).Select(o => o.PLACER_ORDNO_IDEN));
        AppSession.Field<ListView>(list, "ListviewLab").NotifyRowTapped(0);

        var detail = await s.WaitFor<RadiologyDatailPageCerner>(p => AppSession.ResultsRows<DETL_LAB_OBX>(p) != null);
        Assert.Equal("800101", AppSession.Field<Label>(detail, "lblListLabOrder").Text);
        var rows = AppSession.ResultsRows<DETL_LAB_OBX>(detail);
        Assert.All(rows, r => Assert.Equal("OPEN REPORT", r.OBS_VALUE));
        var cell = (ViewCell)AppSession.Field<ListView>(detail, "ListviewLab").CreateCell(rows[1]);
        AppSession.Find<Button>(cell.View, b => b.Text == Messages.ViewReport).SendClicked();
        // The row's report alert has the Report title and the short impression. DetailReport then
        // shows the full text.
        Assert.Equal(Messages.Report, (await s.Alert("Normal chest radiograph.")).Title);
        s.Tap(Messages.DetailReport);
        await s.Alert("Heart size is normal.\nLungs are clear.\nNo pleural effusion.\nNormal chest radiograph.\n");
    }

    [Fact]
    public async Task Flags_and_colours_follow_each_value_against_its_range()
    {
        // Range ends joined by "-" are inclusive. A strict "<" or ">" flags a value equal to the
        // bound, while "<=" and ">=" do not. A non-numeric range or an empty one gives no flag and
        // Black, hence the leading space in the expected text.
        var cases = new (string Value, string Range, string Shown)[]
        {
            ("3.5", "3.5-5.1", "N Green"), ("5.1", "3.5-5.1", "N Green"), ("3.4", "3.5-5.1", "L Red"), ("5.2", "3.5-5.1", "H Red"),
            ("5.2", "<5.2", "H Red"), ("5.2", "<=5.2", "N Green"), ("1.0", ">1.0", "L Red"), ("1.0", ">=1.0", "N Green"),
            ("Positive", "Negative", " Black"), ("7", "", " Black"),
        };
        // The order adds one row T0 to T9 per case, in table order, for patient 1005.
        await using var s = await Start(st => st.Results.Lab.Add(new ResultOrder
        {
            PATNO = "1005", ORDER_NO = "709901", ACCESSION_NO = "L-709901", CODE = "CD:9999", NAME = "Flag Panel", STATUS = "Completed", ORDERED = st.Today,
            Results = cases.Select((c, i) => new ResultRow { TEST = "T" + i, VALUE = c.Value, RANGE = c.Range }).ToList(),
        }));
        // This login has no other results (see the no-record test), so the injected order is the
        // only row, at index 0.
        var dashboard = await s.LoginAsync("1055555555");
        AppSession.Field<Button>(dashboard, "BtnNewLab").SendClicked();
        var list = await s.WaitFor<NewLabPage>(p => AppSession.ResultsRows<MAIN_LAB_OBR>(p) != null);
        AppSession.Field<ListView>(list, "ListviewLab").NotifyRowTapped(0);
        var detail = await s.WaitFor<NewLabDetlPage>(p => AppSession.ResultsRows<DETL_LAB_OBX>(p) != null);
        Assert.Equal(cases.Select(c => c.Value + " " + c.Shown), AppSession.ResultsRows<DETL_LAB_OBX>(detail).Select(r => $"{r.OBS_VALUE} {r.ABNORMAL_FLAGS} {r.COLOR}"));
    }

    [Fact]
    public async Task A_patient_without_results_sees_the_no_record_text_in_both_lists()
    {
        await using var s = await Start();
        var dashboard = await s.LoginAsync("1055555555");
        AppSession.Field<Button>(dashboard, "BtnNewLab").SendClicked();
        // ResultsRows stays null for a patient without results, so ResultsLoaded is what marks the
        // answer as read.
        var lab = await s.WaitFor<NewLabPage>(AppSession.ResultsLoaded);
        AssertNoRecord(lab);
        await lab.Navigation.PopAsync();
        AppSession.Field<Button>(dashboard, "BtnRadiologyCerner").SendClicked();
        AssertNoRecord(await s.WaitFor<RadiologyPageCerner>(AppSession.ResultsLoaded));
    }

    [Fact]
    public async Task The_demo_patient_sees_the_radiology_demo_study_and_its_report()
    {
        await using var s = await Start();
        // The demo account sees a demo study instead of fixture results.
        var dashboard = await s.LoginAsync("1000000001", "Demo@123");
        AppSession.Field<Button>(dashboard, "BtnRadiologyCerner").SendClicked();
        var list = await s.WaitFor<RadiologyPageCerner>(p => AppSession.ResultsRows<MAIN_LAB_OBR>(p) != null);
        Assert.Equal(new[] { "Chest X-Ray" }, AppSession.ResultsRows<MAIN_LAB_OBR>(list).Select(o => o.UNIVERSAL_SERV_IDEN_TEXT));
        AppSession.Field<ListView>(list, "ListviewLab").NotifyRowTapped(0);
        await s.WaitFor<RadiologyDatailPageCerner>(p => AppSession.ResultsRows<DETL_LAB_OBX>(p) != null);
        s.Tap(Messages.DetailReport);
        await s.Alert("Findings: lungs are clear.\nImpression: normal chest.\n");
    }

    static void AssertNoRecord(Page page)
    {
        Assert.True(AppSession.Field<Label>(page, "lblNoRecord").IsVisible);
        Assert.Equal(Messages.BlankData, AppSession.Field<Label>(page, "lblNoRecord").Text);
        // The list keeps a null ItemsSource rather than an empty one.
        Assert.Null(AppSession.ResultsRows<MAIN_LAB_OBR>(page));
    }
}

public sealed partial class AppSession
{
    /// <summary>The rows a results page's list shows (null until it has any).</summary>
    public static List<T> ResultsRows<T>(Page page) =>
        Field<ListView>(page, "ListviewLab").ItemsSource is IEnumerable rows ? rows.Cast<T>().ToList() : null;

    /// <summary>True once a results list page has read the API's answer (its private LabratoryList is set).</summary>
    public static bool ResultsLoaded(Page page) =>
        page.GetType().GetProperty("LabratoryList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page) != null;
}
