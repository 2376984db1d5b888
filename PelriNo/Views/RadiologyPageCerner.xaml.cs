using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RadiologyPageCerner : ContentPage
    {
        System.Net.CookieContainer Cookies;
        HttpClient Apiclient;
        public static string PATNO { get; set; }
        public static string PatName { get; set; }
        private List<MAIN_LAB_OBR> LabratoryList { get; set; }
        public RadiologyPageCerner(string MRN, string Name)
        {
            InitializeComponent();
            // The HTTP client and cookie container come from the registered IHttpClientService, so
            // requests from this page go through that service's client.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // PATNO and PatName are static, so each new page overwrites the values seen by every
            // instance; OnAppearing reads them back when it loads reports.
            PATNO = MRN;
            PatName = Name;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (NetworkCheckClass.NetworkStatus())
            {
                // LabratoryList stays null until a load succeeds, so returning to this page does
                // not refetch, while a failed load is retried on the next appearance.
                if (LabratoryList == null)
                {
                    // Demo patients read bundled JSON from Constants.RadiologyCerner instead of
                    // calling the server.
                    if (App.IsDummyPat)
                        getPatientlabReportsDummy(PATNO, PatName);
                    else
                        await getPatientlabReports(PATNO, PatName);
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so it never pops this page.
            return true;
        }

        /// <summary>
        /// Loads the bundled report list, prepares each row for display and binds it, all without
        /// network or loader.
        /// </summary>
        public void getPatientlabReportsDummy(string PATNO, string Name)
        {
            lblName.Text = Name;
            string JsonString = Constants.RadiologyCerner;
            LabratoryList = JsonConvert.DeserializeObject<List<MAIN_LAB_OBR>>(JsonString);

            // With an empty list, lblNoRecord keeps its current visibility and the ListView is not
            // rebound.
            if (LabratoryList.Count > 0)
            {
                lblNoRecord.IsVisible = false;
                foreach (var item in LabratoryList)
                {
                    // STATUS is trimmed and compared case-insensitively, so " Completed " becomes
                    // "Completed" and its row turns green; any other status stays black.
                    item.STATUS = item.STATUS.Trim();
                    item.TEXTCOLOR = "Black";

                    if (item.STATUS.ToUpper() == "COMPLETED")
                    {
                        item.TEXTCOLOR = "Green";
                    }
                    // Only identifiers not starting with "CD:" replace the display text; for those
                    // that do, the text from the JSON is kept.
                    if (item.UNIVERSAL_SERV_IDEN_IDEN.Substring(0, 3) != "CD:")
                        item.UNIVERSAL_SERV_IDEN_TEXT = item.UNIVERSAL_SERV_IDEN_IDEN;

                    // The chevron points right for the "en" culture and left for every other
                    // culture.
                    item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                }



                Device.BeginInvokeOnMainThread(() =>
                {
                    // Clearing ItemsSource before assigning it makes the ListView redraw even when
                    // the same list object is bound again.
                    ListviewLab.ItemsSource = null;
                    ListviewLab.ItemsSource = LabratoryList;
                });

            }
        }

        /// <summary>
        /// Fetches the patient's reports from the server and prepares them exactly as the demo path
        /// does.
        /// </summary>
        public async Task getPatientlabReports(string PATNO, string Name)
        {
            LoderClass.showloader(new MyPopupPage());
            var uri = new Uri(App.BaseUrl + "/api/Common/getNewPATRAD_NOLABDETL?PATNO=" + PATNO);
            lblName.Text = Name;
            HttpResponseMessage response;
            try
            {
                // On an exception the loader closes, an error is shown and LabratoryList stays
                // null.
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            // A non-success status also leaves LabratoryList null, so the fetch runs again the
            // next time the page appears.
            if (response.IsSuccessStatusCode)
            {
                LabratoryList = JsonConvert.DeserializeObject<List<MAIN_LAB_OBR>>(await response.Content.ReadAsStringAsync());

                if (LabratoryList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    foreach (var item in LabratoryList)
                    {
                        item.STATUS = item.STATUS.Trim();
                        item.TEXTCOLOR = "Black";

                        if (item.STATUS.ToUpper() == "COMPLETED")
                        {
                            item.TEXTCOLOR = "Green";
                        }
                        if (item.UNIVERSAL_SERV_IDEN_IDEN.Substring(0, 3) != "CD:")
                            item.UNIVERSAL_SERV_IDEN_TEXT = item.UNIVERSAL_SERV_IDEN_IDEN;

                        item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                    }



                    Device.BeginInvokeOnMainThread(() =>
                    {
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

        /// <summary>
        /// Filters by a case-insensitive substring of UNIVERSAL_SERV_IDEN_TEXT, so typing "chest"
        /// keeps a row titled "CT CHEST"; empty text or no loaded list restores the full binding.
        /// </summary>
        private void SearchLab_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (LabratoryList != null && !string.IsNullOrEmpty(SearchLab.Text))
            {
                var Keyword = SearchLab.Text.ToLower();
                // The Where result is a lazy query over LabratoryList, so the ListView evaluates
                // it against the current list contents.
                ListviewLab.ItemsSource = LabratoryList.Where(x => x.UNIVERSAL_SERV_IDEN_TEXT.ToLower().Contains(Keyword));

            }
            else
            {
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = LabratoryList;
            }
        }

        private async void ListviewLab_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            MAIN_LAB_OBR model = e.Item as MAIN_LAB_OBR;

            // Pushing only when the modal stack is empty keeps quick repeated taps from stacking
            // several detail pages.
            if (Navigation.ModalStack.Count == 0)
            {
                await Navigation.PushModalAsync(new NavigationPage(new RadiologyDatailPageCerner(model)));
            }
        }
        /// <summary>
        /// Selecting a row opens NewLabDetlPage for it, under the same network check and
        /// modal-stack guard as a tap.
        /// </summary>
        private void ListviewLab_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var model = e.SelectedItem as MAIN_LAB_OBR;

            if (Navigation.ModalStack.Count == 0)
            {
                Navigation.PushModalAsync(new NavigationPage(new NewLabDetlPage(model)));
            }
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            // The tapped Frame's BindingContext is the row's report, which is passed to the
            // radiology detail page.
            var fm = sender as Frame;
            MAIN_LAB_OBR model = fm.BindingContext as MAIN_LAB_OBR;
            var item = LabratoryList.Where(x => x.PLACER_ORDNO_IDEN == model.PLACER_ORDNO_IDEN).FirstOrDefault();

            if (Navigation.ModalStack.Count == 0)
            {
                Navigation.PushModalAsync(new NavigationPage(new RadiologyDatailPageCerner(model)));
            }
        }
    }
}
