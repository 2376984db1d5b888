/*
 * Lists a patient's clinical visits. On appearing, the page requests them from GetClinicalVisits
 * with the shared HttpClient under a loader popup and binds them to ListviewClinicalVisit. Tapping
 * a row opens ClionicalVisitPDFCer for that visit, and a row's slip button opens
 * ViewAppointmentSlipPDF for its CommandParameter. Patient number and name live in static
 * properties that each new instance overwrites.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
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
    public partial class ClinicalON : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public static string PATNUM { get; set; }
        public static string PATNAME { get; set; }
        public ObservableCollection<CVA_ClinicalVisit> ClinicalVisits { get; private set; }
        public ClinicalON(string PATNO, string NAME)
        {
            InitializeComponent();
            PATNUM = PATNO;
            PATNAME = NAME;
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Without a patient number nothing is requested.
            if (!String.IsNullOrEmpty(PATNUM))
            {
                await ShowClinicalVisits(PATNUM);
            }
        }
        /// <summary>
        /// Returning true keeps the hardware back button from leaving this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        public async Task ShowClinicalVisits(String PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                LoderClass.showloader(new MyPopupPage());
                var RestURL = App.BaseUrl + "/api/Common/GetClinicalVisits?PATNO=" + PATNO;
                Uri uri = new Uri(RestURL);
                // Starts as null so that a caught network failure or timeout falls through to the
                // same alert as a non-success status.
                HttpResponseMessage response = null;
                try
                {
                    response = await Apiclient.GetAsync(uri);
                }
                catch (HttpRequestException)
                {
                }
                catch (TaskCanceledException)
                {
                }
                // Closes the loader on every path before any result or alert is shown; closeloader
                // pops the top popup, whichever instance it is.
                LoderClass.closeloader(new MyPopupPage());
                if (response != null && response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var ClinicalVisitsdata = JsonConvert.DeserializeObject<List<CVA_ClinicalVisit>>(responseString);
                    ClinicalVisits = new ObservableCollection<CVA_ClinicalVisit>(ClinicalVisitsdata);
                    // Runs on the main thread; the header switches to the no-data text when the
                    // list is empty, e.g. for an empty JSON array.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListviewClinicalVisit.Header = ClinicalVisits.Count > 0 ? Messages.HeaderClinicalVisitList : Messages.BlankData;
                        ListviewClinicalVisit.ItemsSource = null;
                        ListviewClinicalVisit.ItemsSource = ClinicalVisits;
                    });
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
        }

        private async void ListviewClinicalVisit_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var data = e.Item as CVA_ClinicalVisit;
            // Pushes the PDF page only when that page type is not already on top, so a double tap
            // opens it once.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ClionicalVisitPDFCer))
            {
                await Navigation.PushAsync(new ClionicalVisitPDFCer(data, PATNUM), true);
            }
        }

        private async void BtnApptSlip_Clicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // Ignores buttons without a CommandParameter; otherwise the parameter's string form is
            // handed to ViewAppointmentSlipPDF, with the same guard against a page of that type
            // already on top.
            if (button.CommandParameter != null && (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ViewAppointmentSlipPDF)))
            {
                await Navigation.PushAsync(new ViewAppointmentSlipPDF(button.CommandParameter.ToString()), true);
            }
        }
    }
}
