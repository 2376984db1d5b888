using System.Globalization;
using JallazaApi;
using PelriNo.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static PelriNo.Tests.AppSession;

namespace PelriNo.Tests;

public class DashboardTests
{
    /// <summary>
    /// The refill button's alert before 8:00 is compared verbatim with this text.
    /// </summary>
    const string RefillHours = "This service is available between 8:00 AM to 11:59 PM only";

    [Fact]
    public async Task Dashboard_shows_the_logged_in_patient_and_lists_the_family()
    {
        await using var s = await DashboardStartAsync();
        var d = await s.LoginAsync("1012345678");
        Assert.Equal(DashboardCard(s, "1001"), DashboardCard(d));
        // The picker must list the family in the order 1001, 1002, 1003, each under its full name.
        Assert.Equal(new[] { "1001", "1002", "1003" }.Select(p => s.State.Patient(p).FullName), Field<Picker>(d, "PickerPatient").Items);
        Assert.Equal(new[] { "01", "50", "HC01", "Y", "GEN001", "R01", "H01" },
            new[] { "lblNationalityCode", "lblHosptalCode", "lblPRIME_HC_CODE", "lblRABET_LIVE", "lblCLINIC_CODE", "lblRABET_CODE", "lblHIS_CODE" }.Select(l => Field<Label>(d, l).Text));
    }

    [Fact]
    public async Task Picking_a_dependant_shows_its_card_and_the_buttons_open_its_pages()
    {
        await using var s = await DashboardStartAsync();
        var d = await s.LoginAsync("1012345678");
        // Index 1 is patient 1002, whose number the sick leave page must then hold in its static
        // PATNUM.
        Field<Picker>(d, "PickerPatient").SelectedIndex = 1;
        Assert.Equal(DashboardCard(s, "1002"), DashboardCard(d));
        s.Tap(Messages.HeaderSickLeave);
        await s.WaitFor<SickleaveON>();
        Assert.Equal("1002", SickleaveON.PATNUM);

        // Going back reloads the dashboard and resets the picker, so the second choice is made
        // only after the reload.
        await s.DashboardBackAsync(d);
        Field<Picker>(d, "PickerPatient").SelectedIndex = 2;
        s.Tap(Messages.TxtFutureAppt);
        await s.WaitFor<FutureApptPageCer>();
        Assert.Equal("1003", FutureApptPageCer.PATNUM);
    }

    [Fact]
    public async Task Patient_without_health_centre_chooses_one_and_it_sticks()
    {
        await using var s = await DashboardStartAsync();
        // This patient has no health centre, so general booking first asks for one through an
        // alert and then an action sheet.
        var d = await s.LoginAsync("1055555555");
        Assert.True(string.IsNullOrEmpty(Field<Label>(d, "lblPRIME_HC_CODE").Text));
        s.Tap(Messages.TxtGeneralAppt);
        await s.Alert(Messages.UnRegisteredHealthCenter);
        var sheet = await s.Next<ActionSheetArguments>();
        Assert.Equal(new[] { "North Health Centre", "South Health Centre", "East Health Centre" }, sheet.Buttons);
        sheet.SetResult("East Health Centre");
        await s.Alert(Messages.Lbl_HealthCenterUpdateSuccess);
        // The wait lasts until the dashboard has reloaded with HC03 and closed its popups, so
        // sign-out does not race the reload.
        await Until(() => Field<Label>(d, "lblPRIME_HC_CODE").Text == "HC03" && PopupNavigation.Instance.PopupStack.Count == 0 ? d : null, "the reload");
        Assert.Equal("HC03", s.State.Patient("1005").PRIME_HC_CODE);

        await s.DashboardSignOutAsync();
        // After a fresh login the centre still shows HC03, which proves it was stored on the
        // server.
        d = await s.LoginAsync("1055555555");
        Assert.Equal("HC03", Field<Label>(d, "lblPRIME_HC_CODE").Text);
        s.Tap(Messages.TxtGeneralAppt);
        Assert.Equal("1005", (await s.WaitFor<GeneralAppointmentPageAllOnline>()).PATNUMBER);
    }

    [Fact]
    public async Task Centre_asked_by_the_scheduling_server_is_chosen_from_its_list()
    {
        await using var s = await DashboardStartAsync();
        var d = await s.LoginAsync("1012345678");
        // The dashboard already shows the old centre; only the server now lacks it, so the prompt
        // has to come from the scheduling call.
        s.State.Patient("1001").PRIME_HC_CODE = null; // cleared by the hospital after the dashboard loaded
        s.Tap(Messages.TxtGeneralAppt);
        await s.Alert(Messages.UnRegisteredHealthCenter);
        (await s.Next<ActionSheetArguments>()).SetResult("South Health Centre");
        await s.Alert(Messages.Lbl_HealthCenterUpdateSuccess);
        Assert.Equal("HC02", s.State.Patient("1001").PRIME_HC_CODE);
        await Until(() => Field<Label>(d, "lblPRIME_HC_CODE").Text == "HC02" ? d : null, "the reload");
    }

    [Fact]
    public async Task Expired_file_gets_the_file_expiry_alert_from_the_buttons_that_check_it()
    {
        await using var s = await DashboardStartAsync();
        await s.LoginAsync("1066666666");
        // Each of the four buttons must stop with the expiry alert and leave the dashboard on
        // screen.
        foreach (var button in new[] { Messages.TxtFutureAppt, Messages.TxtGeneralAppt, Messages.TxtDentalAppt, Messages.TxtRefill })
        {
            s.Tap(button);
            await s.Alert(Messages.PatientFileExpiry);
        }
        Assert.IsType<FirstPage>(s.Shown);
    }

    [Fact]
    public async Task Dependant_of_a_hospital_not_served_is_refused_by_the_appointment_and_refill_buttons()
    {
        // Making 1004 a dependant of 1001 adds it to the family picker at index 3.
        await using var s = await DashboardStartAsync(arrange: st => st.Patient("1004").HEAD_PATNO = "1001");
        var d = await s.LoginAsync("1012345678");
        Field<Picker>(d, "PickerPatient").SelectedIndex = 3;
        // The future appointments button is not in this list, so only these three are expected to
        // refuse this dependant.
        foreach (var button in new[] { Messages.TxtGeneralAppt, Messages.TxtDentalAppt, Messages.TxtRefill })
        {
            s.Tap(button);
            await s.Alert(Messages.DentalAlkharjNotAllow);
        }
    }

    [Fact]
    public async Task Refill_before_the_service_hours_gets_the_hours_alert()
    {
        // Hour 7 puts the server clock before the refill hours.
        await using var s = await DashboardStartAsync(hour: 7);
        await s.LoginAsync("1012345678");
        s.Tap(Messages.TxtRefill);
        await s.Alert(RefillHours);
    }

    [Fact]
    public async Task Dummy_patient_sees_the_demo_family_without_the_hidden_buttons_and_gets_no_services()
    {
        await using var s = await DashboardStartAsync();
        // The demo account has its own password and shows a fixed demo family.
        var d = await s.LoginAsync("1000000001", "Demo@123");
        Assert.Equal("9001", Field<Label>(d, "lblMRN").Text);
        Assert.Equal(new[] { "Demo Sample Patient", "Demo Sample Dependant" }, Field<Picker>(d, "PickerPatient").Items);
        // The three buttons must be hidden, and both service buttons must answer with a "no data"
        // alert.
        Assert.All(new[] { "BtnWatcher", "BtnMedicalReport", "BtnPrintCvaAll" }, b => Assert.False(Field<Button>(d, b).IsVisible));
        s.Tap(Messages.TxtRefill);
        await s.Alert(Messages.BlankData);
        s.Tap(Messages.TxtGeneralAppt);
        await s.Alert(Messages.BlankApptSlots);
    }
}

public sealed partial class AppSession
{
    /// <summary>Starts with the server clock pinned at that hour of today.</summary>
    public static Task<AppSession> DashboardStartAsync(int hour = 10, Action<State> arrange = null)
    {
        // The test process's local date is read once, so every read of the clock gives the same
        // instant at the chosen hour.
        var today = DateTime.Today;
        return StartAsync(s => { s.Clock = () => today.AddHours(hour); arrange?.Invoke(s); });
    }

    /// <summary>Name, MRN, sex, date of birth, age and file expiry as the card shows them.</summary>
    public static string[] DashboardCard(FirstPage d) =>
        new[] { "lblName", "lblMRN", "lblSex", "lblDob", "lblAge", "lblFileExpiry" }.Select(l => Field<Label>(d, l).Text).ToArray();

    public static string[] DashboardCard(AppSession s, string patno)
    {
        var p = s.State.Patient(patno);
        // .Value throws when the record has no birth date, so every patient checked this way needs
        // one, and an expiry date too.
        var (dob, today) = (p.DATE_OF_BIRTH.Value, s.State.Today);
        // The year difference is cut by one when this year's birthday is still ahead, so a 30-year
        // gap whose birthday has not yet come gives 29.
        var age = today.Year - dob.Year - (dob.AddYears(today.Year - dob.Year) > today ? 1 : 0);
        // Sex "F" maps to the female text and any other value to the male text, and dates are
        // formatted with the invariant culture as the card shows them.
        return new[] { p.FullName, patno, p.P_SEX == "F" ? Messages.Text_Female : Messages.Text_Male, dob.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            age.ToString(), p.ELIG_EXPIRY_DATE.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) };
    }

    /// <summary>Goes back to the dashboard and waits until its reload (OnAppearing) has reset the picker.</summary>
    public async Task DashboardBackAsync(FirstPage d)
    {
        var reloaded = new TaskCompletionSource();
        // The handler is attached before the pop so that the reset cannot fire unseen, and
        // TrySetResult ignores any later changes.
        Field<Picker>(d, "PickerPatient").SelectedIndexChanged += (_, _) => reloaded.TrySetResult();
        await d.Navigation.PopAsync();
        // WaitAsync throws after Timeout when the picker is never reset.
        await reloaded.Task.WaitAsync(Timeout);
    }

    /// <summary>Signs out through the menu's last row.</summary>
    public async Task DashboardSignOutAsync()
    {
        // The menu is the Master of the MasterPage set as the app's main page, and its last row
        // signs out.
        var menu = (MenuPageNew)((MasterPage)Host.App.MainPage).Master;
        Field<ListView>(menu, "ListViewMenu").NotifyRowTapped(menu.menuItems.Count - 1);
        await WaitFor<AccountLoginPage>();
    }
}
