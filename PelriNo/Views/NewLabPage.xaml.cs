/*
 * Shows one patient's lab orders. On the first appearance it loads them either from a bundled JSON
 * constant, when App.IsDummyPat is set, or from an HTTP GET keyed by the patient number. Each
 * entry is normalised before it is bound to the list view. The loaded list is kept in
 * LabratoryList; the search handler filters it, and its being set stops later appearances from
 * loading again. Three tap and select handlers each check the network and an empty modal stack,
 * then open a detail page for the row as a modal.
 */
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewLabPage : ContentPage
    {
        private CookieContainer Cookies;
        private HttpClient Apiclient;
        /// <summary>
        /// These are static, so each new page overwrites them; this page's own loads read the
        /// readonly copies set in the constructor instead.
        /// </summary>
        public static string PATNO { get; set; }
        public static string PatName { get; set; }
        private readonly string pagePatNo;
        private readonly string pagePatName;

        /// <summary>
        /// Stays null until a load deserializes a list, and OnAppearing treats null as not yet
        /// loaded, so coming back from the modal detail page does not fetch again.
        /// </summary>
        private List<MAIN_LAB_OBR> LabratoryList { get; set; }
        public NewLabPage(string MRN, string Name)
        {
            InitializeComponent();
            // Cookie container and client both come from the IHttpClientService registered with
            // DependencyService.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            PATNO = MRN;
            PatName = Name;
            pagePatNo = MRN;
            pagePatName = Name;
        }
        //Open the page after back from other pahe
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //Check the network connection
            if (NetworkCheckClass.NetworkStatus())
            {
                // A failed request leaves the list null, so the next appearance tries again.
                if (LabratoryList == null)
                {
                    if (App.IsDummyPat)
                    {
                        getPatientlabReportsDummy(pagePatNo, pagePatName);
                    }
                    else
                    {
                        await getPatientlabReports(pagePatNo, pagePatName);
                    }
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so this page cannot be left that
            // way.
            return true;
        }
        //Diplay laboratory List
        public void getPatientlabReportsDummy(string PATNO,string Name)
        {
            lblName.Text = Name;
            var json = Constants.LabCerner;
            LabratoryList = JsonConvert.DeserializeObject<List<MAIN_LAB_OBR>>(json);
            // For an empty array, lblNoRecord keeps its XAML state and no items are bound.
            if (LabratoryList.Count > 0)
            {
                lblNoRecord.IsVisible = false;
                foreach (var item in LabratoryList)
                {
                    // Trimming first lets a padded status such as " completed " match after
                    // ToUpper and turn Green; every other status stays Black.
                    item.STATUS = item.STATUS.Trim();
                    item.TEXTCOLOR = "Black";
                    if (item.STATUS.ToUpper() == "COMPLETED")
                    {
                        item.TEXTCOLOR = "Green";
                    }

                    // Substring(0, 3) needs an identifier of at least three characters; for
                    // example, "CD:123" keeps its service text, while "GLU" makes the displayed
                    // text "GLU".
                    if (item.UNIVERSAL_SERV_IDEN_IDEN.Substring(0, 3) != "CD:")
                    {
                        item.UNIVERSAL_SERV_IDEN_TEXT = item.UNIVERSAL_SERV_IDEN_IDEN;
                    }
                    // The chevron points right only when the culture is "en" and left for any
                    // other culture.
                    item.ARROW_DIR = (Messages.Culture.ToString() == "en") ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;

                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Clearing ItemsSource first makes the list view rebind even when the same
                    // list instance is assigned again.
                    ListviewLab.ItemsSource = null;
                    ListviewLab.ItemsSource = LabratoryList;
                });
            }
        }
        public async Task getPatientlabReports(string PATNO, string Name)
        {
            // The loader is closed on every path before any alert is shown.
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Common/getNewPATLAB_NOLABDETL?PATNO=" + PATNO);
            lblName.Text = Name;
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(uri);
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
                // The body must be a JSON array of MAIN_LAB_OBR objects; the same per-item
                // normalisation as the dummy load follows.
                LabratoryList = JsonConvert.DeserializeObject<List<MAIN_LAB_OBR>>(json);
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
                        {
                            item.UNIVERSAL_SERV_IDEN_TEXT = item.UNIVERSAL_SERV_IDEN_IDEN;
                        }
                        item.ARROW_DIR = (Messages.Culture.ToString() == "en") ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;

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
        //Text change on seadch bar
        private void SearchLab_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filter is a case-insensitive substring match on UNIVERSAL_SERV_IDEN_TEXT, so
            // typing "glu" keeps "GLUCOSE"; an empty box, or no list yet, rebinds the full list.
            if (!string.IsNullOrEmpty(SearchLab.Text) && LabratoryList != null)
            {
                var Keyword = SearchLab.Text.ToLower();
                // Where returns a lazy sequence, so the list view enumerates the current
                // LabratoryList when it reads it.
                ListviewLab.ItemsSource = LabratoryList.Where(x => x.UNIVERSAL_SERV_IDEN_TEXT.ToLower().Contains(Keyword));
            }
            else
            {
                ListviewLab.ItemsSource = null;
                ListviewLab.ItemsSource = LabratoryList;
            }
        }
        //Item tap event of listview
        private async void ListviewLab_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            //Check the network connection
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            MAIN_LAB_OBR item = e.Item as MAIN_LAB_OBR;
            //Open the modal page (sending perticular row data to other page) 
            if (Navigation.ModalStack.Count == 0)
            {
                await Navigation.PushModalAsync(new NavigationPage(new NewLabDetlPage(item)));
            }
        }
        // My Element tap event of listview
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            //Check the network connection
            if (!NetworkCheckClass.NetworkStatus())
            {
                 // The handler is synchronous, so the alert is not awaited and the method returns
                 // at once.
                 DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK); 
                return;
            }
            //Get the current listview object
            var SelectedFrame = (sender as Frame);
            //get the model object all data of the list item got this object
            var Model = SelectedFrame.BindingContext as MAIN_LAB_OBR;
            //Open the modal page (sending perticular row data to other page) 
            if (Navigation.ModalStack.Count == 0)
            {
                Navigation.PushModalAsync(new NavigationPage(new NewLabDetlPage(Model)));
            }
        }
        //Item selected event of listview
        private void ListviewLab_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            //Check the network connection
            if (!NetworkCheckClass.NetworkStatus())
            {

                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);  
                return;
            }

            // The selected row object is passed to the detail page in the same way as in the tap
            // handlers.
            MAIN_LAB_OBR item = e.SelectedItem as MAIN_LAB_OBR;
            //Open the modal page (sending perticular row data to other page) 
            if (Navigation.ModalStack.Count == 0)
            {
                Navigation.PushModalAsync(new NavigationPage(new NewLabDetlPage(item)));
            }


        }
    }
}
