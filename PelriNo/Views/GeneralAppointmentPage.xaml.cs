/*
 * Shows a patient's name, clinic and appointment date, loads the open general appointment slots
 * for that patient number into a list view, and books the slot the user picks. The constructor
 * fills the labels from the passed slot data and, when the network is up, starts
 * GetAppointmentSlots without awaiting it. Picking a slot leads to a confirmation dialog; on
 * confirm, BookGeneralAppointment posts the booking and, when the server reports success, calls
 * GetAppointmentSlots again to refresh the list. The last fetched slot response and the patient
 * number are kept on the page so that booking can use them.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralAppointmentPage : ContentPage
    {
        /// <summary>
        /// Cookie store and HTTP client both come from the platform's IHttpClientService, so
        /// requests from this page share its session state.
        /// </summary>
        private CookieContainer Cookies;
        private HttpClient Apiclient;
        /// <summary>
        /// Holds the latest un-awaited load or booking task; each new call overwrites it.
        /// </summary>
        private Task NetworkTask;
        public string PATNUMBER { get; private set; }
        public List<Slot> SlotList { get; private set; }
        public Get_Available_ApptSlots_Bussiness _ApptSlots_Bussinesses { get; private set; }
        public GeneralAppointmentPage(Get_Available_ApptSlots_Bussiness AppointmentInfo, string Name, string MRN)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            lblName.Text = Name;
            PATNUMBER = MRN;
            if (AppointmentInfo.ClinicInfoList.Count > 0)
            {
                // Only the first clinic entry is shown, and a null name becomes an empty label.
                lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME != null ? AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_NAME.Trim() : "";
                lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME != null ? AppointmentInfo.ClinicInfoList[0].CLINIC_NAME.Trim() : "";
                // For the "AR" language setting, the Arabic names replace the English ones just
                // set.
                if (Messages.LanguageCheck == "AR")
                {
                    lblHC.Text = AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB != null ? AppointmentInfo.ClinicInfoList[0].HEALTH_CNTR_ARAB.Trim() : "";
                    lblClinicName.Text = AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB != null ? AppointmentInfo.ClinicInfoList[0].CLINIC_NAME_ARAB.Trim() : "";
                }
            }
            if (AppointmentInfo.slot.Count > 0)
            {
                lblAppDate.Text = AppointmentInfo.slot[0].Appointment_Date;
            }
            // The label ends up showing the server's tomorrow date formatted by HelperClass,
            // replacing any slot date set above; the confirmation text later reads this label.
            lblAppDate.Text = HelperClass.GetStringDateddMMYYYY(AppointmentInfo.ServerDateTime.TomorrowDate);
            // The constructor cannot await, so the offline alert is shown without waiting for it.
            if (NetworkCheckClass.NetworkStatus())
            {
                NetworkTask = GetAppointmentSlots(MRN);
            }
            else
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
        }
        /// <summary>
        /// Shows the loader, GETs the slots for PATNO, stores the parsed response for later
        /// booking, and binds the sorted slots on the UI thread.
        /// </summary>
        public async Task GetAppointmentSlots(string PATNO)
        {
            Viewbookingslots.Header = Messages.GenApptHeader;
            LoderClass.showloader(new MyPopupPage());
            Uri RequestUri = new Uri(App.BaseUrl + ("/api/Common/Get_Available_ApptSlots_Mobile_New?PATNO=" + PATNO));
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(RequestUri);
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
                _ApptSlots_Bussinesses = JsonConvert.DeserializeObject<Get_Available_ApptSlots_Bussiness>(await response.Content.ReadAsStringAsync());
                if (_ApptSlots_Bussinesses != null)
                {
                    Device.BeginInvokeOnMainThread(new Action(() =>
                    {
                        // OrderBy on a bool puts false first, so unavailable slots are listed
                        // before available ones; the order within each group stays as the server
                        // sent it.
                        SlotList = _ApptSlots_Bussinesses.slot.OrderBy(x => x.Available).ToList();
                        // An empty result swaps the list header for the no-slots message.
                        if (SlotList.Count == 0)
                            Viewbookingslots.Header = Messages.BlankApptSlots;
                        // Clearing the source first makes the view drop its old items before the
                        // new list is bound.
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = SlotList;
                    }));
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }

        }
        /// <summary>
        /// Handles a tap on a slot: rejects booked slots, asks for confirmation, then starts the
        /// booking.
        /// </summary>
        private async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                Slot Slot = new Slot();

                // The last item in the selection wins; with an empty selection the freshly built
                // Slot is checked instead.
                foreach (object item in e.CurrentSelection)
                {
                    Slot = item as Slot;
                }
                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                    return;
                }
                string AppointmentTime = Messages.AppointmentTiming;
                // The "[datetime]" placeholder in the template becomes the label's date, a space,
                // and the slot's display start time.
                AppointmentTime = AppointmentTime.Replace("[datetime]", lblAppDate.Text + " " + Slot.Appointment_Start_Time_Display);
                StringBuilder sb = new StringBuilder();
                sb.Append(Messages.BookGeneralAppointment);
                sb.AppendLine("");
                sb.AppendLine(AppointmentTime);
                // Returns true only when the confirm button is pressed.
                bool answer = await DisplayAlert(Messages.AlertMessage, sb.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel);
                if (answer)
                {
                    // The network is checked again because the user may have spent time on the
                    // dialog.
                    if (NetworkCheckClass.NetworkStatus())
                    {
                        NetworkTask = BookGeneralAppointment(Slot, _ApptSlots_Bussinesses);
                    }
                    else
                        await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                }

            }
            else
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
        }
        /// <summary>
        /// Builds a booking record from the slot and PATNUMBER, posts it as JSON, and reports the
        /// outcome; the parameter hides the page property of the same name.
        /// </summary>
        public async Task BookGeneralAppointment(Slot slot, Get_Available_ApptSlots_Bussiness _ApptSlots_Bussinesses)
        {
            // Fixing the thread culture to en-GB makes the custom date formats below use the
            // Gregorian calendar whatever the device culture is.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            GeneralBookingResponse BookingResponse = new GeneralBookingResponse();
            var serverdatetime = App.TODAYSERVERDATE;
            // Six characters from index 14 of Daily_Doctor_Ses, the 8-character literal, and the
            // 8-digit month-day-hour-minute stamp give a 22-character id; a session string shorter
            // than 20 characters makes Substring throw here, before the try block.
            string appttimeid = slot.Daily_Doctor_Ses.Substring(14, 6) + "10MOBMGR" + serverdatetime.ToString("MMddHHmm");
            // The date the booking was made, as eight digits year-month-day.
            var apptmadeonDate = serverdatetime.ToString("yyyyMMdd");
            APS_APPT_DETL_OM data = new APS_APPT_DETL_OM();
            data.PATNO = PATNUMBER;
            data.DOCTOR_ID = slot.Doctor_ID;
            data.DATE_ID = slot.Date_ID;
            data.APPT_MADE_BY = "MOBMGR";
            data.APPT_MADE_ON = apptmadeonDate;
            data.APPT_TYPE = "N";
            data.DOC_INITIATED = "NN";
            data.DAILY_DOCTOR_SES = slot.Daily_Doctor_Ses;
            // Each booking covers exactly one slot.
            data.NO_OF_SLOTS = "01";
            data.SERIAL_NO = "";
            data.TELEPH_NO = "";
            data.APPT_TIME_ID = appttimeid;
            data.TRANSFER_FLAG = "";
            data.APPT_TIME = slot.Appointment_Start_Time;
            Uri uri = new Uri(App.BaseUrl + "/api/Common/GeneralBookappointment");
            LoderClass.showloader(new MyPopupPage());
            try
            {
                // Serialization, the POST and response parsing all sit inside the try, so any
                // exception there ends in the generic error below.
                var json = JsonConvert.SerializeObject(data);
                var body = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage responsebookappt = null;
                responsebookappt = await Apiclient.PostAsync(uri, body);
                LoderClass.closeloader(new MyPopupPage());
                if (responsebookappt.IsSuccessStatusCode)
                {
                    BookingResponse = JsonConvert.DeserializeObject<GeneralBookingResponse>(await responsebookappt.Content.ReadAsStringAsync());
                    if (BookingResponse != null)
                    {
                        // Success is recognised only by this exact status text; the slot list is
                        // then reloaded without waiting while the success alert shows.
                        if (BookingResponse.Status == "Appointment booked successfully")
                        {
                            NetworkTask = GetAppointmentSlots(data.PATNO);
                            await DisplayAlert(Messages.successalert, Messages.ApptSuccessBooked, Messages.OK);
                        }
                        else
                        {
                            // A refusal flagged as a future appointment gets its own message; any
                            // other status text from the server is shown as the error.
                            if (BookingResponse.IsFutureAppointment)
                            {
                                await DisplayAlert(Messages.AlertMessage, Messages.HasFutureAppointment, Messages.OK);
                            }
                            else
                            {
                                await DisplayAlert(Messages.erroralert, BookingResponse.Status, Messages.OK);
                            }
                        }
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception)
            {
                // The loader is closed here too, because an exception can skip the close after the
                // POST.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
            }
        }
    }
}
