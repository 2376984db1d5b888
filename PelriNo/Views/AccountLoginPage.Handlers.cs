/*
 * Runs the account screen's flows for password sign-in, registration, password recovery and web
 * single sign-on, and switches between three frames to show one at a time. Each handler checks
 * input on the device first: empty fields, a four-digit captcha and the network state. It then
 * shows a loader popup, calls the backend under App.BaseUrl through the Apiclient field, closes
 * the loader and turns the server's status strings into alerts. Password login and single sign-on
 * both end in LoginResult, which opens the OTP popup when the server reports success. Before
 * single sign-on starts, the server must confirm that the installed version is current.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace PelriNo.Views
{
  public partial class AccountLoginPage : ContentPage
  {
    private const string iOS = "iOS";
    private const string Android = "Android";
    /// <summary>
    /// Shared by both captcha refresh handlers rather than created per click.
    /// </summary>
    private static readonly Random CaptchaRandom = new Random();
    private HttpClient Apiclient;
    private WebAuthenticatorResult WebAuthResult { get; set; }
    /// <summary>
    /// Read from saved settings, with a store-search link as the default; it is used only when the
    /// server reports an outdated app version.
    /// </summary>
    private string AndroidAppStoreLink => CrossSettings.Current.GetValueOrDefault("AndroidAppStoreLink", "market://search?q=PelriNo");
    private string IphoneAppStoreLink => CrossSettings.Current.GetValueOrDefault("IphoneAppStoreLink", "itms-apps://itunes.apple.com/search?term=PelriNo");
    private string authenticationUrl => App.BaseUrl + "/api/Jallaza/NafathLogin";
    /// <summary>
    /// The web authenticator finishes when the browser navigates to this callback URL, so it must
    /// match what the server redirects to.
    /// </summary>
    private string redirectUrl => App.BaseUrl + "/api/Jallaza/NafathRedirect";

    private void BtnForgotRefreshLogin_Clicked(object sender, EventArgs e)
    {
      // Next's upper bound is exclusive, so the code runs from 1000 to 9999 and always has four
      // digits. The typed answer is cleared so a stale entry is never compared with the new code.
      lblcaptchaLogin.Text = CaptchaRandom.Next(1000, 10000).ToString();
      ForgotCaptchaLogin.Text = "";
    }

    private void BtnForgotRefresh_Clicked(object sender, EventArgs e)
    {
      lblcaptcha.Text = CaptchaRandom.Next(1000, 10000).ToString();
      ForgotCaptcha.Text = "";
    }

    /// <summary>
    /// Exactly one frame stays visible when one of the three is passed; any other frame hides all
    /// three.
    /// </summary>
    private void ShowFrame(Frame frame)
    {
      FrameLogin.IsVisible = frame == FrameLogin;
      FrameRegister.IsVisible = frame == FrameRegister;
      FrameForgotPassword.IsVisible = frame == FrameForgotPassword;
    }

    private void TapGestureRecognizer_Tapped_Register(object sender, EventArgs e)
    {
      ShowFrame(FrameRegister);
    }

    private void TapGestureRecognizer_Tapped_SignIn(object sender, EventArgs e)
    {
      ShowFrame(FrameLogin);
    }

    private void TapGestureRecognizer_Tapped_ForgotPassword(object sender, EventArgs e)
    {
      // Opening the recovery frame always issues a fresh captcha.
      BtnForgotRefresh_Clicked(sender, e);
      ShowFrame(FrameForgotPassword);
    }

    private void BtnForgotCancel_Clicked(object sender, EventArgs e)
    {
      ShowFrame(FrameLogin);
    }

    private async void TapGestureRecognizer_Tapped_Tnc(object sender, EventArgs e)
    {
      await Navigation.PushModalAsync(new NavigationPage(new TermsAndConditionPage()));
    }

    private void Password_Completed(object sender, EventArgs e)
    {
      // Pressing Enter in the password field runs the same checks as the login button.
      Login_Clicked(sender, e);
    }

    private async void Login_Clicked(object sender, EventArgs e)
    {
      // The empty-field test comes first, so Trim below never runs on null. Only the entry is
      // trimmed, and the label must match exactly: " 4821 " passes against 4821.
      if (string.IsNullOrEmpty(IqamaNo.Text) || string.IsNullOrEmpty(Password.Text) || string.IsNullOrEmpty(ForgotCaptchaLogin.Text))
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.FillAllFields, Messages.OK);
      }
      else if (ForgotCaptchaLogin.Text.Trim() != lblcaptchaLogin.Text)
      {
        // A wrong answer regenerates the code, so every retry faces a new number.
        BtnForgotRefreshLogin_Clicked(sender, e);
        await this.DisplayAlert(Messages.AlertMessage, Messages.Captcha, Messages.OK);
      }
      else if (!NetworkCheckClass.NetworkStatus())
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
      }
      else
      {
        // The loader appears only after the local checks pass; LoginResult or the catch closes it.
        LoderClass.showloader(new MyPopupPage());
        try
        {
          // The national ID is trimmed but the password is not, and the password goes through
          // Security.Encrypt before being serialized as JSON.
          UserAccount data = new UserAccount() { NationalID = IqamaNo.Text.Trim(), Password = Security.Encrypt(Password.Text, "1234") };
          StringContent strData = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
          // LoginResult runs inside this try, so an error while reading or parsing the reply is
          // also reported as a connection error.
          await this.LoginResult(await this.Apiclient.PostAsync(new Uri(App.BaseUrl + "/api/Jallaza/AuthenticateJallazaUser"), strData));
        }
        catch (Exception)
        {
          LoderClass.closeloader(new MyPopupPage());
          await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
        }
      }
    }

    /// <summary>
    /// Used by the single sign-on flow with a token and password that are already encrypted. Both
    /// are URL-encoded so that characters reserved in query strings reach the server intact.
    /// </summary>
    public async Task ValidatePatSuccessByNationalIdToken(string encToken, string encPassword)
    {
      LoderClass.showloader(new MyPopupPage());
      try
      {
        await this.LoginResult(await this.Apiclient.GetAsync(new Uri(App.BaseUrl + "/api/Jallaza/ValidatePatSuccessByNationalIdToken?TOKEN=" + HttpUtility.UrlEncode(encToken) + "&PASSWORD=" + HttpUtility.UrlEncode(encPassword))));
      }
      catch (Exception)
      {
        LoderClass.closeloader(new MyPopupPage());
        await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
      }
    }

    private async Task LoginResult(HttpResponseMessage response)
    {
      // Closing the loader first means every outcome below shows its alert without the loader on
      // top.
      LoderClass.closeloader(new MyPopupPage());
      if (!response.IsSuccessStatusCode)
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
        return;
      }
      // ISAUTHENTICATED is checked before STATUS. Any status other than the three named ones falls
      // through to the generic wrong ID or password message.
      AUTHENTICATION_RESPONSE result = JsonConvert.DeserializeObject<AUTHENTICATION_RESPONSE>(await response.Content.ReadAsStringAsync());
      if (result.ISAUTHENTICATED)
        await PopupNavigation.Instance.PushAsync(new PelriNo.PopupViews.PopUpOtpPage(result), true);
      else if (result.STATUS == "iqamanotexist")
        await this.DisplayAlert(Messages.AlertMessage, Messages.iqamanotexist, Messages.OK);
      else if (result.STATUS == "PatientNotRegistered")
        await this.DisplayAlert(Messages.AlertMessage, Messages.PatientNotRegistered, Messages.OK);
      else if (result.STATUS == "EligibilityExpired")
        await this.DisplayAlert(Messages.AlertMessage, Messages.EligibilityExpired, Messages.OK);
      else
        await this.DisplayAlert(Messages.AlertMessage, Messages.patientNIdPassword, Messages.OK);
    }

    /// <summary>
    /// Checks run in order: empty fields, mismatch, length, then terms. For example, "abc" typed
    /// twice fails on length because 3 &lt; 4. The patient number is not required and is sent as it
    /// stands.
    /// </summary>
    private async void BtnRegister_Clicked(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(RegIquamaNo.Text) || string.IsNullOrEmpty(RegEmail.Text) || string.IsNullOrEmpty(RegPassword.Text) || string.IsNullOrEmpty(RegPasswordConfirm.Text))
        await this.DisplayAlert(Messages.AlertMessage, Messages.FillAllFields, Messages.OK);
      else if (RegPassword.Text != RegPasswordConfirm.Text)
        await this.DisplayAlert(Messages.AlertMessage, Messages.PasswordConfirmPasswordMismatch, Messages.OK);
      else if (RegPassword.Text.Length < 4)
        await this.DisplayAlert(Messages.AlertMessage, Messages.PasswordLength, Messages.OK);
      else if (!chktnc.IsChecked)
        await this.DisplayAlert(Messages.AlertMessage, Messages.checktermcondition, Messages.OK);
      else
        await this.JallazaUserRegistration(new UserAccount() { PatientID = RegPatno.Text, NationalID = RegIquamaNo.Text.Trim(), Password = Security.Encrypt(RegPassword.Text, "1234"), Email = RegEmail.Text.Trim(), RegistrationDate = DateTime.Now });
    }

    private void ClearRegistrationControls()
    {
      // Called after a successful registration and before the OTP-style reply is parsed.
      RegPatno.Text = RegIquamaNo.Text = RegEmail.Text = RegPassword.Text = RegPasswordConfirm.Text = "";
      chktnc.IsChecked = false;
    }

    private async void BtnForgotSubmit_Clicked(object sender, EventArgs e)
    {
      // Mirrors the login checks but uses the recovery frame's own captcha label and entry.
      if (string.IsNullOrEmpty(ForgotPatno.Text) || string.IsNullOrEmpty(ForgotIquamaNo.Text) || string.IsNullOrEmpty(ForgotCaptcha.Text))
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.FillAllFields, Messages.OK);
      }
      else if (ForgotCaptcha.Text.Trim() != lblcaptcha.Text)
      {
        BtnForgotRefresh_Clicked(sender, e);
        await this.DisplayAlert(Messages.AlertMessage, Messages.Captcha, Messages.OK);
      }
      else if (!NetworkCheckClass.NetworkStatus())
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
      }
      else
      {
        LoderClass.showloader(new MyPopupPage());
        try
        {
          HttpResponseMessage response = await this.Apiclient.GetAsync(new Uri(App.BaseUrl + "/api/Jallaza/JallazaForgotPassword?PATNO=" + HttpUtility.UrlEncode(ForgotPatno.Text.Trim()) + "&NATIONALID=" + HttpUtility.UrlEncode(ForgotIquamaNo.Text.Trim())));
          // The loader closes as soon as a response arrives, so every branch below runs without
          // it.
          LoderClass.closeloader(new MyPopupPage());
          if (!response.IsSuccessStatusCode)
          {
            await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            return;
          }
          AUTHENTICATION_RESPONSE result = JsonConvert.DeserializeObject<AUTHENTICATION_RESPONSE>(await response.Content.ReadAsStringAsync());
          // On success the fields are cleared and the login frame is shown before the restore
          // popup opens, so closing the popup lands on login.
          if (result.ISAUTHENTICATED)
          {
            ForgotPatno.Text = ForgotIquamaNo.Text = "";
            ShowFrame(FrameLogin);
            await PopupNavigation.Instance.PushAsync(new PelriNo.PopupViews.PopUpRestorePassword(result), true);
          }
          else if (result.STATUS == "patnumbernotexist")
            await this.DisplayAlert(Messages.AlertMessage, Messages.patnumbernotexist, Messages.OK);
          else if (result.STATUS == "PatientNotRegistered")
            await this.DisplayAlert(Messages.AlertMessage, Messages.PatientNotRegistered, Messages.OK);
          else
            await this.DisplayAlert(Messages.AlertMessage, Messages.IquamaMRNMismatch, Messages.OK);
        }
        catch (Exception)
        {
          LoderClass.closeloader(new MyPopupPage());
          await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
        }
      }
    }

    /// <summary>
    /// Unlike login, the network check is made here rather than in the button handler. The reply
    /// body is parsed as a JSON string and compared with fixed server texts, which must match
    /// exactly, including spelling.
    /// </summary>
    public async Task JallazaUserRegistration(UserAccount data)
    {
      if (NetworkCheckClass.NetworkStatus())
      {
        LoderClass.showloader(new MyPopupPage());
        Uri requestUri = new Uri(App.BaseUrl + "/api/Jallaza/JallazaUserRegistrationByNID");
        try
        {
          StringContent strData = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
          HttpResponseMessage postResult = null;
          postResult = await this.Apiclient.PostAsync(requestUri, strData);
          if (postResult.IsSuccessStatusCode)
          {
            LoderClass.closeloader(new MyPopupPage());
            string strResult = JsonConvert.DeserializeObject<string>(await postResult.Content.ReadAsStringAsync());
            if (strResult == "iqamanotexist")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.iqamanotexist, Messages.OK);
            }
            else if (strResult == "Entered Iqama no is assosiated with two patno.Kindly visit Patient Affairs")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.LoginMultiplePatWithIqama, Messages.OK);
            }
            else if (strResult == "registrationexist")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.registrationexist, Messages.OK);
            }
            else if (strResult == "Your mobile no is not registered in our Database,Kindly update it to use our services")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.MobileNotRegistered, Messages.OK);
            }
            else if (strResult == "eligibiltycode9")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.eligibiltycode9, Messages.OK);
            }
            else if (strResult == "eligibiltycode7")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.eligibiltycode7, Messages.OK);
            }
            else if (strResult == "eligibiltycode6")
            {
              await this.DisplayAlert(Messages.AlertMessage, Messages.eligibiltycode6, Messages.OK);
            }
            else if (strResult == "Success")
            {
              await this.DisplayAlert(Messages.successalert, Messages.registrationsuccess, Messages.OK);
              this.ClearRegistrationControls();
            }
            else if (strResult == "Failed")
            {
              await this.DisplayAlert(Messages.erroralert, Messages.registrationfailed, Messages.OK);
            }
            else
            {
              this.ClearRegistrationControls();
              // Any unmatched reply is split on "Success" and empty pieces are dropped. For
              // example, "AbcSuccessDefSuccessGhi" gives ["Abc","Def","Ghi"], and the first three
              // pieces go to the OTP popup along with the encrypted password and email. With fewer
              // than three pieces, a patient-not-found alert is shown instead. The form is cleared
              // in both cases.
              string[] strResultList = strResult.Trim().Split(new string[1]
              {
                        "Success"
              }, StringSplitOptions.RemoveEmptyEntries);
              if (strResultList.Count<string>() > 2)
                await PopupNavigation.Instance.PushAsync(new PelriNo.PopupViews.PopUpOtpPageReg(strResultList[0], strResultList[1], strResultList[2], data.Password, data.Email), true);
              else
                await this.DisplayAlert(Messages.AlertMessage, Messages.patnumbernotexist, Messages.OK);
            }
          }
          else
          {
            await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            LoderClass.closeloader(new MyPopupPage());
          }
        }
        catch (Exception ex)
        {
          LoderClass.closeloader(new MyPopupPage());
          await this.DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
        }
      }
      else
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
      }
    }

    /// <summary>
    /// Asks the server whether this app version is current, then either starts web authentication
    /// or offers the store link.
    /// </summary>
    public async Task AuthenticateAppVersionNafath()
    {
      if (!NetworkCheckClass.NetworkStatus())
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
      }
      else
      {
        try
        {
          string appVersion = DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
          // Both tokens are computed, but only the one for the running platform is sent.
          string encTokenAndroid = Security.Encrypt(appVersion, "<ENCRYPTION_KEY>");
          string encTokenIphone = Security.Encrypt(appVersion, "<ENCRYPTION_KEY>");
          string appVersionUrl = "";
          string appStoreLink = "";
          // Only Android and iOS set a URL. On any other platform appVersionUrl stays empty, new
          // Uri throws, and the outer catch shows the connection error.
          if (Device.RuntimePlatform == "Android")
          {
            appVersionUrl = App.BaseUrl + "/api/Jallaza/AuthenticateJallazaAppVersion?VERSION=" + HttpUtility.UrlEncode(encTokenAndroid) + "&PLATFORM=Android";
            appStoreLink = AndroidAppStoreLink;
          }
          if (Device.RuntimePlatform == "iOS")
          {
            appVersionUrl = App.BaseUrl + "/api/Jallaza/AuthenticateJallazaAppVersion?VERSION=" + HttpUtility.UrlEncode(encTokenIphone) + "&PLATFORM=IPhone";
            appStoreLink = IphoneAppStoreLink;
          }
          LoderClass.showloader(new MyPopupPage());
          Uri requestUri = new Uri(appVersionUrl);
          HttpResponseMessage response = await this.Apiclient.GetAsync(requestUri);
          if (response.IsSuccessStatusCode)
          {
            // Here the loader is dismissed by popping the top popup instead of calling
            // closeloader.
            await PopupNavigation.Instance.PopAsync(true);
            // The reply body is a JSON boolean that says whether this version is accepted.
            bool isCurrentVersion = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
            if (isCurrentVersion)
            {
              try
              {
                string platform = Device.RuntimePlatform;
                if (platform == iOS)
                {
                  // On iOS an ephemeral browser session is requested, so the sign-in page does not
                  // share browser cookies.
                  this.WebAuthResult = await WebAuthenticator.AuthenticateAsync(new WebAuthenticatorOptions()
                  {
                    Url = new Uri(authenticationUrl),
                    CallbackUrl = new Uri(redirectUrl),
                    PrefersEphemeralWebBrowserSession = true
                  });
                  // SIGNEDBY is set only after the authenticator returns without throwing.
                  App.SIGNEDBY = "SSO";
                }
                else if (platform == Android)
                {
                  this.WebAuthResult = await WebAuthenticator.AuthenticateAsync(new Uri(authenticationUrl), new Uri(redirectUrl));
                  App.SIGNEDBY = "SSO";
                }
                // If the user cancels, the authenticator throws and the inner catches end the flow
                // silently, so this block is skipped.
                if (this.WebAuthResult != null)
                {
                  string encodedToken = string.Empty;
                  string value;
                  // The token comes from the callback property "x"; if it is missing or empty,
                  // encodedToken keeps its empty default.
                  if (this.WebAuthResult.Properties.TryGetValue("x", out value) && !string.IsNullOrEmpty(value))
                    encodedToken = value ?? "";
                  // The token is decrypted and then re-encrypted with a different key. It is sent
                  // with a fixed encrypted password, so single sign-on ends in the same
                  // LoginResult handling as password login.
                  string token = Security.Decrypt(encodedToken, "");
                  string encryptedToken = Security.Encrypt(token, "<ENCRYPTION_KEY>");
                  string password = Security.Encrypt("<IAM_LOGIN_PASSWORD>", "<ENCRYPTION_KEY>");
                  await this.ValidatePatSuccessByNationalIdToken(encryptedToken, password);
                }
              }
              catch (TaskCanceledException)
              {
              }
              catch (Exception)
              {
              }
            }
            else
            {
              // The two-button DisplayAlert returns true for the accept button; only then does
              // Launcher try to open the store link from settings.
              bool openStore = await this.DisplayAlert(Messages.AlertMessage, Messages.VersionUpdate, Messages.dentalyes, Messages.dentalno);
              if (openStore)
                await Launcher.TryOpenAsync(appStoreLink);
            }
          }
          else
          {
            // The version check failed at the HTTP level, so no authentication is attempted.
            LoderClass.closeloader(new MyPopupPage());
            await this.DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
          }
        }
        catch (Exception)
        {
          LoderClass.closeloader(new MyPopupPage());
          await this.DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
        }
      }
    }

    private async void Nafath_Clicked(object sender, EventArgs e)
    {
      await this.AuthenticateAppVersionNafath();
    }

    /// <summary>
    /// Removes both handlers from the authenticator that raised the event, so later events from it
    /// no longer reach this page.
    /// </summary>
    private async void OnAuthCompleted(object sender, AuthenticatorCompletedEventArgs e)
    {
      await this.DisplayAlert("Alert", "authenticated", "OK");
      OAuth2Authenticator OAuth2 = sender as OAuth2Authenticator;
      if (OAuth2 != null)
      {
        OAuth2.Completed -= new EventHandler<AuthenticatorCompletedEventArgs>(this.OnAuthCompleted);
        OAuth2.Error -= new EventHandler<AuthenticatorErrorEventArgs>(this.OnAuthError);
      }
      if (!e.IsAuthenticated)
        return;
      await this.DisplayAlert("Alert", "authenticated", "OK");
    }

    /// <summary>
    /// Removes the same pair of handlers on error, so the authenticator keeps no reference to this
    /// page through them.
    /// </summary>
    private void OnAuthError(object sender, AuthenticatorErrorEventArgs e)
    {
      OAuth2Authenticator OAuth2 = sender as OAuth2Authenticator;
      if (OAuth2 == null)
        return;
      OAuth2.Completed -= new EventHandler<AuthenticatorCompletedEventArgs>(this.OnAuthCompleted);
      OAuth2.Error -= new EventHandler<AuthenticatorErrorEventArgs>(this.OnAuthError);
    }
  }
}
