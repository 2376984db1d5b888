/*
 * Shows a patient's radiology results in a searchable list. The constructor loads either a JSON
 * string from Constants (when App.IsDummyPat is set) or the server's response for the patient
 * number. Both paths deserialize into RadioList, set each item's arrow glyph by culture, and bind
 * the list. Search filters RadioList by section code. Selecting or tapping a row opens a modal
 * detail page that also gets the patient number kept in PATNUM.
 */
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using PelriNo.CommonClass;
using Rg.Plugins.Popup.Extensions;
namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadiologyPage : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public List<RadioResult> RadioList { get; private set; }
        public string PATNUM { get; private set; }
        public RadiologyPage(string PATNO, string Name)
        {
            InitializeComponent();
            // The cookie container and the client both come from the registered
            // IHttpClientService, so this page reuses that shared client rather than building its
            // own.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Kept for the selection handlers, which pass it on to the detail page long after the
            // constructor returns.
            PATNUM = PATNO;

            if (NetworkCheckClass.NetworkStatus())
            {
                if (App.IsDummyPat)
                {
                    getPatientlabReportsDummy(PATNO, Name);
                }
                else
                {
                    getPatientlabReports(PATNO, Name);
                }
            }
            else
            {
                // Offline, nothing is loaded and RadioList stays null, so the search handler just
                // binds an empty list.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        public void getPatientlabReportsDummy(string PATNO, string Name)
        {
            lblName.Text = Name;
            string radiologyJson = Constants.RadiologyOld;
            RadioList = JsonConvert.DeserializeObject<List<RadioResult>>(radiologyJson);
            // With zero results, lblNoRecord keeps the visibility set in the markup and the list
            // is left unbound.
            if (RadioList.Count > 0)
            {
                lblNoRecord.IsVisible = false;
                foreach (var item in RadioList)
                {
                    // Only the exact culture name "en" gets the right chevron. For example,
                    // "en-US" is not equal to "en", so it gets the left one like every other
                    // culture.
                    item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Clearing the source first makes the ListView rebind even when the same list
                    // instance is assigned again.
                    ListviewLab.ItemsSource = null;
                    ListviewLab.ItemsSource = RadioList;
                });
            }
        }
        public async void getPatientlabReports(string PATNO, string Name)
        {
            LoderClass.showloader(new MyPopupPage());
            // For patient "123" this requests BaseUrl + "/api/Common/getRadTestResults?PATNO=123".
            var Uri = new Uri(App.BaseUrl + "/api/Common/getRadTestResults" + "?PATNO=" + PATNO);
            lblName.Text = Name;
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(Uri);
            }
            catch (Exception)
            {
                // Any request exception closes the loader, alerts, and returns before the
                // unassigned response could be read.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            // The loader closes as soon as the request finishes, before the status code is
            // checked.
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string txtJson = await response.Content.ReadAsStringAsync();
                RadioList = JsonConvert.DeserializeObject<List<RadioResult>>(txtJson);
                if (RadioList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    foreach (var item in RadioList)
                    {
                        item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListviewLab.ItemsSource = null;
                        ListviewLab.ItemsSource = RadioList;
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        private async void ListviewLab_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            RadioResult result = e.SelectedItem as RadioResult;
            // Opens a detail page only when no modal is showing, so repeated events can't stack
            // duplicate pages.
            if (Navigation.ModalStack.Count == 0)
            {
                await Navigation.PushModalAsync(new NavigationPage(new RadiologyDetailPage(result, PATNUM)));
            }
        }
        private void SearchLab_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Lowercasing both sides makes the substring match case-insensitive; "ct" matches
            // "CT-HEAD". Empty text restores the full list.
            if (!string.IsNullOrEmpty(SearchLab.Text) && RadioList != null)
            {
                var Keyword = SearchLab.Text.ToLower();
                ListviewLab.ItemsSource = RadioList.Where(x => x.SECTION_CODE.ToLower().Contains(Keyword));
            }
            else
            {
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = RadioList;
            }
        }

        /// <summary>
        /// This handler mirrors ItemSelected. The same ModalStack check stops a single tap that
        /// raises both events from opening two pages.
        /// </summary>
        private async void ListviewLab_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            RadioResult result = e.Item as RadioResult;
            if (Navigation.ModalStack.Count == 0)
            {
                await Navigation.PushModalAsync(new NavigationPage(new RadiologyDetailPage(result, PATNUM)));
            }
        }
    }
}
