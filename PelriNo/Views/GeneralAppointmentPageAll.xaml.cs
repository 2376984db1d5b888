/*
 * Shows one patient's general-clinic appointment slots and books the one the user taps. The
 * constructor fills the header labels from the passed schedule and offers three days, starting
 * with the server's tomorrow date. It then shows the slots that came with the schedule. Choosing a
 * day fetches that day's slots, and selecting a slot asks for confirmation before the booking is
 * posted. ApptSlots_Bussinesses holds the bound slots, colored and sorted on every load.
 * lblAppDate holds the dd/MM/yyyy date that is both shown and used to reload after a booking
 * attempt.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Text;
using static Plugin.InputKit.Shared.Controls.RadioButton;
using System.Net;
using Newtonsoft.Json;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralAppointmentPageAll : ContentPage
    {
        /// <summary>
        /// The cookie container and HTTP client come from the IHttpClientService registered with
        /// DependencyService, so this page's requests go through that shared client.
        /// </summary>
        private CookieContainer Cookies;
        HttpClient Apiclient;

        public List<Slot> SlotList { get; private set; }
        /// <summary>
        /// The patient number from the constructor, sent as MRN when booking and as PATNO in every
        /// slot query.
        /// </summary>
        public string PATNUMBER { get; private set; }
        /// <summary>
        /// The slots currently bound to Viewbookingslots; each load replaces it with a new colored
        /// and sorted list.
        /// </summary>
        public List<SCHEDULING> ApptSlots_Bussinesses { get; private set; }
        public GeneralAppointmentPageAll(GeneralApptSlotsSechedule AppointmentInfo, string Name, string PATNO)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            ApptSlots_Bussinesses = new List<SCHEDULING>();
            lblName.Text = Name;
            PATNUMBER = PATNO;
            // When the language setting is anything but EN (compared after upper-casing), the date
            // prompt gets a fixed non-English caption.
            if (Messages.LanguageCheck.ToUpper()!="EN")
            {
                lblChoseDate.Text = "النفاذ الوطني الموحد";
            }
            // Header labels use only the first clinic entry, and null names become empty. With the
            // language exactly "AR", the Arabic names replace them where present; otherwise the
            // English text stays.
            if (AppointmentInfo.ClinicInfoList.Count > 0)
            {
                lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME == null ? "" : AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME.Trim();
                lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME == null ? "" : AppointmentInfo.ClinicInfoList[0].CLINIC_NAME.Trim();
                if (Messages.LanguageCheck == "AR")
                {
                    lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB == null ? lblHC.Text : AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB.Trim();
                    lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB == null ? lblClinicName.Text : AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB.Trim();
                }
            }
            
            if (AppointmentInfo.slot.Count > 0)
            {
                lblAppDate.Text = AppointmentInfo.slot[0].APPT_DATE.Value.ToShortDateString();
            }

            // The shown date and the first day choice are the server's tomorrow date as
            // dd/MM/yyyy. The other two choices are derived from its weekday so that neither of
            // them ever falls on a Friday or Saturday.
            lblAppDate.Text = HelperClass.GetStringDateddMMYYYY(AppointmentInfo.ServerDateTime.TomorrowDate);
            RadioDayOne.Text = lblAppDate.Text;
            DateTime dt = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy");
            // Enum names are not localized, so the comparisons below work whatever the device
            // culture.
            string day = dt.DayOfWeek.ToString().ToUpper();
            // Tomorrow is a Wednesday, so the choices are Thursday (+1) and the following Sunday
            // (+4).
            if (day == "WEDNESDAY")
            {
                RadioDayTwo.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(1).ToString("dd/MM/yyyy");
                RadioDayThree.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(4).ToString("dd/MM/yyyy");
            }
            else if (day == "THURSDAY")
            {
                RadioDayTwo.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(3).ToString("dd/MM/yyyy");
                RadioDayThree.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(4).ToString("dd/MM/yyyy");
            }
            else if(day == "FRIDAY")
            {
                RadioDayTwo.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(2).ToString("dd/MM/yyyy");
                RadioDayThree.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(3).ToString("dd/MM/yyyy");
            }
            else
            {
                RadioDayTwo.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(1).ToString("dd/MM/yyyy");
                RadioDayThree.Text = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").AddDays(2).ToString("dd/MM/yyyy");
            }

            // The first slots shown come from the passed schedule rather than a server call. With
            // no network only an alert appears and the list stays empty.
            if (NetworkCheckClass.NetworkStatus())
            {
                if (AppointmentInfo != null)
                {
                    GetAppointmentSlots(AppointmentInfo.slot, PATNO);
                }
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }

        }
        /// <summary>
        /// Colors each slot Green when available and Gray otherwise, writing onto the passed
        /// objects themselves. It then sorts by Available; false sorts before true, so Gray booked
        /// slots appear above Green open ones, and OrderBy keeps the incoming order within each
        /// group.
        /// </summary>
        public void GetAppointmentSlots(List<SCHEDULING> _ApptSlots_Bussinesses, string PATNO)
        {
            foreach (SCHEDULING obj in _ApptSlots_Bussinesses)
            {
                if (obj.Available)
                {
                    obj.Color = "Green";
                }
                else
                {
                    obj.Color = "Gray";
                }
            }
            ApptSlots_Bussinesses = _ApptSlots_Bussinesses.OrderBy(x => x.Available).ToList();
            // Assigning an empty string first makes the next assignment a property change, so the
            // view rebinds to the new list.
            Viewbookingslots.ItemsSource = "";
            Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
        }
        /// <summary>
        /// Handles a tap on a slot by taking the last item of the current selection and refusing it
        /// if not Available. It then asks for confirmation showing the date and time. The network
        /// is checked again before booking because the user may have waited on the dialog.
        /// </summary>
        async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                SCHEDULING Slot = new SCHEDULING();
                foreach (var item in e.CurrentSelection)
                    Slot = item as SCHEDULING;

                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                    return;
                }

                string AppointmentTiming = Messages.AppointmentTiming;
                // START_TIME is four-digit hour-minute text, so Insert(2, ":") turns 0930 into
                // 09:30. The result is joined after lblAppDate's date to fill the [datetime]
                // placeholder.
                AppointmentTiming = AppointmentTiming.Replace("[datetime]", lblAppDate.Text + " " + Slot.START_TIME.Insert(2,":"));

                StringBuilder sb = new StringBuilder();
                sb.Append(Messages.BookGeneralAppointment);
                sb.AppendLine("");
                sb.AppendLine(AppointmentTiming);
                bool answer = await DisplayAlert(Messages.AlertMessage, sb.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel);
                if (answer)
                {
                    if (NetworkCheckClass.NetworkStatus())
                    {
                        await BookAppointMent(Slot);
                    }
                    else
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                        return;
                    }
                }

            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// Builds an APPOINTMENT from the chosen slot and patient number, then posts it as JSON
        /// with the loader shown until the response arrives. The server replies with a JSON string,
        /// compared upper-cased and trimmed against four known messages. Three of them reload the
        /// day in lblAppDate so the list shows the new booking state; any other text gives a
        /// generic error.
        /// </summary>
        public async Task BookAppointMent(SCHEDULING slot)
        {
            APPOINTMENT appointment = new APPOINTMENT();
            appointment.MRN = PATNUMBER;
            appointment.SCHED_ID = slot.SCHED_ID;
            appointment.APPT_DATE = slot.APPT_DATE;
            appointment.APPT_TIME = slot.START_TIME;
            appointment.APPT_MADE_BY = "MOBMGR";
            appointment.CLINIC_CODE = slot.CLINIC_CODE;
            appointment.DAILY_DOCTOR_SES = slot.DAILY_DOCTOR_SES;
            appointment.DOCTOR_CODE = slot.DOCTOR_CODE;
            var RequestUri = new Uri(App.BaseUrl + "/api/Cerner/Submit_APPOINTMENT_RABET");
            LoderClass.showloader(new MyPopupPage());
            try
            {
                // DateTimeZoneHandling.Utc converts dates such as APPT_DATE to UTC when they are
                // written into the JSON.
                var json = JsonConvert.SerializeObject(appointment, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;
                response = await Apiclient.PostAsync(RequestUri, content);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var SubmitResult = await response.Content.ReadAsStringAsync();
                    // If the body deserializes to null, ToUpper throws and the catch block shows
                    // the generic error.
                    var status = JsonConvert.DeserializeObject<string>(SubmitResult);
                    if (status.ToUpper().Trim() == "YOU ALREADY HAVE A FUTURE APPOINTMENT WITH THIS CLINIC")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.HasFutureAppointment, Messages.OK);
                        return;
                    }
                    else if (status.ToUpper().Trim() == "APPOINTMENT BOOKED SUCCESSFULLY")
                    {
                        await DisplayAlert(Messages.successalert, Messages.SuccessBookedMsg, Messages.OK);
                        // lblAppDate holds dd/MM/yyyy, but the day query needs yyyyMMdd, so the
                        // text is parsed and reformatted.
                        string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(ApptDate);
                        return;
                    }
                    else if (status.ToUpper().Trim() == "FAILED TO BOOK AN APPOINTMENT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.TransactionFailed, Messages.OK);
                        string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(ApptDate);
                        return;
                    }
                    else if (status.ToUpper().Trim() == "THIS SLOT IS ALREADY BOOKED.TRY BOOKING ANOTHER AVAILABLE SLOT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.SlotAlreadyBooked, Messages.OK);
                        string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(lblAppDate.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                        await LoadAppointmentList(ApptDate);
                        return;
                    }
                    else
                    {
                        await DisplayAlert(Messages.warningalert, Messages.UnexpectedError, Messages.OK);
                        return;
                    }

                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Fetches the patient's full general-appointment schedule and rebinds its slots with the
        /// same coloring and ordering as GetAppointmentSlots. An empty result leaves the current
        /// list as it was. Exceptions from GetAsync are not caught here and reach the caller.
        /// </summary>
        public async Task RefreshAppointmentList()
        {
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            var GoUri = new Uri(App.BaseUrl + "/api/Cerner/Get_SCHEDULING_SLOTS_GENERAL_APPT?PATNO=" + PATNUMBER);
            var response = await Apiclient.GetAsync(GoUri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                var schedule = JsonConvert.DeserializeObject<GeneralApptSlotsSechedule>(result);
                ApptSlots_Bussinesses = schedule.slot;
                if (ApptSlots_Bussinesses.Count() > 0)
                {
                    foreach (SCHEDULING obj in ApptSlots_Bussinesses)
                    {
                        if (obj.Available)
                        {
                            obj.Color = "Green";
                        }
                        else
                        {
                            obj.Color = "Gray";
                        }
                    }
                    // Sorting and binding run on the UI thread because the continuation after the
                    // awaited request is not guaranteed to be there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ApptSlots_Bussinesses = ApptSlots_Bussinesses.OrderBy(x => x.Available).ToList();
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Loads one day's slots, given as yyyyMMdd, through the BYDAY query. An empty result
        /// clears the list, and a non-empty one is colored, sorted and bound on the UI thread. A
        /// failed request or non-success status keeps the current list and shows a generic error.
        /// </summary>
        public async Task LoadAppointmentList(string ApptDate)
        {
            if (NetworkCheckClass.NetworkStatus() == false)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            var GoUri = new Uri(App.BaseUrl + "/api/Cerner/Get_SCHEDULING_SLOTS_GENERAL_APPT_BYDAY?PATNO="+ PATNUMBER + "&APPDATEYYYYMMDD="+ ApptDate);
            HttpResponseMessage response;
            // Only the request itself is guarded; on an exception the loader is closed and the
            // method returns before any response is read.
            try
            {
                response = await Apiclient.GetAsync(GoUri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                ApptSlots_Bussinesses = JsonConvert.DeserializeObject<List<SCHEDULING>>(result);
                if (ApptSlots_Bussinesses.Count() > 0)
                {
                    foreach (SCHEDULING obj in ApptSlots_Bussinesses)
                    {
                        if (obj.Available)
                        {
                            obj.Color = "Green";
                        }
                        else
                        {
                            obj.Color = "Gray";
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ApptSlots_Bussinesses = ApptSlots_Bussinesses.OrderBy(x => x.Available).ToList();
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
                    });
                }
                else
                {
                    Viewbookingslots.ItemsSource = "";
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        /// <summary>
        /// Acts only when the click leaves the button checked. The button's dd/MM/yyyy text becomes
        /// the shown date that later bookings reload from, and it is sent to LoadAppointmentList as
        /// yyyyMMdd.
        /// </summary>
        private async void RadioDayOne_Clicked(object sender, EventArgs e)
        {
            if (RadioDayOne.IsChecked == true)
            {
                string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(RadioDayOne.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayOne.Text;
                await LoadAppointmentList(ApptDate);
            }
        }
        /// <summary>
        /// Same handling as RadioDayOne_Clicked, for the second day choice.
        /// </summary>
        private async void RadioDayTwo_Clicked(object sender, EventArgs e)
        {
            if (RadioDayTwo.IsChecked == true)
            {
                string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(RadioDayTwo.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayTwo.Text;
                await LoadAppointmentList(ApptDate);
            }
        }
        /// <summary>
        /// Same handling as RadioDayOne_Clicked, for the third day choice.
        /// </summary>
        private async void RadioDayThree_Clicked(object sender, EventArgs e)
        {
            if (RadioDayThree.IsChecked == true)
            {
                string ApptDate = PelriNo.CommonClass.HelperClass.convertoDate(RadioDayThree.Text, "dd/MM/yyyy").ToString("yyyyMMdd");
                lblAppDate.Text = RadioDayThree.Text;
                await LoadAppointmentList(ApptDate);
            }
        }
    }
}
