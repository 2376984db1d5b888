/*
 * Shows an OTP entry popup that displays the last four digits of the user's mobile number and
 * sends the entered code to the AuthenticateOTP endpoint. The constructor stores the
 * authentication response in a static property, and ValidateOTP later reads SEQID from it. Submit
 * checks that a code was entered and that the network is available before calling ValidateOTP. On
 * success, ValidateOTP broadcasts the stored response through MessagingCenter; on failure, it pops
 * a popup and shows an error. Back presses and background taps do not close the popup.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpOtpPage : PopupPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public PopUpOtpPage(AUTHENTICATION_RESPONSE data)
        {
            InitializeComponent();
            
            // The cookie container and the client both come from the registered
            // IHttpClientService, so requests made here use that service's client.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            this.LblErrorMsg.Text = "";
            if (data != null)
            {
                // This value is static, so it outlives the page, and any later construction with
                // non-null data replaces it.
                _RESPONSE = data;
                if (data.PATNO != null)
                {
                    // MOBILENO must have at least four characters. For 0501234567 this yields
                    // 4567, which goes after the label text, or before it when the language is AR.
                    string lastFourDigits = data.MOBILENO.Substring(data.MOBILENO.Length - 4);
                    if (Messages.LanguageCheck == "AR")
                    {
                        this.LblStar.Text = lastFourDigits + this.LblStar.Text;
                    }
                    else
                    {
                        this.LblStar.Text = this.LblStar.Text + lastFourDigits;
                    }
                }
            }
        }
        public static AUTHENTICATION_RESPONSE _RESPONSE { get; private set; }

        protected override bool OnBackButtonPressed()
        {
            //Event for  Back Button in App 
            return true;
        }

        // Event for Clicking in back  
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        /// <summary>
        ///      When clicked the  Submit Button 
        /// </summary>
        /// <param name="sender">object of Button</param>
        /// <param name="e">running event</param>
        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            this.LblErrorMsg.Text = "";
            // Input of only spaces passes this check, so the trimmed code that gets sent can be
            // empty.
            if (string.IsNullOrEmpty(this.OTPEntry.Text))
            {
                this.LblErrorMsg.Text = Messages.OTPEntery;
            }
            else
            {
                if(NetworkCheckClass.NetworkStatus())
                {
                    await ValidateOTP(_RESPONSE.SEQID, this.OTPEntry.Text.Trim());
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                }
                
            }
        }

        /// <summary>
        ///      When clicked the  Validate   OTP  
        /// </summary>
        /// <param name="SEQID"> object of string sequel id</param>
        /// <param name="OTP">object of string otp</param>
        public async Task ValidateOTP(string SEQID,string OTP)
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                // Both values are URL-escaped, and a null value becomes an empty string.
                Uri uri = new Uri(App.BaseUrl + "/api/Jallaza/AuthenticateOTP?SEQID=" + Uri.EscapeDataString(SEQID ?? "") + "&OTP=" + Uri.EscapeDataString(OTP ?? ""));
                var response = await Apiclient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // The body is a JSON-encoded string: "SUCCESS", quotes included, deserializes
                    // to SUCCESS.
                    var result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync()); //Converting to Result Object
                    if (result == "SUCCESS")
                    {
                        // The stored response goes to subscribers of EVENT_LAUNCH_MAIN_PAGE, and
                        // then the loader is closed, both on the main thread.
                        Device.BeginInvokeOnMainThread(() => {
                            MessagingCenter.Send<AUTHENTICATION_RESPONSE>(_RESPONSE, App.EVENT_LAUNCH_MAIN_PAGE); // FUNCTION TO LAUNCH MAIN PAGE
                            LoderClass.closeloader(new MyPopupPage()); // Closing the Loader 
                        });
                    }
                    else if (result == "FAILED")
                    {
                        Device.BeginInvokeOnMainThread(() => {
                            // The topmost popup is popped before the error text is set on this
                            // page's label.
                            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            this.LblErrorMsg.Text = Messages.oneTimeConfirmPasswordForgotdidMatch;
                        });
                    }
                }
                else
                {
                    // Any HTTP status that is not a success closes the loader and shows the
                    // generic error alert.
                    LoderClass.closeloader(new MyPopupPage()); // Closing the Loader 
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Any exception from the request, the parsing or the steps above ends here, with
                // the same loader close and generic alert.
                LoderClass.closeloader(new MyPopupPage()); // Closing the Loader 
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }


        /// <summary>
        ///      When clicked the Cancel Button 
        /// </summary>
        /// <param name="sender">object of button</param>
        /// <param name="e">running event</param>
        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Constructing a page with a new, non-null response also replaces the static _RESPONSE
            // before closeloader runs.
            LoderClass.closeloader(new PopUpOtpPage(new AUTHENTICATION_RESPONSE()));
        }
    }
}
