/*
 * A Xamarin.Forms page that loads the watcher records for one patient from the web API, lists
 * them, filters them by search text, and opens a PDF view for a chosen record. The constructor
 * stores the patient details in static properties and takes the HTTP client from a
 * DependencyService-registered service. OnAppearing starts the load, getWatcherList fills
 * WatcherList, and the search handler filters that cached list without calling the API again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelriNo.Models;
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class Watcher : ContentPage
    {
        private CookieContainer Cookies;
        /// <summary>
        /// Taken from the IHttpClientService implementation, so requests go through that service's
        /// client rather than one created by this page.
        /// </summary>
        private HttpClient Apiclient;

        /// <summary>
        /// Static, so each new Watcher overwrites these values; getWatcherList reads PATNO from
        /// here when it builds the request.
        /// </summary>
        public static string PATNO { get; set; }
        public static string PatName { get; set; }
        public static string AGE { get; set; }

        /// <summary>
        /// Stays null until a successful response is deserialized, and OnAppearing uses that null
        /// to decide whether to fetch.
        /// </summary>
        private List<SECURITY_WATCHERLIST> WatcherList { get; set; }

        public Watcher(string MRN, string Name, string Age)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATNO = MRN;
            PatName = Name;
            AGE = Age;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (NetworkCheckClass.NetworkStatus())
            {
                // A fetch runs on the first appearance, or again after a failed load; once a
                // response has been read, even an empty one, returning to the page does not
                // refetch.
                if (WatcherList == null)
                {
                    lblName.Text = PatName;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await getWatcherList();
                    });
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public async Task getWatcherList()
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            PelriNo.CommonClass.LoderClass.showloader(new MyPopupPage());
            // PATNO is appended to the query string as is, so PATNO 123 gives
            // BaseUrl/api/Common/GetWatcherList?PATNO=123.
            Uri uri = new Uri(App.BaseUrl + "/api/Common/GetWatcherList?PATNO=" + PATNO);
            // Both controls stay hidden until the response decides which one to show.
            lblNoRecord.IsVisible = false;
            SearchWatcher.IsVisible = false;
            HttpResponseMessage response;
            // Only the request is guarded; on an exception the loader is closed, an error is shown
            // and WatcherList keeps its previous value.
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                WatcherList = JsonConvert.DeserializeObject<List<SECURITY_WATCHERLIST>>(content);
                // A non-empty list shows the search box, while an empty one leaves it hidden and
                // shows the no-record label instead.
                if (WatcherList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    SearchWatcher.IsVisible = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Setting ItemsSource to null first makes the ListView rebind even when
                        // the same list instance is assigned again.
                        ListviewWatcher.ItemsSource = null;
                        ListviewWatcher.ItemsSource = WatcherList;
                    });
                }
                else
                {
                    lblNoRecord.IsVisible = true;
                }
            }
            else
            {
                PelriNo.CommonClass.LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }

            Button button = (Button)sender;
            if (button.CommandParameter != null)
            {
                string serialNo = button.CommandParameter.ToString();
                // Skips the push when a ViewWatcherPDF is already on top of the stack, so a double
                // tap opens only one page.
                if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ViewWatcherPDF))
                {
                    Navigation.PushAsync(new ViewWatcherPDF(serialNo));
                }
            }
            else
            {
                DisplayAlert(Messages.Text_Comment, "Cannot find SEQID", Messages.OK);
            }
        }

        private void SearchWatcher_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SearchWatcher.Text))
            {
                string Keyword = SearchWatcher.Text.ToLower();
                // Both sides are lower-cased, so the match ignores case, and "== true" treats null
                // fields as non-matches; keyword "12" matches ID "A123".
                ListviewWatcher.ItemsSource = WatcherList.Where(x =>
                    x.ID_IQAMA_NO?.ToLower().Contains(Keyword) == true
                    || x.FROMDATE?.ToString().ToLower().Contains(Keyword) == true
                    || x.TODATE?.ToString().ToLower().Contains(Keyword) == true);
                return;
            }

            // Clearing the search text restores the full cached list.
            ListviewWatcher.ItemsSource = null;
            ListviewWatcher.ItemsSource = WatcherList;
        }
    }
}
