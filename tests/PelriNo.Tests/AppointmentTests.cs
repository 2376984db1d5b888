using JallazaApi;
using PelriNo.Example;
using PelriNo.Models;
using PelriNo.Views;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace PelriNo.Tests;

public class AppointmentTests
{
    [Fact]
    public async Task General_appointment_shows_the_chosen_slots_and_books_one()
    {
        // Hour 10 puts the pinned server clock inside the hours general booking accepts; the last
        // test uses hour 2 to get the refusal.
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(10));
        await s.ApptLoginAsync();
        s.Tap(Messages.TxtGeneralAppt);
        // The page is taken as loaded once its flag field is no longer empty and no popup is left
        // on the stack.
        var page = await s.WaitFor<GeneralAppointmentPageAllOnline>(p => p.flag != "" && AppSession.ApptIdle);
        // The centre is chosen by its index in the page's own list; the test then expects the
        // clinic type picker to have moved to General Medicine.
        AppSession.Field<Picker>(page, "HealthCenter").SelectedIndex = page.HealthCenterList.FindIndex(h => h.RABET_CODE == "R02");
        var type = AppSession.Field<Picker>(page, "clinicType");
        Assert.Equal("General Medicine", type.Items[type.SelectedIndex]);
        // This first wait is for the default day's GEN002 slots, so the later wait, which also
        // checks the date, cannot be satisfied by this stale list.
        await s.ApptSlots(page, l => l.All(x => x.CLINIC_CODE == "GEN002"));
        var day = AppSession.Field<RadioButton>(page, "RadioDayTwo");
        day.SendClicked();
        // The radio text is read as dd/MM/yyyy and compared with APPTDATE as yyyyMMdd, so both
        // sides describe the same calendar day.
        var date = DateTime.ParseExact(day.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        var slots = await s.ApptSlots(page, l => l.All(x => x.CLINIC_CODE == "GEN002" && x.APPTDATE == date.ToString("yyyyMMdd")));
        Assert.Equal(s.State.Slots("GEN002", date).Select(x => x.Time).Order(), slots.Select(x => x.START_TIME).Order());

        // Selecting a slot raises a confirmation alert, answered yes without checking its text,
        // and then the success alert.
        var chosen = slots.First(x => x.Available);
        AppSession.Field<CollectionView>(page, "Viewbookingslots").SelectedItem = chosen;
        (await s.Next<AlertArguments>()).SetResult(true);
        await s.Alert(Messages.SuccessBookedMsg);
        // The wait lasts until the reloaded list shows the chosen slot as taken; the first list
        // still shows it as available.
        slots = await s.ApptSlots(page, l => l.Any(x => x.SCHED_ID == chosen.SCHED_ID && !x.Available));
        Assert.Equal("Gray", slots.Single(x => x.SCHED_ID == chosen.SCHED_ID).Color);
        Assert.Contains(s.State.FutureBookings("1001"), b => b.CLINIC_ID == "GEN002" && b.APPT_TIME == chosen.START_TIME && b.APPT_MADE_BY == "JALLAZA");

        AppSession.Field<CollectionView>(page, "Viewbookingslots").SelectedItem = slots.First(x => x.Available);
        (await s.Next<AlertArguments>()).SetResult(true);
        await s.Alert(Messages.HasFutureAppointment);
        Assert.Single(s.State.FutureBookings("1001"), b => b.CLINIC_ID == "GEN002");
    }

    [Fact]
    public async Task Dental_appointment_books_on_the_chosen_calendar_day()
    {
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(10));
        await s.ApptLoginAsync();
        s.Tap(Messages.TxtDentalAppt);
        var page = await s.WaitFor<DentalAppointmentPageCer>(p => AppSession.ApptIdle);
        // Index 0 leads to clinic 34OLR3 in the assertions below.
        AppSession.Field<Picker>(page, "SelectDentalClinic").SelectedIndex = 0;  // restorative
        // SCHEDULING is the item type of this page's list; a different type never matches and the
        // wait times out.
        var (day, slots) = await s.ApptDentalSlots<SCHEDULING>(page, 0);
        Assert.Equal(s.State.Slots("34OLR3", day).Select(x => x.Time), slots.Select(x => x.START_TIME));
        await s.Alert(Messages.ApptSuccessBooked);
        await s.WaitFor<FirstPage>();
        Assert.Contains(s.State.FutureBookings("1001"), b => b.CLINIC_ID == "34OLR3" && b.Day == day && b.APPT_TIME == slots[0].START_TIME);
    }

    [Fact]
    public async Task Dental_appointment_of_a_child_on_the_old_system_books()
    {
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(10));
        await s.ApptLoginAsync();
        var picker = AppSession.Field<Picker>(s.Shown, "PickerPatient");
        // The dependant is chosen by its full name in the picker, so the test does not depend on
        // its position.
        picker.SelectedIndex = picker.Items.IndexOf(s.State.Patient("1003").FullName);
        s.Tap(Messages.TxtDentalAppt);
        var page = await s.WaitFor<DentalAppointmentPage>(p => AppSession.ApptIdle);
        // This page's list holds AppointmentSchedule items, whose time field is APPT_TIME rather
        // than START_TIME.
        var (day, slots) = await s.ApptDentalSlots<AppointmentSchedule>(page, 0);
        await s.Alert(Messages.SuccessBookedMsg);
        await s.WaitFor<FutureApptPageCer>(p => AppSession.ApptIdle);
        Assert.Contains(s.State.FutureBookings("1003"), b => b.CLINIC_ID == "34OLPD" && b.Day == day && b.APPT_TIME == slots[0].APPT_TIME);
    }

    [Fact]
    public async Task Future_appointments_lists_bookings_cancels_and_reschedules()
    {
        // Both locals are assigned inside the arrange lambda, which StartAsync runs before the app
        // starts, so they are set before any assertion reads them.
        ApptBooking general = null, dental = null;
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(10, st =>
        {
            // Each booking takes the first slot of its day, which the list assertions below expect
            // to read 08:00.
            st.Book("1001", st.Slots("GEN002", st.Today.AddDays(1))[0], "JALLAZA");
            st.Book("1001", st.Slots("34OLR3", AppSession.ApptDentalDay(st))[0], "JALLAZA");
            general = st.FutureBookings("1001").Single(b => b.CLINIC_ID == "GEN002");
            dental = st.FutureBookings("1001").Single(b => b.CLINIC_ID == "34OLR3");
        }));
        await s.ApptLoginAsync();
        var page = await s.ApptOpenFuture();
        var shown = Host.Describe(page).Select(l => l.Trim()).ToList();
        Assert.Contains(general.Day.ToString("dd/MM/yyyy") + " 08:00", shown);
        Assert.Contains(dental.Day.ToString("dd/MM/yyyy") + " 08:00", shown);
        Assert.Contains("Dental Restorative Clinic (Male)", shown);

        // Rescheduling a dental booking is refused by alert, while cancelling it succeeds, marks
        // it CAN and frees its 08:00 slot.
        await s.ApptChoose(page, dental, Messages.RescheduleAppointment);
        await s.Alert("Dental Appointments can not be rescheduled.");
        await s.ApptChoose(page, dental, Messages.CancellAppointment);
        await s.Alert(Messages.apptcancelmsg1);
        Assert.Equal("CAN", dental.STATUS);
        Assert.True(s.State.Slots("34OLR3", dental.Day).Single(x => x.Time == "0800").Available);

        // After the cancel the app returns to the dashboard, so the future list is opened again
        // before the second action.
        await s.WaitFor<FirstPage>(p => AppSession.ApptIdle);
        page = await s.ApptOpenFuture();
        await s.ApptChoose(page, general, Messages.RescheduleAppointment);
        // Waiting for SlotList to be non-null ensures the reschedule page has loaded its slots
        // before one is picked.
        var resched = await s.WaitFor<ResecheduleAppointment>(p => AppSession.ApptIdle && p.SlotList != null);
        var slot = resched.SlotList.First(x => x.Available);
        AppSession.Field<CollectionView>(resched, "Viewbookingslots").SelectedItem = slot;
        (await s.Next<AlertArguments>()).SetResult(true);
        await s.Alert(Messages.ApptResecheduledSuccess);
        // After the move the booking carries the new slot's time and its old 08:00 slot is free
        // again.
        Assert.Equal(slot.START_TIME, general.APPT_TIME);
        Assert.True(s.State.Slots("GEN002", general.Day).Single(x => x.Time == "0800").Available);
        await s.WaitFor<FirstPage>(p => AppSession.ApptIdle);
    }

    [Fact]
    public async Task Reschedule_of_an_old_system_booking_moves_it()
    {
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(10));
        await s.ApptLoginAsync();
        var page = await s.ApptOpenFuture();
        var booking = s.State.FutureBookings("1001").Single(b => b.CLINIC_ID == "VRC001");
        await s.ApptChoose(page, booking, Messages.RescheduleAppointment);
        var resched = await s.WaitFor<ResecheduleAppointmentNew>(p => AppSession.ApptIdle && p.SlotList != null);
        var slot = resched.SlotList.First(x => x.Available);
        AppSession.Field<CollectionView>(resched, "Viewbookingslots").SelectedItem = slot;
        (await s.Next<AlertArguments>()).SetResult(true);
        await s.Alert(Messages.ApptResecheduledSuccess);
        Assert.Equal(slot.Appointment_Start_Time, booking.APPT_TIME);
        Assert.True(s.State.Slots("VRC001", booking.Day).Single(x => x.Time == "1000").Available);
        // The final wait lasts until the reloaded future list shows the VRC001 booking at its new
        // time.
        await s.WaitFor<FutureApptPageCer>(p => AppSession.ApptIdle && p.FutureAppointmentList.Any(a => a.DATE_ID.StartsWith("VRC001") && a.APPT_TIME == slot.Appointment_Start_Time));
    }

    [Theory]
    [InlineData(10, false)]
    [InlineData(19, true)]
    public async Task Same_day_appointment_is_not_cancelled(int hour, bool withinFourHours)
    {
        // The hour decides which refusal the app gives: hour 10 expects MessageEditable and hour
        // 19 expects MessageEditable4hours.
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(hour));
        await s.ApptLoginAsync();
        var page = await s.ApptOpenFuture();
        var today = s.State.FutureBookings("1001").Single(b => b.Day == s.State.Today);
        await s.ApptChoose(page, today, Messages.CancellAppointment);
        await s.Alert(withinFourHours ? Messages.MessageEditable4hours : Messages.MessageEditable);
        // Either way the same-day booking must still be booked on the server.
        Assert.True(today.IsBooked);
    }

    [Fact]
    public async Task General_appointment_outside_service_hours_is_refused()
    {
        await using var s = await AppSession.StartAsync(AppSession.ApptAt(2));
        await s.ApptLoginAsync();
        s.Tap(Messages.TxtGeneralAppt);
        await s.Alert(Messages.Lbl_GeneralApptTiming);
        Assert.IsType<FirstPage>(s.Shown);
    }
}

public sealed partial class AppSession
{
    /// <summary>Pins the server clock to today at that hour, then arranges more.</summary>
    public static Action<State> ApptAt(int hour, Action<State> more = null) => st =>
    {
        // now is computed once and captured, so every read of Clock gives the same instant and
        // server time does not move during the test.
        var now = st.Today.AddHours(hour);
        st.Clock = () => now;
        // The extra arrange step runs after the clock is pinned.
        more?.Invoke(st);
    };

    /// <summary>Logs in and waits until the dashboard shows the patient's card.</summary>
    public async Task ApptLoginAsync()
    {
        await LoginAsync();
        // Card labels such as lblRABET_LIVE fill in after LoginAsync returns, and several tests
        // read them before tapping.
        await WaitFor<FirstPage>(f => ApptIdle && !string.IsNullOrEmpty(Field<Label>(f, "lblRABET_LIVE").Text));
    }

    /// <summary>
    /// A shown popup stays on this stack, so an empty stack is taken as the page being done with
    /// its loading popups.
    /// </summary>
    public static bool ApptIdle => PopupNavigation.Instance.PopupStack.Count == 0;

    /// <summary>A day the dental calendar offers with no family appointment on it (today+1..+4, not Friday/Saturday).</summary>
    public static DateTime ApptDentalDay(State st) =>
        Enumerable.Range(1, 4).Select(i => st.Today.AddDays(i)).First(d => d.DayOfWeek != DayOfWeek.Friday && d.DayOfWeek != DayOfWeek.Saturday);

    /// <summary>Opens the dental calendar, picks a free day, waits for its slots and books the one at index (confirmed).</summary>
    public async Task<(DateTime, List<T>)> ApptDentalSlots<T>(Page page, int index)
    {
        // The calendar opens from the first tap recognizer on the StackLayout that holds the date
        // entry, not from the entry itself.
        var area = (StackLayout)Field<Entry>(page, "TxtApptDate").Parent;
        ((TapGestureRecognizer)area.GestureRecognizers[0]).SendTapped(area);
        // Four consecutive days hold at most two Fridays or Saturdays, so ApptDentalDay always
        // finds a day.
        var day = ApptDentalDay(State);
        // SelectDate reports whether the calendar accepted the day; false fails the test here
        // instead of as a later timeout.
        Assert.True(Field<XamForms.Controls.Calendar>(page, "PickDentalApptDate").SelectDate(day));
        var list = Field<ListView>(page, "ListViewDental");
        // T must match the list's item type (SCHEDULING or AppointmentSchedule); a list of another
        // type never matches, and the wait throws after Timeout.
        var slots = await Until(() => ApptIdle && list.ItemsSource is List<T> l && l.Count > 0 ? l : null, "dental slots");
        // Tapping the row raises a confirmation alert, which is answered yes; the result alert is
        // left for the caller to check.
        list.NotifyRowTapped(index);
        (await Next<AlertArguments>()).SetResult(true);
        return (day, slots);
    }

    /// <summary>
    /// The match lets a caller wait for a reloaded list with a given content, rather than just any
    /// non-empty one.
    /// </summary>
    public Task<List<SCHEDULING>> ApptSlots(Page page, Func<List<SCHEDULING>, bool> match) =>
        Until(() => ApptIdle && Field<CollectionView>(page, "Viewbookingslots").ItemsSource is List<SCHEDULING> l && l.Count > 0 && match(l) ? l : null, "slots");

    public async Task<FutureApptPageCer> ApptOpenFuture()
    {
        Tap(Messages.TxtFutureAppt);
        // When FutureAppointmentList is null, ?.Count > 0 is false, so a list not yet loaded keeps
        // the wait going.
        return await WaitFor<FutureApptPageCer>(p => ApptIdle && p.FutureAppointmentList?.Count > 0);
    }

    /// <summary>Taps the row of that booking and picks an action of the sheet.</summary>
    public async Task ApptChoose(FutureApptPageCer page, ApptBooking booking, string action)
    {
        var list = Field<ListView>(page, "ListviewFutureAppt");
        // Clearing the selection first means a row still selected from an earlier call is selected
        // anew by the tap.
        list.SelectedItem = null;
        // The row is found by doctor session and time, the pair the test uses to identify a
        // booking in the list.
        list.NotifyRowTapped(page.FutureAppointmentList.ToList().FindIndex(a => a.DAILY_DOCTOR_SES == booking.DAILY_DOCTOR_SES && a.APPT_TIME == booking.APPT_TIME));
        (await Next<ActionSheetArguments>()).SetResult(action);
    }
}
