/*
 * Loads and lists one patient's sick leave records, then opens a details popup for a tapped
 * record. The constructor stores the patient number and name in static properties and takes the
 * shared HTTP client from the dependency service. Each time the page appears, ShowSickLeave
 * fetches the records for that patient number and binds them to ListviewSickLeave. The hardware
 * back button is swallowed.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using PelriNo.PopupViews;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SickleaveON : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// Static, so the values set by the most recently constructed page are the ones every
        /// instance reads in OnAppearing.
        /// </summary>
        public static string PATNUM { get; set; }
        public static string PATNAME { get; set; }
        public SickLeaveCVA SickLeaveCVA { get; private set; }
        public ObservableCollection<SickLeave> SickLeaves { get; private set; }
        public SickleaveON(string PATNO, string NAME)
        {
            InitializeComponent();
            PATNUM = PATNO;
            PATNAME = NAME;
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
        }
        /// <summary>
        /// Runs on every appearance, so the list is fetched again each time; nothing loads when no
        /// patient number was given.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!String.IsNullOrEmpty(PATNUM))
            {
                await ShowSickLeave(PATNUM);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }
        public async Task ShowSickLeave(String PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                try
                {
                var RestURL = App.BaseUrl + "/api/Common/GET_SICK_LEAVE_INTEGRATED_ENCOUNTER_BY_PAT_ID_ALL?PATNO=" + PATNO;
                Uri uri = new Uri(RestURL);
                HttpResponseMessage response = await Apiclient.GetAsync(uri);
                // The loader is closed as soon as a response arrives, before the status is
                // checked.
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A body that is not a JSON array of SickLeave throws here and ends in the
                    // catch below; a literal null makes the collection constructor throw the same
                    // way.
                    var SickLeavesdata = JsonConvert.DeserializeObject<List<SickLeave>>(responseString);
                    SickLeaves = new ObservableCollection<SickLeave>(SickLeavesdata);
                    // The ListView is touched only on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // An empty array keeps the blank header; one or more records switch it to
                        // the list header.
                        ListviewSickLeave.Header = Messages.BlankData;
                        if (SickLeaves.Count > 0)
                        {
                            ListviewSickLeave.Header = Messages.HeaderSickLeavesList;
                        }
                        ListviewSickLeave.ItemsSource = null;
                        ListviewSickLeave.ItemsSource = SickLeaves;
                    });
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
                }
                catch (Exception)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
        }

        private async void ListviewSickLeave_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var data = e.Item as SickLeave;
            // Opens the details popup only when no popup is open or the top one is of another
            // type, so repeated taps do not stack copies of it.
            if (PopupNavigation.Instance.PopupStack.Count == 0)
            {
                await PopupNavigation.Instance.PushAsync(new PopupSickleaveDetailsPageCern(data));
            }
            else if (PopupNavigation.Instance.PopupStack.Last().GetType() != typeof(PopupSickleaveDetailsPageCern))
            {
                await PopupNavigation.Instance.PushAsync(new PopupSickleaveDetailsPageCern(data));
            }
        }
    }
}
