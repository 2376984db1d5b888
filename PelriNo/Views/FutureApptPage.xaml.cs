/*
 * Shows a patient's upcoming appointments and lets the user cancel or reschedule one of them. The
 * constructor stores the patient number, hospital and code in static properties, and OnAppearing
 * uses them to fetch the list through GetPatientFutureAppointments, which fills
 * FutureAppointmentList and binds it to the list view. A tap or selection leads to
 * OnFutureAppointmentClicked. That method asks the server whether the appointment may be changed,
 * offers cancel or reschedule, and then either posts a cancellation or opens a modal reschedule
 * page. The search box filters the same FutureAppointmentList by doctor id.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public partial class FutureApptPageCer : ContentPage
    {
        /// <summary>
        /// Taken from the shared IHttpClientService, so this page uses the same client and cookie
        /// container as the rest of the app rather than creating its own.
        /// </summary>
        CookieContainer Cookies;
        HttpClient Apiclient;

        /// <summary>
        /// Backing list for the view. GetPatientFutureAppointments replaces it with a new
        /// collection on each load rather than changing it in place, so the list view is rebound
        /// each time.
        /// </summary>
        ObservableCollection<APS_APPT_DETL_OM> _FutureAppointmentList;
        public ObservableCollection<APS_APPT_DETL_OM> FutureAppointmentList
        {
            get
            {
                return _FutureAppointmentList;
            }
            set
            {
                _FutureAppointmentList = value;
            }
        }
        /// <summary>
        /// These are static, so every instance of the page shares them. Each constructor call
        /// overwrites the values, and OnAppearing and the reschedule pages read whichever patient
        /// was set last.
        /// </summary>
        public static string PATNUM { get; set; }
        public static string HOSPITAL { get; set; }
        public static string RABET_CODE { get; set; }
        /// <summary>
        /// Holds the server's answer about the last tapped appointment. OnFutureAppointmentClicked
        /// overwrites it on each successful check.
        /// </summary>
        public FutureAppointmentEditableStatus FutureApptEditStatus { get; set; }

        public FutureApptPageCer(string PATNO, string Name, string Hospital, string Rabet_Code)
        {
           
            
            // InitializeComponent must run first, because lblName and the other named controls
            // only exist after it.
            InitializeComponent();

          
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATNUM = PATNO;
            HOSPITAL = Hospital;
            RABET_CODE = Rabet_Code;
            lblName.Text = Name;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // With no network the list is left as it was and only an alert is shown.
            if (NetworkCheckClass.NetworkStatus())
            {
                // Any modal still open, such as a reschedule page pushed from here, is popped
                // before the list is reloaded. This way the page never shows over a stale modal.
                if (Navigation.ModalStack.Count > 0)
                {
                    await Navigation.PopModalAsync();
                }
                await GetPatientFutureAppointments(PATNUM);
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public async Task GetPatientFutureAppointments(string PATNO)
        {
            // The loader is closed on both the failure path and the success path before any alert
            // is shown, so an alert never sits under the spinner.
            LoderClass.showloader(new MyPopupPage());
            // The patient number is appended to the query string as it is, without URL encoding.
            var RequestURI = new Uri(App.BaseUrl + "/api/Jallaza/Get_APPOINTMENT?PATNO=" + PATNO);
            HttpResponseMessage Response;
            try
            {
                Response = await Apiclient.GetAsync(RequestURI);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.connectionErrorTitle, Messages.connectionErrorDescr, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (Response.IsSuccessStatusCode)
            {
                string content = await Response.Content.ReadAsStringAsync();
                // Deserialising and binding run on the main thread because they touch lblNoRecord
                // and the list view.
                Device.BeginInvokeOnMainThread(() =>
                {
                    List<APS_APPT_DETL_OM> FutureAppointment = JsonConvert.DeserializeObject<List<APS_APPT_DETL_OM>>(content)
                      .Where(x => x.DATE_ID.Length == 14).ToList();
                    FutureAppointmentList = new ObservableCollection<APS_APPT_DETL_OM>(FutureAppointment);

                    foreach (var x in FutureAppointmentList)
                    {
                        if (Messages.LanguageCheck == "AR")
                        {
                            // In Arabic mode the Arabic centre and clinic names replace the
                            // English ones when present. A null Arabic name keeps the English
                            // text.
                            x.HEALTH_CNTR_NAME = x.HEALTH_CNTR_ARAB == null ? x.HEALTH_CNTR_NAME : x.HEALTH_CNTR_ARAB.Trim();
                            x.CLINIC_NAME = x.CLINIC_NAME_ARAB == null ? x.CLINIC_NAME : x.CLINIC_NAME_ARAB.Trim();
                        }
                        // Builds the display text from the last eight characters of DATE_ID and
                        // the time. For example, an APPT_TIME of "0930" becomes "09:30" after the
                        // insert at index 2, and that is joined to the formatted date with a
                        // space.
                        x.VISITDATETIME = HelperClass.GetStringDateddMMYYYY(x.DATE_ID.Substring(6, 8)) + " " + x.APPT_TIME.Insert(2, ":");
                        // The chevron points right for English and left otherwise, to match the
                        // reading direction.
                        x.ARROW_DIR = (Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left);
                    }
                    // Only hides the "no record" label. Nothing here shows it again when a reload
                    // returns an empty list.
                    if (FutureAppointmentList.Count > 0)
                    {
                        lblNoRecord.IsVisible = false;
                    }
                    // Setting null first makes the list view drop its old source and redraw from
                    // the new collection.
                    ListviewFutureAppt.ItemsSource = null;
                    ListviewFutureAppt.ItemsSource = FutureAppointmentList;

                });

            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }


        }
        private async void ListviewFutureAppt_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection is handled only when the list does not have exactly one item; ItemTapped
            // handles the one-item case. For any list size, a tap therefore runs the flow through
            // only one of the two handlers.
            if (FutureAppointmentList.Count != 1)
            {
                var AppointmentInfo = e.SelectedItem as APS_APPT_DETL_OM;
                // SelectedItem can be null, for example when the selection is cleared, so that
                // case is ignored.
                if (AppointmentInfo == null)
                {
                    return;
                }
                await OnFutureAppointmentClicked(AppointmentInfo);
            }
        }


        public async Task OnFutureAppointmentClicked(APS_APPT_DETL_OM AppointmentInfo)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            // Only appointments whose creator, trimmed and upper-cased, is one of these four
            // values can be changed. Any other creator gets the offline message and the flow stops
            // before any server call.
            if (AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() != "JALLAZA" && AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() != "MOBMGR"
                && AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() != "WEBPT1" && AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() != "IVRMGR")
            {
                await DisplayAlert(Messages.AlertMessage, Messages.OflineCancelResechduleMsg, Messages.OK);

                return;
            }

            var RequestURI = new Uri(App.BaseUrl + "/api/Common/CheckResecheduleFutureAppointment");
            // The whole appointment object is posted as JSON. The server replies with a
            // FutureAppointmentEditableStatus that decides which actions are allowed.
            var stringContent = new StringContent(JsonConvert.SerializeObject(AppointmentInfo), Encoding.UTF8, "application/json");
            HttpResponseMessage Response = null;
            try
            {
                Response = await Apiclient.PostAsync(RequestURI, stringContent);
            }
            catch (Exception)
            {
                await DisplayAlert(Messages.connectionErrorTitle, Messages.connectionErrorDescr, Messages.OK);
                return;
            }
            if (Response.IsSuccessStatusCode)
            {
                var result = await Response.Content.ReadAsStringAsync();
                FutureApptEditStatus = null;
                FutureApptEditStatus = JsonConvert.DeserializeObject<FutureAppointmentEditableStatus>(result);
                // The server check happens before the user picks an action, so both branches below
                // rely on the same status. Choosing the cancel button or dismissing the sheet
                // returns a value matching neither branch, and nothing happens.
                var action = await DisplayActionSheet(Messages.MakeSelection, Messages.Lbl_Cancel, null, Messages.CancellAppointment, Messages.RescheduleAppointment);
                if (action == Messages.CancellAppointment)
                {
                    // The cancel path is blocked by IsNotForCancellation, then by Editable. When
                    // not editable, the server's English message is mapped to a localised one. If
                    // the message matches neither text, the cancellation request is still sent.
                    if (FutureApptEditStatus.IsNotForCancellation)
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.clinicnotcancelled, Messages.OK);
                        return;
                    }
                    if (!FutureApptEditStatus.Editable)
                    {
                        if (FutureApptEditStatus.MessageEditable == "The appointment cannot be modified on the same day.")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.MessageEditable, Messages.OK);
                            return;
                        }
                        else if (FutureApptEditStatus.MessageEditable == "You can cancel the appointment 4 hours in advance.")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.MessageEditable4hours, Messages.OK);
                            return;
                        }
                    }

                    try
                    {
                        var cancelUri = new Uri(App.BaseUrl + "/api/Rabet/CancellFutureAppointmentCerner");
                        var cancelContent = new StringContent(JsonConvert.SerializeObject(AppointmentInfo), Encoding.UTF8, "application/json");
                        HttpResponseMessage cancelResponse = null;
                        // Sent only after the user chose to cancel; the server reply is a JSON
                        // string status.
                        cancelResponse = await Apiclient.PostAsync(cancelUri, cancelContent);
                        if (cancelResponse.IsSuccessStatusCode)
                        {
                            var status = JsonConvert.DeserializeObject<string>(await cancelResponse.Content.ReadAsStringAsync());
                            if (status == "Success")
                            {
                                // Waits two seconds before confirming success, then reloads the
                                // list and replaces MainPage with a new MasterPage. Replacing
                                // MainPage discards this page's navigation stack.
                                await Task.Delay(2000);
                                await DisplayAlert(Messages.successalert, Messages.apptcancelmsg1, Messages.OK);
                                await GetPatientFutureAppointments(AppointmentInfo.PATNO);
                                Application.Current.MainPage = new MasterPage();

                            }
                            else if (status == "The appointment cannot be modified on the same day.")
                            {
                                await DisplayAlert(Messages.AlertMessage, Messages.MessageEditable, Messages.OK);
                            }
                            else if (status == "You can cancel the appointment 4 hours in advance.")
                            {
                                await DisplayAlert(Messages.AlertMessage, Messages.MessageEditable4hours, Messages.OK);
                            }
                            
                        }
                        else
                        {
                            LoderClass.closeloader(new MyPopupPage());
                            await DisplayAlert(Messages.connectionErrorTitle, Messages.UnexpectedError, Messages.OK);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.connectionErrorTitle, Messages.connectionErrorDescr, Messages.OK);
                    }


                }

                else if (action == Messages.RescheduleAppointment)
                {
                    // The reschedule path checks, in order, IsNotForResechedule, Editable and
                    // IsApptTiming. The first check that fails shows its message and stops the
                    // flow.
                    if (FutureApptEditStatus.IsNotForResechedule)
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.Clinicnotresched, Messages.OK);
                        return;
                    }
                    if (!FutureApptEditStatus.Editable)
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.MessageEditable, Messages.OK);
                        return;
                    }
                    if (!FutureApptEditStatus.IsApptTiming)
                    {
                        string[] AppTiming;
                        string ResecheduleTiming;
                        // MessageApptTiming is split on '*', and parts 1 and 2 fill [Start] and
                        // [End]. For example, "x*8:00 AM*2:00 PM" gives "8:00 AM" and "2:00 PM".
                        // The message needs at least three parts, or the indexing throws.
                        AppTiming = FutureApptEditStatus.MessageApptTiming.Split('*');
                        ResecheduleTiming = (Messages.ResecheduleAppTimingRestriction).Replace("[Start]", AppTiming[1]);
                        ResecheduleTiming = ResecheduleTiming.Replace("[End]", AppTiming[2]);
                        if (Messages.LanguageCheck == "AR")
                        {
                            // In Arabic mode the AM and PM markers in the filled-in text are
                            // replaced with their localised forms.
                            ResecheduleTiming = ResecheduleTiming.Replace("AM", Messages.AMIN);
                            ResecheduleTiming = ResecheduleTiming.Replace("PM", Messages.PMIN);
                        }

                        await DisplayAlert(Messages.AlertMessage, ResecheduleTiming, Messages.OK);
                        return;
                    }

                    // A reschedule page is pushed only when no modal is open, so repeated taps
                    // cannot stack several pages.
                    if (Navigation.ModalStack.Count == 0)
                    {

                        if (AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() == "JALLAZA")
                        {
                            // For appointments made under JALLAZA, a DATE_ID starting with this
                            // prefix is refused with a fixed English message before the older
                            // reschedule page is opened.
                            if(AppointmentInfo.DATE_ID.StartsWith("34OL"))
                            {
                                await DisplayAlert(Messages.AlertMessage, "Dental Appointments can not be rescheduled.", Messages.OK);
                                return;
                            }
                            await Navigation.PushModalAsync(new NavigationPage(new ResecheduleAppointment(AppointmentInfo, lblName.Text, HOSPITAL, RABET_CODE)));
                        }
                        else if (AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() == "MOBMGR" || AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() == "WEBPT1" || AppointmentInfo.APPT_MADE_BY.Trim().ToUpper() == "IVRMGR")
                        {
                            // Appointments from the other three allowed creators open
                            // ResecheduleAppointmentNew instead, with the same arguments.
                            await Navigation.PushModalAsync(new NavigationPage(new ResecheduleAppointmentNew(AppointmentInfo, lblName.Text, HOSPITAL, RABET_CODE)));
                        }
                        else
                        {
                            if (Messages.LanguageCheck == "EN")
                            {
                                await DisplayAlert(Messages.AlertMessage, "You can only Reschedule/Cancel appointments booked online", Messages.OK);
                            }
                            else
                            {
                                await DisplayAlert(Messages.AlertMessage, "يمكنك فقط إعادة جدولة / إلغاء المواعيد المحجوزة عبر الإنترنت.", Messages.OK);
                            }

                            return;
                        }
                    }
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.connectionErrorTitle, Messages.connectionErrorDescr, Messages.OK);
            }
        }

        void SearchFutureAppt_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Matching ignores case by lower-casing both the keyword and DOCTOR_ID. The filtered
            // result is a lazy query over FutureAppointmentList, not a new collection.
            if (!string.IsNullOrEmpty(FutureAppt.Text))
            {
                string Keyword = FutureAppt.Text.ToLower();
                ListviewFutureAppt.ItemsSource = FutureAppointmentList.Where(x => x.DOCTOR_ID.ToLower().Contains(Keyword)); ;
            }
            else
            {
                // Clearing the search restores the full collection. Setting null first forces the
                // list view to rebind.
                ListviewFutureAppt.ItemsSource = null;
                ListviewFutureAppt.ItemsSource = FutureAppointmentList;
            }
        }


        private async void ListviewFutureAppt_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Tap is handled only for a one-item list, the case the selection handler skips.
            // Tapping an item that is already selected may not raise ItemSelected again.
            if (FutureAppointmentList.Count == 1)
            {
                var AppointmentInfo = e.Item as APS_APPT_DETL_OM;
                await OnFutureAppointmentClicked(AppointmentInfo);
            }
        }
    }
}
