/*
 * Shows one appointment's health center, clinic, date and time in a popup, and lets the user
 * cancel it through a JSON POST to the server. The constructor takes the shared cookie container
 * and HTTP client from the dependency service, stores the appointment and patient name, and fills
 * the labels. The cancel handler then sends that stored appointment as the request body. PATNAME
 * is static, so every instance of the page shares it.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.Views;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Contracts;
using Newtonsoft.Json;


namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApptHcPage : PopupPage
    {
        CookieContainer Cookies = null;
        System.Net.Http.HttpClient Apiclient = null;
        public APS_APPT_DETL_OM AppointmentReceived { get; private set; }
        public static string PATNAME { get; set; }


        public ApptHcPage(APS_APPT_DETL_OM AppointmentInfo, string Name)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // If no appointment is passed, this stays null and the labels and header keep their
            // XAML values.
            AppointmentReceived = null;

            if (AppointmentInfo != null)
            {
                PATNAME = Name;
                AppointmentReceived = AppointmentInfo;
                StackHeaderHealthCenter.IsVisible = false;

                // Resets all four labels before they are filled from the appointment.
                ClearControl();

                lblhealthcenter.Text = AppointmentInfo.HEALTH_CNTR_NAME.Trim();
                lblclinicname.Text = AppointmentInfo.CLINIC_NAME.Trim();
                // Takes the eight characters starting at index 6 and parses them as yyyyMMdd, so
                // DATE_ID needs at least 14 characters or Substring throws.
                lblprintappointmentdate.Text = HelperClass.convertoDate(AppointmentInfo.DATE_ID.Substring(6, 8), "yyyyMMdd").ToShortDateString();
                // Turns a four-digit time such as "0930" into "09:30".
                lblprintappointmenttime.Text = AppointmentInfo.APPT_TIME.Insert(2, ":");
            }
        }

        public void ClearControl()
        {
            lblhealthcenter.Text = "";
            lblclinicname.Text = "";
            lblprintappointmentdate.Text = "";
            lblprintappointmenttime.Text = "";
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the back button cannot close the
            // popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the user taps outside it.
            return false;
        }

        private void HC_register_ok_Clicked(object sender, EventArgs e)
        {

        }

        private void HC_regCancel_Clicked(object sender, EventArgs e)
        {

        }

        private void PickerHC_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private async void FutureApptCancel_Clicked(object sender, EventArgs e)
        {
            Uri uri = new Uri(App.BaseUrl + "/api/Common/CancellFutureAppointment");
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(AppointmentReceived), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;
                response = await Apiclient.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    var jsonStr = await response.Content.ReadAsStringAsync();
                    // The body is a JSON string literal. It is turned into a plain string and
                    // compared exactly with the expected messages.
                    string status = JsonConvert.DeserializeObject<string>(jsonStr);

                    if (status == "Success")
                    { 
                        // On success, opens the future-appointment page for this patient number
                        // and the stored name.
                        await Navigation.PushAsync(new FutureApptPageCer(AppointmentReceived.PATNO, PATNAME, "", ""));
                    }
                    else if (status == "You can cancel the appointment 4 hours in advance.")
                    {
                        LoderClass.closeloader(new MyPopupPage());
                        await DisplayAlert(Messages.successalert, "Appointment Cancelled successfully", Messages.OK);


                    }

                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    
                }
            }
            catch (Exception ex)
            {
                // Network or parsing exceptions only close the loader and show no message.
                LoderClass.closeloader(new MyPopupPage());

            }
        }

        private void FutureApptResechedule_Clicked(object sender, EventArgs e)
        {

        }
    }

}
