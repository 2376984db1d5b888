/*
 * Loads a patient's lab orders from the server into a list, lets the user filter them by procedure
 * code, and opens a detail page modally for a chosen order. The constructor takes the shared HTTP
 * client from DependencyService and starts the load only when the network check passes. The load
 * fills LabratoryList, which the search handler filters and falls back to. The selection and tap
 * handlers both open the same detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using PelriNo.CommonClass;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabPage : ContentPage
    {


        //Hold the reference to the Cookies, This is only useful when use in HTTPClient call
        readonly CookieContainer Cookies;
        readonly HttpClient Apiclient;
        /// <summary>
        /// Stays null until a successful load, so the search handler checks it before filtering.
        /// </summary>
        public List<Models.OBR_CDR> LabratoryList { get; private set; }


        public LabPage(string PATNO, string Name)
        {
            InitializeComponent(); 
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            if (NetworkCheckClass.NetworkStatus())
                getPatientlabReports(PATNO, Name);
            else
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
        }

        /// <summary>
        /// Declared async void so the constructor can start it without awaiting. Only the GET call
        /// is inside the try block. The loader is closed on the success path and on each failure
        /// path before any alert is shown.
        /// </summary>
        public async void getPatientlabReports(string PATNO, string Name)
        {
            LoderClass.showloader(new MyPopupPage());

            Uri getPatLabURl = new Uri(App.BaseUrl + "/api/Common/getPATLAB?PATNO="+ PATNO);
            lblName.Text = Name;  

            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(getPatLabURl);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                LabratoryList =  Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.OBR_CDR>>(json);
                // On an empty result, neither lblNoRecord nor ItemsSource is changed.
                if(LabratoryList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    foreach (var item in LabratoryList)
                    {
                        // Trimming makes the status comparison exact, so " COMPLETED " becomes
                        // "COMPLETED" and is shown in Green. Every other status is shown in Red.
                        item.ORDER_STATUS = item.ORDER_STATUS.Trim();
                        item.TEXTCOLOR = "Red";
                        if (item.ORDER_STATUS == "COMPLETED")
                            item.TEXTCOLOR = "Green";
                        item.PROC_CODE = item.PROC_CODE.Trim();
                        // The chevron points right when the culture string is "en" and left for
                        // any other culture.
                        item.ARROW_DIR = (Messages.Culture.ToString() == "en") ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Clearing the source first makes the ListView bind again even when the
                        // same list instance is assigned.
                        ListviewLab.ItemsSource = null;
                        ListviewLab.ItemsSource = LabratoryList;
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }


        async void ListviewLab_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var item = e.SelectedItem as Models.OBR_CDR;
            if (item == null)
                return;
            // Pushes a page only when no modal is already open, so repeated selection or tap
            // events don't stack detail pages.
            if (Navigation.ModalStack.Count == 0)
                await Navigation.PushModalAsync(new NavigationPage(new LabDetailPage(item)));

        }

        private void SearchLab_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SearchLab.Text) && LabratoryList != null)
            {
                // Matching is a case-insensitive substring test on PROC_CODE, so "cbc" matches
                // "CBC01". The filtered result is a lazy query over the loaded list.
                string Keyword = SearchLab.Text.ToLower();
                ListviewLab.ItemsSource = LabratoryList.Where(x => x.PROC_CODE.ToLower().Contains(Keyword));
            }
            else
            {
                // When the text is empty or nothing has loaded yet, the full list is shown again.
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = LabratoryList;
            }
        }

        async void ListviewLab_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var item = e.Item as Models.OBR_CDR;
            if (Navigation.ModalStack.Count == 0)
                await Navigation.PushModalAsync(new NavigationPage(new LabDetailPage(item)));
        }
    }
}
