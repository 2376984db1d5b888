/*
 * Shows the free and taken slots for one existing appointment's clinic and date, and lets the user
 * move that appointment to a chosen slot. The constructor fills the header labels from the
 * appointment and starts GetAppointmentSlots without awaiting it. Picking a slot in the list leads
 * through a confirmation prompt to ResecheduleFutureAppointment, which posts the old appointment
 * and the new slot as JSON and, on success, replaces the app's main page. Both requests use the
 * HttpClient from IHttpClientService, and the static HOSPITAL and RABET_CODE hold the codes last
 * passed to any instance.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResecheduleAppointment : ContentPage
    {
        /// <summary>
        /// Keeps the most recent GetAppointmentSlots task, which the constructor and
        /// ResecheduleFutureAppointment start but never await.
        /// </summary>
        Task NetworkTask;
        System.Net.CookieContainer Cookies = null;
        System.Net.Http.HttpClient Apiclient = null;
        /// <summary>
        /// Static, so every instance shares these codes and each new page overwrites them;
        /// RABET_CODE is sent as the Hospital query value, while HOSPITAL is only handed on to
        /// FutureApptPageCer.
        /// </summary>
        public static string HOSPITAL { get; set; }
        public static string RABET_CODE { get; set; }
        /// <summary>
        /// Set by GetAppointmentSlots, then replaced on the main thread by the sorted copy that the
        /// list shows.
        /// </summary>
        public List<SCHEDULING> SlotList { get; private set; }
        public APS_APPT_DETL_OM PresentAppiontment { get; private set; }
        public ResecheduleAppointment(APS_APPT_DETL_OM AppointmentInfo, string PatName,string HospitalCode,string Rabet_Code)
        {
            InitializeComponent();
            // Cookies and client come from the platform service, so this page sends its requests
            // through the client that service exposes.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            this.FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;

            PresentAppiontment = AppointmentInfo;
            lblName.Text = PatName;
            RABET_CODE = Rabet_Code;
            HOSPITAL = HospitalCode;
            // Missing names become empty strings; in Arabic mode the Arabic names below replace
            // them only when present, otherwise the English text stays.
            lblHC.Text = AppointmentInfo.HEALTH_CNTR_NAME == null ? "" : AppointmentInfo.HEALTH_CNTR_NAME.Trim();
            lblClinicName.Text = AppointmentInfo.CLINIC_NAME == null ? "" : AppointmentInfo.CLINIC_NAME.Trim();
            if (Messages.LanguageCheck == "AR")
            {
                lblHC.Text =
                   AppointmentInfo.HEALTH_CNTR_ARAB == null ? lblHC.Text :
                   AppointmentInfo.HEALTH_CNTR_ARAB.Trim();

                lblClinicName.Text =
                    AppointmentInfo.CLINIC_NAME_ARAB == null ? lblClinicName.Text :
                    AppointmentInfo.CLINIC_NAME_ARAB.Trim();
            }

            if (AppointmentInfo != null)
            {
                // DATE_ID is read as six characters of clinic code followed by eight of date
                // (yyyyMMdd); APPT_TIME gets a colon after two digits, so "0930" shows as "09:30".
                lblAppDate.Text = HelperClass.GetStringDateddMMYYYY(AppointmentInfo.DATE_ID.Substring(6, 8))
                + " " + AppointmentInfo.APPT_TIME.Insert(2, ":");
            }
            // Without a network only an alert is shown and no slots load; the alert is not awaited
            // because a constructor cannot await.
            if (NetworkCheckClass.NetworkStatus())
            {
                if (AppointmentInfo != null)
                {
                    NetworkTask = GetAppointmentSlots(AppointmentInfo.DATE_ID.Substring(0, 6), AppointmentInfo.DATE_ID.Substring(6, 8));
                }
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK); return;
            }

        }
        /// <summary>
        /// Fetches the slots for a clinic and yyyyMMdd date, colours them by availability and binds
        /// them to the list sorted with taken slots first.
        /// </summary>
        public async Task GetAppointmentSlots(string ClinicID,string AppDateYYYYMMDD)
        {
            Viewbookingslots.Header = Messages.GenApptHeader;
            LoderClass.showloader(new MyPopupPage());
            // The Hospital parameter is filled from RABET_CODE, not HOSPITAL.
            Uri slotsUri = new Uri(App.BaseUrl + "/api/Rabet/Get_SCHEDULING_SLOTS_REBET?Hospital=" + RABET_CODE + "&APPT_DATE="
                + AppDateYYYYMMDD + "&CLINIC_CODE=" + ClinicID);
            HttpResponseMessage result;
            // Only a failure of GetAsync itself is caught here; the loader is closed on both paths
            // before any alert so it doesn't stay over the dialog.
            try
            {
                result = await Apiclient.GetAsync(slotsUri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (result.IsSuccessStatusCode)
            {
                SlotList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SCHEDULING>>(await result.Content.ReadAsStringAsync());
                // With zero slots nothing is rebound, so the list keeps what it showed before and
                // the header stays GenApptHeader.
                if (SlotList.Count() > 0)
                {
                    foreach (var Slot in SlotList)
                    {
                        // Colour strings mark free slots green and taken slots gray.
                        if (Slot.Available)
                        { Slot.Color = "Green"; }
                        else
                        { Slot.Color = "Gray"; }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // OrderBy on a bool puts false first, so taken slots come before free
                        // ones; the sort is stable, so server order is kept inside each group.
                        SlotList = SlotList.OrderBy(x => x.Available).ToList();

                        if (SlotList.Count == 0)
                        {
                            Viewbookingslots.Header = Messages.BlankApptSlots;
                        }
                        // Clearing the source before assigning the new list makes the view rebuild
                        // its items.
                        Viewbookingslots.ItemsSource = "";
                        Viewbookingslots.ItemsSource = SlotList;
                    });
                  
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
        }
        /// <summary>
        /// Closes this modal page, then opens the future appointments page for the same patient and
        /// codes.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                await Navigation.PopModalAsync();
                await Navigation.PushAsync(new FutureApptPageCer(PresentAppiontment.PATNO
                       , lblName.Text
                       , HOSPITAL, RABET_CODE), true);
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK); return;
            }
        }
        private async void Viewbookingslots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                SCHEDULING Slot = new SCHEDULING();
                // The last selected item wins; with an empty selection Slot stays a freshly
                // constructed SCHEDULING and is judged by its default Available value.
                foreach (var item in e.CurrentSelection)
                {
                    Slot = item as SCHEDULING;
                }
                if (!Slot.Available)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.SlotAlreadyBooked, Messages.OK); return;
                   
                }
                string AppointmentTime = Messages.AppointmentTiming;
                // The "[datetime]" placeholder gets the current appointment's date label plus the
                // slot start, so START_TIME "1415" becomes "14:15" on that same date.
                AppointmentTime = AppointmentTime.Replace("[datetime]", lblAppDate.Text + " " + Slot.START_TIME.Insert(2, ":"));
                var SB = new StringBuilder();
                SB.Append(Messages.BookGeneralAppointment);
                SB.AppendLine("");
                SB.AppendLine(AppointmentTime);
                var answer = await DisplayAlert(Messages.AlertMessage, SB.ToString(), Messages.ConfirmButton, Messages.Lbl_Cancel);
                if (answer) 
                {
                    // The network is checked again because the user may have waited at the
                    // confirmation prompt.
                    if (NetworkCheckClass.NetworkStatus())
                    {
                        await ResecheduleFutureAppointment(PresentAppiontment, Slot);
                    }
                    else
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK); return;
                    }
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// Posts the current appointment and the chosen slot together and acts on the status string
        /// returned; a status other than the three handled here gives no alert at all.
        /// </summary>
        public async Task ResecheduleFutureAppointment(APS_APPT_DETL_OM PresentAppiontment, SCHEDULING NewAppointment)
        {
            // Sets the culture for the rest of this thread, so culture-sensitive formatting during
            // serialisation follows en-GB conventions.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            APPOINTMENT_RESCHEDULE_CERNER APPOINTMENT_RESCHEDULE_CERNER = new APPOINTMENT_RESCHEDULE_CERNER()
            {
                CurrentApptDate = PresentAppiontment,
                NewApptData = NewAppointment

            };
            Uri rescheduleUri = new Uri(App.BaseUrl + "/api/Rabet/ResecheduleFutureAppointmentCerner");
            LoderClass.showloader(new MyPopupPage());

            try
            {
                var requestContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(APPOINTMENT_RESCHEDULE_CERNER), Encoding.UTF8, "application/json");
                System.Net.Http.HttpResponseMessage result = null;
                result = await Apiclient.PostAsync(rescheduleUri, requestContent);
                LoderClass.closeloader(new MyPopupPage());
                if (result.IsSuccessStatusCode)
                {
                    // The body is a JSON string literal, so it is deserialised to a plain string
                    // before comparing.
                    string status = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(await result.Content.ReadAsStringAsync());
                    if (status == "Success")
                    {
                       
                         // The slot refresh runs unawaited, the three-second delay comes before
                         // the success alert, and setting MainPage to a new MasterPage then
                         // discards this navigation stack.
                         NetworkTask = GetAppointmentSlots(PresentAppiontment.DATE_ID.Substring(0, 6), PresentAppiontment.DATE_ID.Substring(6, 8));

                     
                        await Task.Delay(3000);
                        await DisplayAlert(Messages.successalert, Messages.ApptResecheduledSuccess, Messages.OK);
                        Application.Current.MainPage = new MasterPage();
                        return;
                    }
                    else if(status == "slotnotavailable")
                    {
                        // Reloading here lets the slot that was just taken show as gray before the
                        // alert appears.
                        NetworkTask = GetAppointmentSlots(PresentAppiontment.DATE_ID.Substring(0, 6), PresentAppiontment.DATE_ID.Substring(6, 8));
                        await DisplayAlert(Messages.erroralert, Messages.SlotAlreadyBooked, Messages.OK);
                        return;
 
                    }
                    else if (status == "Error")
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK);
                       return;
                    }


                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK); return;
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.erroralert, Messages.UnexpectedError, Messages.OK); return;
            }
        }
    }
}
