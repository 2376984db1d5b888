/*
 * Shows one clinic's general-appointment slots for a patient and books the slot the patient picks.
 * The constructor fills the header labels and hands the slots it was given to GetAppointmentSlots,
 * which colours them, sorts them and binds them to the Viewbookingslots list. Picking a slot leads
 * to a confirmation alert, then BookAppointMent posts the booking and RefreshAppointmentList
 * downloads the current slots again. These methods share the ApptSlots_Bussinesses list, the
 * patient number in PATNUMBER and one HttpClient taken from the platform IHttpClientService.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenCernerAppointmentPage : ContentPage
    {
        public List<Slot> SlotList { get; private set; }
        /// <summary>
        /// Patient number given to the constructor; it is sent as MRN when booking and as the PATNO
        /// query value when reloading slots.
        /// </summary>
        public string PATNUMBER { get; private set; }
        /// <summary>
        /// Slot list currently bound to the view; GetAppointmentSlots and RefreshAppointmentList
        /// both replace it.
        /// </summary>
        public List<SCHEDULING> ApptSlots_Bussinesses { get; private set; }
        CookieContainer Cookies;
        private System.Net.Http.HttpClient Apiclient;
        public GenCernerAppointmentPage(GeneralApptSlotsSechedule AppointmentInfo, string Name, string PATNO)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>()
                                .Cookies;
            // Uses the shared client from the dependency service rather than a new HttpClient, so
            // every request on this page goes through that one instance.
            Apiclient = DependencyService.Get<IHttpClientService>()
                 .Client;
            ApptSlots_Bussinesses = new List<SCHEDULING>();
            lblName.Text = Name;
            PATNUMBER = PATNO;
            // Only the first clinic entry feeds the header labels, and the check on Count keeps an
            // empty list from throwing on index 0.
            if (AppointmentInfo.ClinicInfoList.Count > 0)
            {
                lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME == null ? "" : AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME.Trim();
                lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME == null ? "" : AppointmentInfo.ClinicInfoList[0].CLINIC_NAME.Trim();
                // In Arabic mode, each label switches to its Arabic name only when that name is
                // present; a null Arabic value leaves the English text already set.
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
            // Sets the date label from the server-supplied tomorrow date, replacing the slot date
            // written just above; this label text is also put into the confirmation message later.
            lblAppDate.Text = HelperClass.GetStringDateddMMYYYY(AppointmentInfo.ServerDateTime.TomorrowDate);
            // Slots are only shown when the device reports a network connection; otherwise an
            // alert appears and the list stays empty.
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
        /// Green marks an available slot and gray a taken one; the colour goes into each
        /// SCHEDULING's Color property.
        /// </summary>
        public void GetAppointmentSlots(List<SCHEDULING> _ApptSlots_Bussinesses, string PATNO)
        {
            foreach (var r in _ApptSlots_Bussinesses)
            {
                if (r.Available)
                {
                    r.Color = "Green";
                }
                else
                {
                    r.Color = "Gray";
                }
            }
            // OrderBy on a bool puts false before true, so taken slots come first, and because
            // LINQ OrderBy is stable each group keeps the order it arrived in.
            ApptSlots_Bussinesses = _ApptSlots_Bussinesses.OrderBy(x => x.Available).ToList();
            Viewbookingslots.ItemsSource = "";
            // Assigning the freshly built sorted list is what makes the view show the new order
            // and colours.
            Viewbookingslots.ItemsSource = ApptSlots_Bussinesses;
        }
        private async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                SCHEDULING Slot = new SCHEDULING();
                // The loop leaves Slot holding the last item in CurrentSelection, which is the
                // chosen slot when the list allows a single selection.
                foreach (var S in e.CurrentSelection)
                {
                    Slot = S as SCHEDULING;
                }
                // Taken slots stay selectable in the list, so this check stops a booking attempt
                // on a gray slot before any request is sent.
                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                    return;
                }
                string Timing = Messages.AppointmentTiming;
                // Fills the [datetime] placeholder of the localized timing text with the date
                // label and the start time; a START_TIME of "0930" becomes "09:30" by inserting a
                // colon after the first two characters.
                Timing = Timing.Replace("[datetime]", lblAppDate.Text + " " + Slot.START_TIME.Insert(2, ":"));
                StringBuilder sb = new StringBuilder();
                sb.Append(Messages.BookGeneralAppointment);
                sb.AppendLine("");
                sb.AppendLine(Timing);
                bool confirm = await DisplayAlert(Messages.AlertMessage, sb.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel);
                if (confirm)
                {
                    // Connectivity is checked again because the user may have lost the network
                    // while the confirmation alert was open.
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
        /// Copies the patient number and the slot's schedule, date, time, clinic, session and
        /// doctor fields into an APPOINTMENT and posts it as JSON.
        /// </summary>
        public async Task BookAppointMent(SCHEDULING slot)
        {
            APPOINTMENT CommitAppt = new APPOINTMENT();
            CommitAppt.MRN = PATNUMBER;
            CommitAppt.SCHED_ID = slot.SCHED_ID;
            CommitAppt.APPT_DATE = slot.APPT_DATE;
            CommitAppt.APPT_TIME = slot.START_TIME;
            CommitAppt.APPT_MADE_BY = "MOBMGR";
            CommitAppt.CLINIC_CODE = slot.CLINIC_CODE;
            CommitAppt.DAILY_DOCTOR_SES = slot.DAILY_DOCTOR_SES;
            CommitAppt.DOCTOR_CODE = slot.DOCTOR_CODE;
            System.Uri _Uri = new System.Uri(App.BaseUrl + "/api/Rabet/Submit_APPOINTMENT_RABET");
            LoderClass.showloader(new MyPopupPage());
            try
            {
                // With Local handling, DateTime values such as APPT_DATE are written as local time
                // before serialization.
                var settings = new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                };
                System.Net.Http.StringContent content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(CommitAppt, settings), Encoding.UTF8, "application/json");
                System.Net.Http.HttpResponseMessage _httpResponseMessage = null;
                _httpResponseMessage = await Apiclient.PostAsync(_Uri, content);
                // The loader is closed as soon as the POST returns, before the status code or body
                // is read.
                LoderClass.closeloader(new MyPopupPage());
                if (_httpResponseMessage.IsSuccessStatusCode)
                {
                    var response = await _httpResponseMessage.Content.ReadAsStringAsync();
                    // The server replies with a JSON string literal, so the body is deserialized
                    // to a plain string and not read raw.
                    string result = JsonConvert.DeserializeObject<string>(response);
                    // Each reply is upper-cased and trimmed before comparison, so differences in
                    // case or surrounding spaces still match one of the four known messages.
                    if (result.ToUpper().Trim() == "YOU ALREADY HAVE A FUTURE APPOINTMENT WITH THIS CLINIC")
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.HasFutureAppointment, Messages.OK);
                        return;
                    }
                    else if (result.ToUpper().Trim() == "APPOINTMENT BOOKED SUCCESSFULLY")
                    {
                        await DisplayAlert(Messages.successalert, Messages.SuccessBookedMsg, Messages.OK);
                        // Waits three seconds after the success alert and then reloads, so the
                        // booked slot appears gray.
                        await Task.Delay(3000);
                        await RefreshAppointmentList();
                        return;
                    }
                    else if (result.ToUpper().Trim() == "FAILED TO BOOK AN APPOINTMENT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.TransactionFailed, Messages.OK);
                        await RefreshAppointmentList();
                        return;
                    }
                    else if (result.ToUpper().Trim() == "THIS SLOT IS ALREADY BOOKED.TRY BOOKING ANOTHER AVAILABLE SLOT")
                    {
                        await DisplayAlert(Messages.warningalert, Messages.SlotAlreadyBooked, Messages.OK);
                        await RefreshAppointmentList();
                        return;
                    }
                    else
                    {
                        await DisplayAlert(Messages.warningalert, Messages.UnexpectedError, Messages.OK);
                        return;
                    }
                }
                // Reached only when the status code is not successful; the branches for a
                // successful status all return earlier.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        public async Task RefreshAppointmentList()
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                LoderClass.showloader(new MyPopupPage());
                // Requests the general-appointment slots for the same patient number again, so the
                // reload uses the same clinic selection as the original list.
                System.Uri _Uri = new System.Uri(App.BaseUrl + "/api/Rabet/Get_SCHEDULING_SLOTS_GENERAL_APPT?PATNO=" + PATNUMBER);
                System.Net.Http.HttpResponseMessage _httpResponseMessage = null;
                _httpResponseMessage = await Apiclient.GetAsync(_Uri);
                LoderClass.closeloader(new MyPopupPage());
                if (_httpResponseMessage.IsSuccessStatusCode)
                {
                    var Result = await _httpResponseMessage.Content.ReadAsStringAsync();
                    var Response = JsonConvert.DeserializeObject<GeneralApptSlotsSechedule>(Result);
                    ApptSlots_Bussinesses = Response.slot;
                    // When the server returns no slots, the field becomes that empty list, but
                    // ItemsSource is not reassigned, so the view keeps showing the previous slots.
                    if (ApptSlots_Bussinesses.Count() > 0)
                    {
                        foreach (var r in ApptSlots_Bussinesses)
                        {
                            if (r.Available)
                            {
                                r.Color = "Green";
                            }
                            else
                            {
                                r.Color = "Gray";
                            }
                        }
                        // The view's ItemsSource is changed inside BeginInvokeOnMainThread because
                        // UI properties must be set on the main thread and this code runs after an
                        // await.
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
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
        }
    }
}
