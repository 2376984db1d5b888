/*
 * Runs a password-reset popup. The constructor keeps the given authentication response in a shared
 * static property, shows the last four phone digits, and hides the OTP fields when no OTP is
 * required. On submit the input is validated first. Then either the new password is encrypted and
 * posted at once through UpdatePassword, or ValidateOTP checks the code with a GET request and
 * calls UpdatePassword itself on SUCCESS. Both requests use the HttpClient from the
 * IHttpClientService dependency service, and problems are shown in LblErrorMsg or in alert
 * dialogs.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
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
    public partial class PopUpRestorePassword : PopupPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        Task DoAsyncTask;
        /// <summary>
        /// Static, so later submits use the last response passed to any instance; it stays
        /// unchanged when the constructor receives null.
        /// </summary>
        public static AUTHENTICATION_RESPONSE _RESPONSE { get; private set; }
        public PopUpRestorePassword(AUTHENTICATION_RESPONSE data)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            LblErrorMsg.Text = "";
            OTPEntry.Text = "";
            if (data != null)
            {
                _RESPONSE = data;
                if (data.PATNO != null)
                {
                    // Takes the last four characters, e.g. a MOBILENO of 0551234567 gives 4567;
                    // this runs whenever PATNO is set, so MOBILENO must then be non-null and at
                    // least four characters long.
                    string lastFourDigits = data.MOBILENO.Substring(data.MOBILENO.Length - 4);
                    // For "AR" the digits are put before the label text, otherwise after it.
                    if (Messages.LanguageCheck == "AR")
                    {
                        LblStar.Text = lastFourDigits + LblStar.Text;
                    }
                    else
                    {
                        LblStar.Text = LblStar.Text + lastFourDigits;
                    }

                    // ISOTP is compared as the string "false", so any other value, null included,
                    // keeps the OTP step visible.
                    if (data.ISOTP == "false")
                    {
                        LblOTPSent.IsVisible = false;
                        LblStar.IsVisible = false;
                        LblOTPConfirm.IsVisible = false;
                        OTPEntry.IsVisible = false;
                        FrameRefillHeaderMsg.IsVisible = false;
                        // Fills the hidden OTP entry so the empty-OTP check in BtnSubmit_Clicked
                        // does not stop users who have no code to type.
                        OTPEntry.Text = "1111";
                    }
                }


            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;

        }

        async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Checks run in order and stop at the first failure, each with its own message: empty
            // OTP, any empty field, passwords that differ, then a password shorter than four
            // characters ("abc" fails, "abcd" passes).
            LblErrorMsg.Text = "";
            if (string.IsNullOrEmpty(OTPEntry.Text))
            {
                LblErrorMsg.Text = Messages.OTPEntery;
                
                return;
            }
            else if (string.IsNullOrEmpty(OTPEntry.Text) || string.IsNullOrEmpty(ForgotPassword.Text) || string.IsNullOrEmpty(ForgotPasswordConfirm.Text))
            {
                LblErrorMsg.Text = Messages.FillAllFields;
                return;
            }
            else if (ForgotPassword.Text != ForgotPasswordConfirm.Text)
            {
                LblErrorMsg.Text = Messages.PasswordConfirmPasswordMismatch;
                
                return;
            }
            else if (ForgotPassword.Text.Length < 4)
            {
                LblErrorMsg.Text = Messages.PasswordLength;
               
                return;

            }

            if (NetworkCheckClass.NetworkStatus())
            {
                // Without an OTP the password is sent at once; otherwise the trimmed OTP and the
                // stored SEQID are checked first, and ValidateOTP sends the password only on
                // success.
                if (_RESPONSE.ISOTP == "false")
                {
                    PATDETL_WEB_OM changepasswordmodel = new PATDETL_WEB_OM();
                    changepasswordmodel.PATNO = _RESPONSE.PATNO;
                    changepasswordmodel.PAT_PASSWORD = Security.Encrypt(ForgotPassword.Text, "1234");
                    await UpdatePassword(changepasswordmodel);
                }
                else
                {
                    DoAsyncTask = ValidateOTP(_RESPONSE.SEQID, OTPEntry.Text.Trim());
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            LoderClass.closeloader(new PopUpRestorePassword(new AUTHENTICATION_RESPONSE()));
        }

        /// <summary>
        /// Posts PATNO and the encrypted password as JSON; the body is read as a JSON string where
        /// "1" means reset, "0" means the new password equals the previous one, and anything else
        /// means failure.
        /// </summary>
        public async Task UpdatePassword(PATDETL_WEB_OM data)
        {
            // Checks the network again because ValidateOTP reaches this method without passing
            // through the check in BtnSubmit_Clicked.
            if (NetworkCheckClass.NetworkStatus())
            {
                Uri apiUrl = new Uri(App.BaseUrl + "/api/Jallaza/RESET_PASSWORD");
                try
                {
                   
                    StringContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                    HttpResponseMessage response = null;
                    response = await Apiclient.PostAsync(apiUrl, content);
                    if (response.IsSuccessStatusCode)
                    {
                        string result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                        if (result == "1")
                        {
                            await DisplayAlert(Messages.AlertMessage, Messages.successfullyresetpassword, Messages.OK);
                            LoderClass.closeloader(new MyPopupPage());
                        }
                        else if (result == "0")
                        {
                            // Label changes are posted to the main thread, since this code runs
                            // after awaited network calls.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                            LblErrorMsg.Text = Messages.NewPasswordPreviousPasswordSame;

                        });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                            LblErrorMsg.Text = Messages.PasswordUpdateFailed;

                        });
                        }
                    }
                    else
                    {
                        // A non-success HTTP status shows a connection error and closes the popup,
                        // unlike the "0" and other results, which leave it open for another try.
                        await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
                        LoderClass.closeloader(new MyPopupPage());
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the request or from parsing shows a generic error and
                    // leaves the popup open.
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }

            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }

        }


        /// <summary>
        /// Sends SEQID and OTP in the query string; the JSON string body is compared with "SUCCESS"
        /// and "FAILED", and any other value ends the method without a message.
        /// </summary>
        public async Task ValidateOTP(string SEQID, string OTP)
        {
            try
            {
                Uri apiUrl = new Uri(App.BaseUrl + "/api/Jallaza/AuthenticateOTP?SEQID=" + SEQID + "&OTP=" + OTP);
                HttpResponseMessage response = await Apiclient.GetAsync(apiUrl);
                if (response.IsSuccessStatusCode)
                {
                    string result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    if (result == "SUCCESS")
                    {
                        PATDETL_WEB_OM changepasswordmodel = new PATDETL_WEB_OM();
                        changepasswordmodel.PATNO = _RESPONSE.PATNO;
                        // Builds the same model as the no-OTP path in BtnSubmit_Clicked, reading
                        // the password field after the OTP round trip.
                        changepasswordmodel.PAT_PASSWORD = Security.Encrypt(ForgotPassword.Text, "1234");
                        await UpdatePassword(changepasswordmodel);
                    }
                    else if (result == "FAILED")
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            LblErrorMsg.Text =Messages.oneTimeConfirmPasswordForgotdidMatch;

                        });
                        return;
                    }
                }
                else
                {

                    // On a non-success status the popup is closed before the error alert is shown.
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }

        }

    }
}
