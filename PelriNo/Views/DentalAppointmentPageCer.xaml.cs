/*
 * Runs a dental booking page that takes a patient's demographics, offers the dental clinics
 * allowed for their age, and lets them pick a date and then a time slot. Choosing a date on the
 * calendar or a clinic in the picker calls BtnNextFunction. It checks the inputs, turns clinic and
 * gender into a clinic ID and hands off to LoadDentalApptSlot. That method refuses dates that
 * clash with a related patient's booking, then fetches the slots from the API and shows them in
 * the list. Tapping a slot confirms with the user and posts it through BookAppointMent, which
 * turns the server's text reply into a localized alert.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DentalAppointmentPageCer : ContentPage
    {
        /// <summary>
        /// Clinic choices currently offered in the picker; their order must match the picker's,
        /// because BtnNextFunction looks up the chosen clinic by SelectedIndex.
        /// </summary>
        public List<DENTALCLINICS> DentalClinicList { get; private set; }
        /// <summary>
        /// Slots shown in ListViewDental; replaced on each fetch and reset to empty when the date
        /// is cleared or the hygienist booking is suspended.
        /// </summary>
        public List<SCHEDULING> DentalSlots { get; private set; }
        /// <summary>
        /// Clinic code built by BtnNextFunction; being a field, it keeps its previous value when
        /// the gender label matches none of the known texts.
        /// </summary>
        string ClinicID = "";
        public DentalPatient DentalPatientInfo { get; private set; }
        /// <summary>
        /// Static, so each new page overwrites the values set by the last one.
        /// </summary>
        public static string RABET_CODE { get; set; }
        public static string HOSPITAL { get; set; }

        public DentalBookingResponse DentalBookingResponse { get; private set; }
        /// <summary>
        /// Last slot response, kept so its OLPC_STATUS can be read on the main thread after the
        /// list is filled.
        /// </summary>
        public DentalApptSlotsMobileCerner DentalApptSlotsMobile { get; private set; }

        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// Holds the task returned by BtnNextFunction so event handlers can start it without
        /// awaiting it.
        /// </summary>
        Task DoAsyncTask;

        /// <summary>
        /// Row-based height given to ListViewDental; starts at 5 so the empty list takes almost no
        /// space before any slots load.
        /// </summary>
        int listHeight = 5;

        public DentalAppointmentPageCer(DentalPatient dentalPatient,
        string PATNO, string PATNAME, string AGE, string GENDER, string Hospitalcode, string RabetCode)
        {
            InitializeComponent();
            HOSPITAL = Hospitalcode;
            RABET_CODE = RabetCode;
            // Both values come from the platform's registered IHttpClientService, so this page
            // shares one HttpClient with the rest of the app.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            DentalPatientInfo = dentalPatient;
            // Must run before any slot lookup, because DentalClinicList drives the index lookup in
            // BtnNextFunction.
            BindDentalClinics(AGE);
            lblName.Text = PATNAME;
            lblMRN.Text = PATNO;
            lblAge.Text = AGE;
            lblGender.Text = GENDER;
            TxtApptDate.Text = "";
            ListViewDental.HeightRequest = listHeight;
            // Sets up the calendar's date range and blocked days; no date is selected yet, so no
            // slots load until the user picks one.
            BindDentalAppointmentDate();
        }
        /// <summary>
        /// Builds the clinic list by age: AGE must parse as an integer, children under 12 get only
        /// the "P" clinic, already selected, and everyone else gets "R" and "H" with nothing
        /// selected.
        /// </summary>
        public void BindDentalClinics(string AGE)
        {
            DentalClinicList = new List<DENTALCLINICS>
            {
                new DENTALCLINICS { ClinicValue = "R", ClinicName = Messages.ChooseApptTypeResto},
                new DENTALCLINICS { ClinicValue = "H", ClinicName = Messages.ChooseApptTypeHygienist},
                new DENTALCLINICS { ClinicValue = "P", ClinicName = "Pedriatic Clinic"}
            };
            if (Convert.ToInt32(AGE) < 12)
            {
                DentalClinicList = DentalClinicList.Where(x => x.ClinicValue == "P").ToList();
                SelectDentalClinic.ItemsSource = DentalClinicList;
                // Setting the selection here raises SelectedIndexChanged, which calls
                // BtnNextFunction; with no date chosen yet that call stops at the date check.
                SelectDentalClinic.SelectedItem = DentalClinicList.FirstOrDefault();
            }
            else
            {
                DentalClinicList = DentalClinicList.Where(x => x.ClinicValue != "P").ToList();
                // Clearing ItemsSource first makes the picker drop its old items before the new
                // list is bound.
                SelectDentalClinic.ItemsSource = null;
                SelectDentalClinic.ItemsSource = DentalClinicList;
                SelectDentalClinic.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Limits booking to tomorrow through twelve days ahead and greys out every Friday and
        /// Saturday in the next 14 days so they can't be picked; any exception is caught and
        /// discarded, leaving the calendar partly set up.
        /// </summary>
        public void BindDentalAppointmentDate()
        {
            try
            {
                PickDentalApptDate.StartDate = App.TODAYSERVERDATE.AddDays(1);
                PickDentalApptDate.MinDate = App.TODAYSERVERDATE.AddDays(1);
                PickDentalApptDate.MaxDate = App.TODAYSERVERDATE.AddDays(12);
                // Starts at today and covers 14 days in total (today plus 13), a wider span than
                // the selectable range, so blocked days are marked even at its edges.
                for (DateTime day = App.TODAYSERVERDATE; day < App.TODAYSERVERDATE.AddDays(14); day = day.AddDays(1))
                {
                    if (day.DayOfWeek == DayOfWeek.Friday || day.DayOfWeek == DayOfWeek.Saturday)
                    {
                        PickDentalApptDate.SpecialDates.Add(new XamForms.Controls.SpecialDate(day)
                        {
                            TextColor = Color.Gray,
                            Selectable = false,
                            FontSize = 10,

                            BackgroundPattern = new XamForms.Controls.BackgroundPattern(1)
                            {
                                Pattern = new List<XamForms.Controls.Pattern>(){
                                    new XamForms.Controls.Pattern()
                                    {
                                        WidthPercent = 1f,
                                        HightPercent = 1f,
                                        Color = Color.Transparent,
                                        Text = "",
                                        TextSize = 11,
                                        TextAlign = XamForms.Controls.TextAlign.CenterRight
                                    
                                    }
                                }
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        /// <summary>
        /// Checks the inputs and either shows the suspension message or starts the slot fetch; it
        /// is called again whenever the date or the clinic changes.
        /// </summary>
        public async Task BtnNextFunction()
        {

            TxtApptDate.IsVisible = true;
            // With no date chosen, it just focuses the date field and returns, so picking a clinic
            // first does nothing further.
            if (string.IsNullOrEmpty(TxtApptDate.Text))
            {
                TxtApptDate.Focus();
                return;
            }
            if (SelectDentalClinic.SelectedIndex == -1)
            {
                await DisplayAlert(Messages.AlertMessage, "Kindly select the Dental Clinic", Messages.OK);
                return;
            }
            // For adults, index 0 is "R" and 1 is "H"; for under-12s the only entry, index 0, is
            // "P".
            string DENTALCLINIC = DentalClinicList[SelectDentalClinic.SelectedIndex].ClinicValue;
            string AGE = lblAge.Text;
            bool IS_SUSPENDED = false;
            // A suspension is checked only for the hygienist clinic; the other clinics never block
            // on it.
            if (DENTALCLINIC == "H")
            {
                if (DentalPatientInfo != null)
                {
                    if (DentalPatientInfo.PreviosDentalHygienistApptInfo.Suspended)
                    {
                        IS_SUSPENDED = DentalPatientInfo.PreviosDentalHygienistApptInfo.Suspended;

                    }
                }
            }
            // Gender is matched against several spellings, including Arabic and localized text;
            // the female branch uses Contains for the Arabic word, so extra characters around it
            // still match.
            if (lblGender.Text == "M" || lblGender.Text == "Male" ||
                lblGender.Text == "ذكر" || lblGender.Text == Messages.Text_Male)
            {
                if (DENTALCLINIC == "R")
                {
                    // Example: a male patient and clinic "R" give "34OLR3"; a male and "H" give
                    // "34OLH2", and a female gets "34OLR1" or "34OLH1".
                    ClinicID = "34OL" + DENTALCLINIC + "3";
                }
                else if (DENTALCLINIC == "H")
                {
                    ClinicID = "34OL" + DENTALCLINIC + "2";
                }
            }
            else if (lblGender.Text == "F" || lblGender.Text == "Female" ||
                lblGender.Text.Contains("أنثى") || lblGender.Text == Messages.Text_Female)
            {
                if (DENTALCLINIC == "R")
                {
                    ClinicID = "34OL" + DENTALCLINIC + "1";
                }
                else if (DENTALCLINIC == "H")
                {
                    ClinicID = "34OL" + DENTALCLINIC + "1";
                }
            }

            // Checked after the gender branches, so the "P" clinic always gets "34OLPD" whatever
            // the gender.
            if (DENTALCLINIC == "P")
            {
                ClinicID = "34OLPD";
            }
            // When suspended, the list is emptied and the header set to the "no appointments"
            // text, then the previous appointment's MessageMj is put in place of [ApptDate] in the
            // alert; no server call is made.
            if (IS_SUSPENDED)
            {
                DentalSlots = new List<SCHEDULING>();
                Device.BeginInvokeOnMainThread(() =>
                {
                    lbllistHeader.Text = Messages.dentalnoavailableappt;
                    if (DentalSlots.Count > 0)
                    {
                        lbllistHeader.Text = Messages.GenApptHeader;
                    }
                    listHeight = DentalSlots.Count * 55;
                    ListViewDental.HeightRequest = listHeight;
                    ListViewDental.ItemsSource = null;
                    ListViewDental.ItemsSource = DentalSlots;
                });
                await DisplayAlert(Messages.AlertMessage, Messages.DentalPrevHygienistAppt.
                                   Replace("[ApptDate]", DentalPatientInfo.PreviosDentalHygienistApptInfo.MessageMj), Messages.OK);
                return;
            }
            else
            {
                string APPDATE = "";
                if (!string.IsNullOrEmpty(TxtApptDate.Text))
                {
                    // Turns the dd/MM/yyyy text set by Calender_DateClicked into the yyyyMMdd form
                    // the API and the related-appointment checks compare against.
                    APPDATE = HelperClass.GetStringDateYYYYMMDD(TxtApptDate.Text);
                }
                // Not awaited, because LoadDentalApptSlot is async void; BtnNextFunction finishes
                // before the slots arrive.
                LoadDentalApptSlot(ClinicID, APPDATE, lblMRN.Text.Trim());
            }
        }

        /// <summary>
        /// Toggles the calendar: hiding it also clears the date and empties the slot list, so stale
        /// slots never stay shown for a date that was removed.
        /// </summary>
        private void TxtApptDate_Tapped(object sender, EventArgs e)
        {
            if (PickDentalApptDate.IsVisible)
            {
                PickDentalApptDate.IsVisible = false;
                TxtApptDate.Text = "";
                DentalSlots = new List<SCHEDULING>();
                Device.BeginInvokeOnMainThread(() =>
                {
                    lbllistHeader.Text = Messages.dentalnoavailableappt;
                    if (DentalSlots.Count > 0)
                    {
                        lbllistHeader.Text = Messages.GenApptHeader;
                    }
                    listHeight = DentalSlots.Count * 55;
                    ListViewDental.HeightRequest = listHeight;
                    ListViewDental.ItemsSource = null;
                    ListViewDental.ItemsSource = DentalSlots;
                });

            }
            else
            {
                PickDentalApptDate.IsVisible = true;
            }

        }

        private void SelectDentalClinic_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the change to -1 that happens when the picker is reset in BindDentalClinics.
            if (SelectDentalClinic.SelectedIndex != -1)
            {
                DoAsyncTask = BtnNextFunction();
            }
        }
        /// <summary>
        /// Returns the related patients' appointments whose date matches APPDATE; an empty list
        /// means no clash.
        /// </summary>
        public List<Appointment> CheckRelatedAppointment(string APPDATE)
        {
            var RelatedAppt = new List<Appointment>();
            if (DentalPatientInfo != null && DentalPatientInfo.RelatedAppt.Count > 0)
            {
                foreach (var appt in DentalPatientInfo.RelatedAppt)
                {
                    // Takes the 8 characters from index 6 of DATE_ID as the yyyyMMdd date, so
                    // every DATE_ID must be at least 14 characters long or Substring throws.
                    if (appt.Appointments.DATE_ID.Substring(6, 8) == APPDATE)
                    {
                        RelatedAppt.Add(appt);
                    }
                }
            }
            return RelatedAppt;
        }
        /// <summary>
        /// Same date match as CheckRelatedAppointment, but over the related special appointments.
        /// </summary>
        public List<Appointment> CheckRelatedSpecialAppointment(string APPDATE)
        {
            var RelatedAppt = new List<Appointment>();
            if (DentalPatientInfo != null && DentalPatientInfo.RelatedSpecialAppt.Count > 0)
            {
                foreach (var appt in DentalPatientInfo.RelatedSpecialAppt)
                {
                    if (appt.Appointments.DATE_ID.Substring(6, 8) == APPDATE)
                    {
                        RelatedAppt.Add(appt);
                    }
                }
            }
            return RelatedAppt;
        }
        /// <summary>
        /// Runs its checks in order (network, related appointments, related special appointments)
        /// and stops at the first failure, and only then calls the scheduling API.
        /// </summary>
        public async void LoadDentalApptSlot(string ClinicID, string APPDATE, string PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var ExistingAppList = new List<Appointment>();
            ExistingAppList = CheckRelatedAppointment(APPDATE);
            if (ExistingAppList.Count > 0)
            {
                // Only the first clashing appointment is described, with its patient number, name,
                // date and time.
                string exist = Messages.existfordependent + "\n\n" + Messages.relatedfound +
                               "\nPATIENT NO: " + ExistingAppList[0].PatientNo +
                              "\nPATIENT NAME: " + ExistingAppList[0].PatientName +
                              "\nDATE: " + ExistingAppList[0].Appointments.DATE_ID.Substring(6, 8) +
                              "\nTIME: " + ExistingAppList[0].Appointments.APPT_TIME;
                await DisplayAlert(Messages.warningalert, exist, Messages.OK);
                return;
            }

            var SpecialExistingAppList = new List<Appointment>();
            SpecialExistingAppList = CheckRelatedSpecialAppointment(APPDATE);
            if (SpecialExistingAppList.Count > 0)
            {
                string existspecapt = Messages.RelatedSepcialAppt + "\n";
                await DisplayAlert(Messages.warningalert, existspecapt, Messages.OK);
                return;
            }
            // Set to 1 in the catch, so the loader is closed and the exception text shown after
            // the try block.
            int LocationStatus = 0;
            String emsg = "";
            try
            {

                MyPopupPage loader = new MyPopupPage();
                LoderClass.showloader(loader);
                // Query values are joined into the URL as they are, with no escaping.
                Uri uri = new Uri(App.BaseUrl + $"/api/Rabet/Get_SCHEDULING_SLOTS_DENTAL_APPT?ClinicID=" + ClinicID + "&AppDateYYYYMMDD=" + APPDATE + "&PATNO=" + PATNO);
                HttpResponseMessage httpResponse = await Apiclient.GetAsync(uri);
                LoderClass.closeloader(new MyPopupPage());
                // A non-success status shows a generic error and leaves the previous slot list on
                // screen.
                if (httpResponse.IsSuccessStatusCode)
                {
                    DentalApptSlotsMobile = JsonConvert.DeserializeObject<DentalApptSlotsMobileCerner>(await httpResponse.Content.ReadAsStringAsync());
                    DentalSlots = DentalApptSlotsMobile.slot;
                    // List and header updates are posted to the main thread because this code may
                    // resume off it after the awaits.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lbllistHeader.Text = Messages.dentalnoavailableappt;
                        if (DentalSlots.Count > 0)
                        {
                            lbllistHeader.Text = Messages.GenApptHeader;
                        }

                        // Rows get 55 units each, or 36 once there are more than 8; for example 8
                        // slots give 440 and 9 slots give 324.
                        listHeight = DentalSlots.Count * 55;
                        if (DentalSlots.Count > 8)
                        {
                            listHeight = DentalSlots.Count * 36;
                        }
                        ListViewDental.HeightRequest = listHeight;
                        ListViewDental.ItemsSource = "";
                        ListViewDental.ItemsSource = DentalSlots;
                        // A non-follow-up result needs nothing more; a follow-up with no sessions
                        // left alerts that the last attending doctor, named in the message, has no
                        // slots.
                        if (!DentalApptSlotsMobile.OLPC_STATUS.IS_FOLLOWUP)
                        {

                        }
                        else if (DentalApptSlotsMobile.OLPC_STATUS.IS_FOLLOWUP &&
                         DentalApptSlotsMobile.OLPC_STATUS.AVAILABLESESSIONS.Count == 0)
                        {
                            string _Chk_Limit_MSG = Messages.NoSlotSameDoctor.Replace("[DOCTOR NAME]", DentalApptSlotsMobile.OLPC_STATUS.LAST_ATT_DOCTOR_NAME);
                            DisplayAlert(Messages.AlertMessage, _Chk_Limit_MSG, Messages.OK);
                            return;
                        }
                    });
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
            }
            catch (Exception ex)
            {
                emsg = ex.ToString();
                LocationStatus = 1;
            }
            if (LocationStatus == 1)
            {
                MyPopupPage loader = new MyPopupPage();
                LoderClass.closeloader(loader);
                await DisplayAlert(Messages.AlertMessage, emsg, Messages.OK);
                return;
            }
        }
        /// <summary>
        /// Stores the picked date as dd/MM/yyyy, hides the calendar and starts the lookup without
        /// awaiting it.
        /// </summary>
        private void Calender_DateClicked(object sender, XamForms.Controls.DateTimeEventArgs e)
        {
            TxtApptDate.Text = PickDentalApptDate.SelectedDate.Value.ToString("dd/MM/yyyy");
            PickDentalApptDate.IsVisible = false;
            DoAsyncTask = BtnNextFunction();
        }

        private async void ListViewDental_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var Slot = e.Item as SCHEDULING;
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Slots the server marks unavailable stay in the list but can't be booked.
            if (!Slot.Available)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                return;
            }
            bool answer = await DisplayAlert(Messages.AlertMessage, "Are you sure you want to book this slot", Messages.ConfirmButton, Messages.Lbl_Cancel);
            if (answer)
            {
                // The network is checked again after the confirm dialog, since the connection may
                // have dropped while it was open.
                if (NetworkCheckClass.NetworkStatus())
                {
                    await BookAppointMent(Slot);
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                }
            }

        }
        /// <summary>
        /// Posts the chosen slot for the patient number shown on the page, then turns the server's
        /// text reply into an alert; only an exact success reply closes the page.
        /// </summary>
        public async Task BookAppointMent(SCHEDULING slot)
        {
            APPOINTMENT appointment = new APPOINTMENT();
            appointment.MRN = lblMRN.Text;
            appointment.SCHED_ID = slot.SCHED_ID;
            appointment.APPT_DATE = slot.APPT_DATE;
            appointment.APPT_TIME = slot.START_TIME;
            appointment.APPT_MADE_BY = "MOBMGR";
            Uri uri = new Uri(App.BaseUrl + $"/api/Rabet/Submit_APPOINTMENT");
            MyPopupPage loader = new MyPopupPage();
            LoderClass.showloader(loader);
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc
                };
                // With the Utc setting, Json.NET writes DateTime values such as APPT_DATE
                // converted to UTC.
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(appointment, settings), UnicodeEncoding.UTF8, "application/json");
                HttpResponseMessage bookingResponse = null;
                bookingResponse = await Apiclient.PostAsync(uri, stringContent);
                LoderClass.closeloader(new MyPopupPage());
                if (bookingResponse.IsSuccessStatusCode)
                {
                    // The body is read as a JSON string, then upper-cased and trimmed below, so
                    // the comparisons ignore case and outer spaces.
                    string TransactionResult = JsonConvert.DeserializeObject<string>(await bookingResponse.Content.ReadAsStringAsync());

                    // Success waits one second, shows the success alert, then pops back to the
                    // previous page.
                    if (TransactionResult.ToUpper().Trim() == "APPOINTMENT BOOKED SUCCESSFULLY")
                    {
                        await Task.Delay(1000);
                        await DisplayAlert(Messages.successalert, Messages.ApptSuccessBooked, Messages.OK);
                        await Navigation.PopAsync();
                    }
                    else if (TransactionResult.ToUpper().Trim() == "YOU ALREADY HAVE A FUTURE APPOINTMENT WITH THIS CLINIC")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.HasFutureAppointment, Messages.OK);
                    }
                    else if (TransactionResult.ToUpper().Trim() == "THIS SLOT IS ALREADY BOOKED.TRY BOOKING ANOTHER AVAILABLE SLOT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.SlotAlreadyBooked, Messages.OK);
                    }
                    else if (TransactionResult.ToUpper().Trim() == "FAILED TO BOOK AN APPOINTMENT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.TransactionFailed, Messages.OK);
                    }
                    else
                    {
                        await DisplayAlert(Messages.warningalert, Messages.UnexpectedError, Messages.OK);
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }

        }
    }
}
