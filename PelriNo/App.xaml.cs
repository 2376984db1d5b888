/*
 * Starts the app, restores or clears the patient session, and switches the root page between login
 * and the master page. The session lives in static properties. SetSession fills them from an
 * AUTHENTICATION_RESPONSE, which is also saved as JSON under "UserInfo" alongside an
 * "IsLoginStatus" flag. At run time two MessagingCenter events drive the switch:
 * EVENT_LAUNCH_MAIN_PAGE stores the login and shows MasterPage, and EVENT_LAUNCH_LOGIN_PAGE clears
 * everything and shows AccountLoginPage. At launch the constructor sets the culture, subscribes to
 * both events, then picks the first page from the stored flag.
 */
using PelriNo.Helpers;
using PelriNo.Models;
using PelriNo.Services;
using PelriNo.Views;

using Newtonsoft.Json;

using Plugin.Settings;

using Rg.Plugins.Popup.Services;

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
        /// <summary>
        /// Message names for MessagingCenter; a sender must send an AUTHENTICATION_RESPONSE for the
        /// constructor's handlers to receive it.
        /// </summary>
        public const string EVENT_LAUNCH_MAIN_PAGE = "EVENT_LAUNCH_MAIN_PAGE";
        public const string EVENT_LAUNCH_LOGIN_PAGE = "EVENT_LAUNCH_LOGIN_PAGE";

        // Addresses come from the settings (the host sets "BaseUrl"); the app names none.
        public static string BaseUrl => CrossSettings.Current.GetValueOrDefault("BaseUrl", "");
        public static string ComplaintUrl => CrossSettings.Current.GetValueOrDefault("ComplaintUrl", "");
        public static string LogoutRedirectUrl => CrossSettings.Current.GetValueOrDefault("LogoutRedirectUrl", "");

        // Session of the logged-in patient (from AUTHENTICATION_RESPONSE).
        public static string PATNO { get; set; }
        public static bool IsDummyPat { get; set; }
        public static DateTime TODAYSERVERDATE { get; set; }
        public static string EMAIL { get; set; }
        public static DateTime? LAST_LOGIN { get; set; }
        public static string MOBNO { get; set; }
        public static string ISCORONA { get; set; }
        public static string SIGNEDBY { get; set; }

        public App()
        {
            InitializeComponent();

            TinyToast.Init();
            // Applies the saved language, or "ar" when none is stored, before any page is built.
            SetCulture(true, CrossSettings.Current.GetValueOrDefault("SelectedLang", "ar"));

            MessagingCenter.Subscribe<AUTHENTICATION_RESPONSE>(this, EVENT_LAUNCH_MAIN_PAGE, (response) =>
            {
                // Ignores the message unless this instance is the running Application.
                if (Current != this)
                    return;
                SetSession(response);
                // Persists the login so the next launch can restore it from "UserInfo" when
                // "IsLoginStatus" is "true".
                CrossSettings.Current.AddOrUpdateValue("UserInfo", JsonConvert.SerializeObject(response));
                CrossSettings.Current.AddOrUpdateValue("IsLoginStatus", "true");
                // Closes open popups without animation before the root page is replaced.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAllAsync(false);
                MainPage = new MasterPage();
            });
            MessagingCenter.Subscribe<AUTHENTICATION_RESPONSE>(this, EVENT_LAUNCH_LOGIN_PAGE, (response) =>
            {
                if (Current != this)
                    return;
                // Logout resets every session static to its empty value, then removes the stored
                // login so the next launch opens the login page.
                PATNO = null;
                EMAIL = null;
                LAST_LOGIN = null;
                TODAYSERVERDATE = default(DateTime);
                IsDummyPat = false;
                ISCORONA = null;
                MOBNO = null;
                SIGNEDBY = null;
                CrossSettings.Current.Remove("UserInfo");
                CrossSettings.Current.Remove("IsLoginStatus");
                MainPage = new NavigationPage(new AccountLoginPage());
            });

            ViewModels.RegisterViewModel registerViewModel = new ViewModels.RegisterViewModel();
            Services.DashboardServices DS = new DashboardServices();
            // Blocks the constructor on a pool thread until GetZiaratIQ has finished.
            Task.Run(async () => { await registerViewModel.GetZiaratIQ(); }).Wait();
         
            if (CrossSettings.Current.GetValueOrDefault("IsLoginStatus", "false") == "true")
            {
                // A null result, as from an empty "UserInfo", is replaced by an empty response so
                // SetSession has an object to read.
                AUTHENTICATION_RESPONSE pData = JsonConvert.DeserializeObject<AUTHENTICATION_RESPONSE>(CrossSettings.Current.GetValueOrDefault("UserInfo", ""));
                SetSession(pData ?? new AUTHENTICATION_RESPONSE());

                MainPage = new MasterPage();
                // The splash page is the root page shown after a restored login.
                MainPage = new NavigationPage(new SplipScreen());
            }
            else
                MainPage = new NavigationPage(new AccountLoginPage());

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

        // Copies the session values of a login into the statics.
        static void SetSession(AUTHENTICATION_RESPONSE response)
        {
            PATNO = response.PATNO;
            EMAIL = response.EMAIL;
            // Missing dates fall back to the device clock: a null LAST_LOGIN becomes now, and a
            // null TODAYSERVERDATE becomes today at midnight.
            LAST_LOGIN = response.LAST_LOGIN ?? DateTime.Now;
            TODAYSERVERDATE = response.TODAYSERVERDATE ?? DateTime.Today;
            IsDummyPat = response.IsDummyPat;
            ISCORONA = response.ISCORONA;
            MOBNO = response.MOBILENO;
        }

        /// <summary>
        /// Sets the resource culture and the current thread's formatting and UI cultures to the
        /// same language code; new CultureInfo throws on an unknown code.
        /// </summary>
        void SetCulture(bool isRTL, string newCulture = "ar")
        {
            Messages.Culture = new CultureInfo(newCulture);
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(newCulture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(newCulture);
        }
    }
}
