/*
 * Shows a one-time-password popup that finishes a registration by checking the code with the
 * server and then saving the patient's details. The constructor stores the sequence id, mobile
 * number, patient number, password and email, and adds the mobile's last four digits to a label.
 * Submit checks the entry and the network, then calls ValidateOTP. ValidateOTP sends a GET to
 * AuthenticateOTP and, on "SUCCESS", posts the stored details to the insert endpoint, reading "1"
 * or "0" from the reply. Both requests use the HttpClient taken from IHttpClientService.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using Rg.Plugins.Popup.Services;
using System.Text;
using System.Xml.Serialization;
using PelriNo.PopupViews;

namespace PelriNo.PopupViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpOtpPageReg : Rg.Plugins.Popup.Pages.PopupPage
    {
        public static AUTHENTICATION_RESPONSE _RESPONSE { get; private set; }
        public string SEQ { get; private set; }
        public string MOB { get; private set; }
        public string MRN { get; private set; }
        public string PASSCODE { get; private set; }
        public string MAILID { get; private set; }
        CookieContainer Cookies;
        HttpClient Apiclient;
        public PopUpOtpPageReg(string SEQID,string MOBILENO,string PATNO,string PASSWORD,string EMAIL)
        {
            InitializeComponent();
            // Cookies and Client come from separate Get calls on the same service; only Client is
            // used in the requests below.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            LblErrorMsg.Text = "";
            MOB = MOBILENO;
            SEQ = SEQID;
            PASSCODE = PASSWORD;
            MAILID = EMAIL;
            MRN = PATNO;
            string lastFourDigits = "";
            // Only numbers longer than four characters get a suffix, e.g. "0501234567" gives
            // "4567"; shorter numbers leave the label unchanged.
            if (MOBILENO.Length > 4)
            {
                lastFourDigits = MOBILENO.Substring(MOBILENO.Length - 4);
            }
            // For Arabic the digits go before the label's existing text, otherwise after it, so
            // they read at the end in either direction.
            if (Messages.LanguageCheck == "AR")
            {
                LblStar.Text = lastFourDigits+ LblStar.Text;
            }
            else
            {
                LblStar.Text = LblStar.Text +lastFourDigits;
            }
            
            
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it cannot dismiss the
            // popup.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            LblErrorMsg.Text = "";
            // The empty check runs before trimming, so an entry of only spaces passes and is sent
            // as an empty OTP.
            if (!string.IsNullOrEmpty(OTPEntry.Text))
            {
                if (NetworkCheckClass.NetworkStatus() == true)
                {
                    await ValidateOTP(SEQ, OTPEntry.Text.Trim());
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                }
            }
            else
            {
                LblErrorMsg.Text = Messages.OTPEntery;
            }
            
        }

        /// <summary>
        /// The first request checks the OTP; the registration insert is sent only when that reply
        /// is exactly "SUCCESS". SEQID and OTP are concatenated into the query string as given.
        /// </summary>
        public async Task ValidateOTP(string SEQID,string OTP)
        {
            try
            {
                
                    LoderClass.showloader(new MyPopupPage());
                    Uri apiURL = new Uri(App.BaseUrl + "/api/Jallaza/AuthenticateOTP?SEQID=" + SEQID + "&OTP=" + OTP + "");
                    var responses = await Apiclient.GetAsync(apiURL);
                    if (responses.IsSuccessStatusCode)
                    {
                        var jsonString = await responses.Content.ReadAsStringAsync();
                        // The body is a JSON string literal, so a body of "SUCCESS" with its
                        // quotes becomes SUCCESS. A body that is not a JSON string throws and is
                        // caught by the outer catch.
                        string Result = JsonConvert.DeserializeObject<string>(jsonString);
                    if (Result == "SUCCESS")
                        {
                        // Only the email, patient number and password go into the insert; SEQ and
                        // MOB are not sent.
                        PATDETL_WEB_OM VM = new PATDETL_WEB_OM();
                        VM.EMAIL = MAILID;
                        VM.PATNO = MRN;
                        VM.PAT_PASSWORD = PASSCODE;
                        // The network is checked again because the OTP round trip may have taken
                        // time.
                        if (NetworkCheckClass.NetworkStatus() == true)
                        {
                            Uri apiURL1 = new Uri(App.BaseUrl + "/api/Jallaza/PATDETL_WEB__Insert");
                            // This inner try handles failures of the insert alone, so they never
                            // reach the outer catch.
                            try
                            {
                                var postData = new StringContent(JsonConvert.SerializeObject(VM), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = null;
                                response = await Apiclient.PostAsync(apiURL1, postData);
                                if (response.IsSuccessStatusCode)
                                {
                                    var jsonString1 = await response.Content.ReadAsStringAsync();
                                    string _response = JsonConvert.DeserializeObject<string>(jsonString1);
                                    // The insert replies "1" for success and "0" for failure; any
                                    // other reply shows nothing.
                                    if (_response == "1")
                                    {
                                        
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            // DisplayAlert is not awaited here, so the closeloader
                                            // calls run as soon as the alert is shown.
                                            DisplayAlert(Messages.AlertMessage,
                                           Messages.registrationsuccess, Messages.OK);
                                            LoderClass.closeloader(new MyPopupPage());
                                            // On success the loader and this OTP page are both
                                            // passed to closeloader.
                                            LoderClass.closeloader(this);
                                        });
                                    }
                                    else if (_response == "0")
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            DisplayAlert(Messages.AlertMessage,
                                           Messages.registrationfailed, Messages.OK);
                                            LoderClass.closeloader(new MyPopupPage());
                                        });
                                    }
                                }
                                else
                                {
                                    await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
                                    LoderClass.closeloader(new MyPopupPage());
                                }
                            }
                            catch (Exception ex)
                            {
                                LoderClass.closeloader(new MyPopupPage());
                                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                            }
                        }
                        else
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                        }
                        
                    }
                    else if (Result == "FAILED")
                    {
                        // On "FAILED" the top popup is popped and the error text is set on this
                        // page's label; any Result other than "SUCCESS" or "FAILED" does nothing.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            PopupNavigation.Instance.PopAsync(true);
                            LblErrorMsg.Text = Messages.oneTimeConfirmPasswordForgotdidMatch;
                            
                        });
                    }
                    }
                    else
                    {
                    // A non-success HTTP status from the OTP check gets the generic error.
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage,
                                       Messages.UnexpectedError, Messages.OK);
                    }
               }
            
            catch (Exception ex)
            {
                ex.ToString();
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }

        }
        
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Cancel passes closeloader a new PopUpOtpPageReg built from the stored values, not
            // this instance.
            LoderClass.closeloader(new PopUpOtpPageReg(SEQ, MOB, MRN, PASSCODE,MAILID));
            

        }
    }
}
