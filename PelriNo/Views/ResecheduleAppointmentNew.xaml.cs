/*
 * Lets a user move an existing appointment to another slot on the same clinic and date. The
 * constructor fills the labels from the appointment it is given. If the network is up, it then
 * starts GetAppointmentSlots, which loads that day's slots into the collection view. Choosing a
 * free slot and confirming calls ResecheduleFutureAppointment, which posts the old and new
 * appointment together. On success it closes this modal page and opens the future-appointments
 * page. HOSPITAL and RABET_CODE are static, so every instance shares the values passed to the most
 * recent constructor.
 */
using System;
using System.Net;
using System.Net.Http;
using PelriNo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Text;
using System.Globalization;
using Xamarin.Essentials;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResecheduleAppointmentNew : ContentPage
    {
        /// <summary>
        /// Holds the most recently started fire-and-forget task from the constructor or a handler;
        /// nothing awaits it, so each task shows its own errors through alerts.
        /// </summary>
        Task NetworkTask;
        /// <summary>
        /// Static, so constructing another page overwrites the value seen by every instance,
        /// including the one used when navigating back.
        /// </summary>
        public static string HOSPITAL { get; set; }
        public static string RABET_CODE { get; set; }
        public List<Slot> SlotList { get; private set; }
        public APS_APPT_DETL_OM PresentAppiontment { get; private set; }
        //Http Client instances
        CookieContainer Cookies = DependencyService.Get<IHttpClientService>().Cookies;
        HttpClient Apiclient = DependencyService.Get<IHttpClientService>().Client;
        public ResecheduleAppointmentNew(APS_APPT_DETL_OM AppointmentInfo,string PatName,string HospitalCode,string Rabet_Code)
        {
            InitializeComponent();
            this.FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
            PresentAppiontment = AppointmentInfo;
            lblName.Text = PatName;
            HOSPITAL = HospitalCode;
            RABET_CODE = Rabet_Code;
            // A missing English name shows as empty text rather than throwing on Trim.
            lblHC.Text = AppointmentInfo.HEALTH_CNTR_NAME ==null?"": AppointmentInfo.HEALTH_CNTR_NAME.Trim();
            lblClinicName.Text = AppointmentInfo.CLINIC_NAME == null ? "" : AppointmentInfo.CLINIC_NAME.Trim();


            // Arabic names replace the English ones only when present; otherwise the English or
            // empty text set above stays.
            if (Messages.LanguageCheck == "AR")
            {
                lblHC.Text = AppointmentInfo.HEALTH_CNTR_ARAB == null ? lblHC.Text : AppointmentInfo.HEALTH_CNTR_ARAB.Trim();
                lblClinicName.Text = AppointmentInfo.CLINIC_NAME_ARAB == null ? lblClinicName.Text : AppointmentInfo.CLINIC_NAME_ARAB.Trim();
            }
            if(AppointmentInfo != null)
            {
                // DATE_ID is split as six characters of clinic ID followed by an eight-character
                // yyyyMMdd date, matching the call below. APPT_TIME gets a colon after its second
                // character, so "0930" becomes "09:30". The first ten characters of this label are
                // later reused as the date in the confirmation text.
                lblAppDate.Text = CommonClass.HelperClass.GetStringDateddMMYYYY(AppointmentInfo.DATE_ID.Substring(6,8)) + " " + AppointmentInfo.APPT_TIME.Insert(2, ":");
            }
            
            if (NetworkCheckClass.NetworkStatus())
            {
                if (AppointmentInfo != null)
                {
                    // A constructor cannot await, so the load runs in the background and the task
                    // is kept in NetworkTask.
                    NetworkTask = GetAppointmentSlots(AppointmentInfo.DATE_ID.Substring(0, 6), AppointmentInfo.DATE_ID.Substring(6, 8));
                }
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Shows the loader, GETs the available slots for the clinic and yyyyMMdd date, then closes
        /// the loader. The list is rebound only when at least one slot comes back, so an empty
        /// result leaves the previous items and header on screen.
        /// </summary>
        public async Task GetAppointmentSlots(string ClinicID, string AppDateYYYYMMDD)
        {
            try
            {
                Viewbookingslots.Header = Messages.GenApptHeader;
                CommonClass.LoderClass.showloader(new MyPopupPage());
                Uri slotsUri = new Uri(App.BaseUrl + @"/api/Common/Get_Available_ApptSlots?ClinicID=" + ClinicID + "&AppDateYYYYMMDD=" + AppDateYYYYMMDD);
                HttpResponseMessage apiResponse = await Apiclient.GetAsync(slotsUri);
                CommonClass.LoderClass.closeloader(new MyPopupPage());
                if (apiResponse.IsSuccessStatusCode)
                {
                    SlotList = JsonConvert.DeserializeObject<List<Slot>>(await apiResponse.Content.ReadAsStringAsync());
                    // A body of "null" deserializes to a null list; Count() then throws, and the
                    // catch block shows the generic error.
                    if (SlotList.Count() > 0)
                    {
                        // The binding is marshalled to the main thread because the await above may
                        // resume elsewhere.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Ordering by a bool puts unavailable slots (false) before available
                            // ones (true).
                            SlotList = SlotList.OrderBy(x => x.Available).ToList();
                            if (SlotList.Count == 0)
                            {
                                Viewbookingslots.Header = Messages.BlankApptSlots;
                            }
                            // Clearing the source first makes the view drop its old items before
                            // the new list is bound.
                            Viewbookingslots.ItemsSource = "";
                            Viewbookingslots.ItemsSource = SlotList;
                        });
                    }

                }
                else
                {
                    CommonClass.LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch
            {
                CommonClass.LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Needs the network. It closes this modal and opens the future-appointments list for the
        /// same patient, name, hospital and code.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            if (NetworkCheckClass.NetworkStatus())
            {
                await Navigation.PopModalAsync();
                await Navigation.PushAsync(new FutureApptPageCer(PresentAppiontment.PATNO, lblName.Text, HOSPITAL, RABET_CODE));
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// The last item in CurrentSelection is taken as the chosen slot. Slots marked unavailable
        /// stop at an alert before any confirmation is asked.
        /// </summary>
        private async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                Slot Slot = new Slot();
                foreach (var item in e.CurrentSelection)
                {
                    Slot = item as Slot;
                }
                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK);
                    return;
                }

                var dateStr = Messages.AppointmentTiming;
                // Fills the "[datetime]" placeholder with the date part of the label and the
                // slot's display start time.
                dateStr = dateStr.Replace("[datetime]", lblAppDate.Text.Substring(0, 10) + " " + Slot.Appointment_Start_Time_Display);
                StringBuilder str = new StringBuilder();
                str.Append(Messages.BookGeneralAppointment);
                str.AppendLine("");
                str.AppendLine(dateStr);
                var confirm = await DisplayAlert(Messages.AlertMessage, str.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel);
                if (confirm)
                {
                    // The network is checked again because the user may have waited at the
                    // confirmation dialog.
                    if (NetworkCheckClass.NetworkStatus())
                    {
                        NetworkTask = ResecheduleFutureAppointment(PresentAppiontment, Slot);
                    }
                    else
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                    }
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// Sends the current appointment and a newly built one in a single reschedule request. The
        /// posted result string picks between closing the page, refreshing the slots, or showing an
        /// error.
        /// </summary>
        public async Task ResecheduleFutureAppointment(APS_APPT_DETL_OM PresentAppiontment, Slot NewAppointment)
        {
            // Sets the thread culture so the custom date formats below use the en-GB calendar
            // whatever the device culture is. The change stays on the thread after this method
            // returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            APPOINTMENT_RESCHEDULE Appointment_Reschedule = new APPOINTMENT_RESCHEDULE();
            Appointment_Reschedule.CurrentApptDate = PresentAppiontment;

            DateTime dt = DateTime.Now;
            // Built from six characters of the session starting at index 14, then "10", "MOBMGR"
            // and the current MMddHHmm, giving 22 characters. A session shorter than 20 characters
            // throws here, before the try block, so no alert is shown.
            string APPT_TIME_ID = NewAppointment.Daily_Doctor_Ses.Substring(14, 6) + "10" + "MOBMGR" + dt.ToString("MMddHHmm");
            string date = dt.ToString("yyyyMMdd");

            APS_APPT_DETL_OM NewApptData = new APS_APPT_DETL_OM()
            {
                PATNO = PresentAppiontment.PATNO,
                DOCTOR_ID = NewAppointment.Doctor_ID,
                DATE_ID = NewAppointment.Date_ID,
                APPT_MADE_BY = "MOBMGR",
                APPT_MADE_ON = date,
                APPT_TYPE = "N",
                DOC_INITIATED = "NN",
                DAILY_DOCTOR_SES = NewAppointment.Daily_Doctor_Ses,
                NO_OF_SLOTS = "01",
                SERIAL_NO = "",
                TELEPH_NO = "",
                APPT_TIME_ID = APPT_TIME_ID,
                TRANSFER_FLAG = "",
                APPT_TIME = NewAppointment.Appointment_Start_Time,
            };
            Appointment_Reschedule.NewApptData = NewApptData;


            Uri rescheduleUri = new Uri(App.BaseUrl + @"/api/Common/ResecheduleFutureAppointment");
            // The loader opens before the try, so both the catch and the error branches close it.
            CommonClass.LoderClass.showloader(new MyPopupPage());
            try
            {
                var json = JsonConvert.SerializeObject(Appointment_Reschedule);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage apiResponse = null;

                apiResponse = await Apiclient.PostAsync(rescheduleUri, content);

                CommonClass.LoderClass.closeloader(new MyPopupPage());
                if (apiResponse.IsSuccessStatusCode)
                {
                    // The body is read as a JSON string. Only "Success", "slotnotavailable" and
                    // "Error" trigger a reaction; any other value leaves the page silent with the
                    // loader already closed.
                    var result = JsonConvert.DeserializeObject<string>(await apiResponse.Content.ReadAsStringAsync());
                    if (result == "Success")
                    {
                        // The slots are reloaded so the grid reflects the new booking while the
                        // success alert is showing.
                        NetworkTask = GetAppointmentSlots(PresentAppiontment.DATE_ID.Substring(0, 6), PresentAppiontment.DATE_ID.Substring(6, 8));
                        await DisplayAlert(Messages.successalert, Messages.ApptResecheduledSuccess, Messages.OK);

                        // Same navigation as the toolbar item: pop this modal, then push the
                        // refreshed future-appointments list.
                        await Navigation.PopModalAsync();
                        await Navigation.PushAsync(new FutureApptPageCer(PresentAppiontment.PATNO, lblName.Text, HOSPITAL, RABET_CODE));
                    }
                    else if (result == "slotnotavailable")
                    {
                        // Reloads the slots so the slot taken by someone else now appears as
                        // unavailable, and the user stays on the page to pick another.
                        NetworkTask = GetAppointmentSlots(PresentAppiontment.DATE_ID.Substring(0, 6), PresentAppiontment.DATE_ID.Substring(6, 8));
                        await DisplayAlert(Messages.erroralert, Messages.SlotAlreadyBooked, Messages.OK);
                    }
                    else if (result == "Error")
                    {
                        CommonClass.LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
                    }
                }
                else
                {
                    CommonClass.LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch
            {
                CommonClass.LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
            }
        }
    }
}
