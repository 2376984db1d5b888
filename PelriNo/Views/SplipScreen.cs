/*
 * A splash spinner that routes the app when it appears. It reads the stored UserInfo JSON and,
 * through MessagingCenter, asks App to open either the main page with that login or the login
 * page.
 */
using Newtonsoft.Json;
using PelriNo.Models;
using Plugin.Settings;
using Xamarin.Forms;

namespace PelriNo.Views
{
    // Shown at start when a login is stored: takes the stored UserInfo back to the shell.
    public class SplipScreen : ContentPage
    {
        public SplipScreen()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundImageSource = "bg1.jpg";
            Content = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // An empty or missing setting deserializes to null, which selects the login route;
            // malformed JSON throws here.
            AUTHENTICATION_RESPONSE userInfo = JsonConvert.DeserializeObject<AUTHENTICATION_RESPONSE>(CrossSettings.Current.GetValueOrDefault("UserInfo", ""));
            // The send is posted to the main thread, so OnAppearing returns before the app swaps
            // pages.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (userInfo != null)
                    MessagingCenter.Send<AUTHENTICATION_RESPONSE>(userInfo, App.EVENT_LAUNCH_MAIN_PAGE);
                else
                    MessagingCenter.Send(new AUTHENTICATION_RESPONSE(), App.EVENT_LAUNCH_LOGIN_PAGE);
            });
        }
    }
}
