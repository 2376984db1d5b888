/*
 * Lists a patient's hospital admissions. On appearing, the page fetches them from the
 * GetAdmissions endpoint with the shared HttpClient, shows a loader popup around the request and
 * binds the result to ListviewAdmission. Tapping a row opens ViewAdmissionCernerPDF for that
 * episode. Patient number and name are static properties set by the constructor, so each new
 * instance overwrites them for all instances.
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
    public partial class AdmissionON : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public static string PATNUM { get; set; }
        public static string PATNAME { get; set; }
        public ObservableCollection<CVA_Admission> Admissions { get; private set; }
        public AdmissionON(string PATNO, string NAME)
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
            // Without a patient number nothing is requested and the list stays as it was.
            if (!String.IsNullOrEmpty(PATNUM))
            {
                await ShowAdmissions(PATNUM);
            }
        }
        /// <summary>
        /// Returning true disables the hardware back button on this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        public async Task ShowAdmissions(String PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                // closeloader pops whatever popup is on top, so passing it a new MyPopupPage
                // instead of this instance still closes this loader.
                LoderClass.showloader(new MyPopupPage());
                var RestURL = App.BaseUrl + "/api/Common/GetAdmissions?PATNO=" + PATNO;
                Uri uri = new Uri(RestURL);
                HttpResponseMessage response;
                try
                {
                    response = await Apiclient.GetAsync(uri);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var Admissionsdata = JsonConvert.DeserializeObject<List<CVA_Admission>>(responseString);
                    Admissions = new ObservableCollection<CVA_Admission>(Admissionsdata);
                    // The header shows the list heading, or the no-data text when no admission
                    // came back, e.g. for an empty JSON array.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListviewAdmission.Header = Admissions.Count > 0 ? Messages.HeaderAdmissionList : Messages.BlankData;
                        ListviewAdmission.ItemsSource = null;
                        ListviewAdmission.ItemsSource = Admissions;
                    });
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
        }

        private async void ListviewAdmission_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var data = e.Item as CVA_Admission;
            // Pushes the PDF page only when that page type is not already on top, so a double tap
            // opens it once.
            if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() != typeof(ViewAdmissionCernerPDF))
            {
                await Navigation.PushAsync(new ViewAdmissionCernerPDF(PATNUM, data.EPISODE_ID), true);
            }
        }
    }
}
