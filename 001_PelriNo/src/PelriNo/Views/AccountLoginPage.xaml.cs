using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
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
              string[] strResultList = strResult.Trim().Split(new string[1]
              {
                        "Success"
              }, StringSplitOptions.RemoveEmptyEntries);
              if (strResultList.Count<string>() > 0)
                await PopupNavigation.Instance.PushAsync(new PelriNo.PopupViews.PopUpOtpPageReg(strResultList[0].ToString(), strResultList[1].ToString(), strResultList[2].ToString(), data.Password, data.Email), true);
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
          await this.DisplayAlert(Messages.AlertMessage, ex.ToString(), Messages.OK);
        }
      }
      else
      {
        await this.DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
      }
    }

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
          string encTokenAndroid = Security.Encrypt(appVersion, "<ENCRYPTION_KEY>");
          string encTokenIphone = Security.Encrypt(appVersion, "<ENCRYPTION_KEY>");
          string appVersionUrl = "";
          string appStoreLink = "";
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
            await PopupNavigation.Instance.PopAsync(true);
            bool strResult = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
            bool flag = strResult;
            if (flag)
            {
              try
              {
                string platform = Device.RuntimePlatform;
                if (platform == iOS)
                {
                  WebAuthenticatorResult webAuthenticatorResult = await WebAuthenticator.AuthenticateAsync(new WebAuthenticatorOptions()
                  {
                    Url = new Uri(authenticationUrl),
                    CallbackUrl = new Uri(redirectUrl),
                    PrefersEphemeralWebBrowserSession = true
                  });
                  this.WebAuthResult = webAuthenticatorResult;
                  App.SIGNEDBY = "SSO";
                }
                else if (platform == Android)
                {
                  WebAuthenticatorResult webAuthenticatorResult = await WebAuthenticator.AuthenticateAsync(new Uri(authenticationUrl), new Uri(redirectUrl));
                  this.WebAuthResult = webAuthenticatorResult;
                  App.SIGNEDBY = "SSO";
                }
                if (this.WebAuthResult != null)
                {
                  string encodedToken = string.Empty;
                  string value;
                  if (this.WebAuthResult.Properties.TryGetValue("x", out value) && !string.IsNullOrEmpty(value))
                    encodedToken = value ?? "";
                  string token = Security.Decrypt(encodedToken, "");
                  string iglmUnencryptedToken = Security.Encrypt(token, "<ENCRYPTION_KEY>");
                  string password = Security.Encrypt("<IAM_LOGIN_PASSWORD>", "<ENCRYPTION_KEY>");
                  await this.ValidatePatSuccessByNationalIdToken(iglmUnencryptedToken, password);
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
              bool flag1 = await this.DisplayAlert(Messages.AlertMessage, Messages.VersionUpdate, Messages.dentalyes, Messages.dentalno);
              if (flag1)
                await Launcher.TryOpenAsync(appStoreLink);
            }
          }
          else
          {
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
