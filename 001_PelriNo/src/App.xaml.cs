using PelriNo.Helpers;
using PelriNo.Languages;
using PelriNo.Services;
using PelriNo.Views;

using Newtonsoft.Json;

using Plugin.Settings;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;

namespace PelriNo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            TinyToast.Init();
            SetCulture(true, CrossSettings.Current.GetValueOrDefault("SelectedLang", "ar"));

            ViewModels.RegisterViewModel vrm = new ViewModels.RegisterViewModel();
            Services.DashboardServices DS = new DashboardServices();
            Task.Run(async () => { await vrm.GetZiaratIQ(); }).Wait();
         
            if (CrossSettings.Current.GetValueOrDefault("IsLoginStatus", "false") == "true")
            {
                LoginResponse pData = JsonConvert.DeserializeObject<LoginResponse>(CrossSettings.Current.GetValueOrDefault("UserInfo", ""));

                MainPage = new MainPage();
                MainPage = new NavigationPage(new SplipScreen());
            }
            else
                MainPage = new NavigationPage(new UserLoginRegisterPage());

            UserAppCenter.AppCenterSecretKey.APPCenterLogError("App Launched");
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        void SetCulture(bool isRTL, string newCulture = "ar")
        {
            AppResources.Language.Culture = new CultureInfo(newCulture);
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(newCulture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(newCulture);
        }
    }
}
