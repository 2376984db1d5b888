/*
 * Shows a patient's prescriptions in a list view. The constructor checks connectivity and starts
 * GetMedications, which fetches the list for the given patient number, sets each item's arrow
 * glyph by culture and binds the list. MedicationList is shared by the later handlers: the search
 * box filters it by formulary text, and tapping an item opens a modal detail page.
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
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationPage : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        public List<V_PAHARMACY_DET> MedicationList { get; private set; }

        public MedicationPage(string PATNO, string Name)
        {
            InitializeComponent();
            this.FlowDirection = Localization.Current.FlowDirection;

            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            // Requests go through the client held by the shared HTTP service rather than one made
            // by this page.
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            if (NetworkCheckClass.NetworkStatus())
            {
                // GetMedications is async void, so the constructor returns at once and the list
                // fills in later.
                GetMedications(PATNO, Name);
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        /// <summary>
        /// Shows the loader, awaits the GET, and closes the loader before any alert or binding, on
        /// both the exception path and the response path.
        /// </summary>
        public async void GetMedications(string PATNO, string Name)
        {
            LoderClass.showloader(new MyPopupPage());
            Uri ApiUrl = new Uri(App.BaseUrl + "/api/Common/GetPrescreptions?PATNO=" + PATNO);
            lblName.Text = Name;
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(ApiUrl);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                MedicationList = JsonConvert.DeserializeObject<List<V_PAHARMACY_DET>>(await response.Content.ReadAsStringAsync());

                // With an empty result the no-record label keeps its default visibility and
                // nothing is bound.
                if (MedicationList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    foreach (var item in MedicationList)
                    {
                        // Only the exact culture name "en" gets a right chevron. Every other name,
                        // even "en-US", gets a left one.
                        item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       // Clearing the source first makes the view reload even when the same list
                       // instance is assigned again.
                       ListviewMedication.ItemsSource = null;
                       ListviewMedication.ItemsSource = MedicationList;
                   });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }

        private void SearchMedication_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SearchMedication.Text))
            {
                string Keyword = SearchMedication.Text.ToLower();
                // Both sides are lowercased, so "Para" matches "paracetamol". If the list has not
                // loaded yet, the filter gives an empty result.
                ListviewMedication.ItemsSource = (MedicationList ?? new List<V_PAHARMACY_DET>()).Where(x => x.FORMULARY.ToLower().Contains(Keyword));
            }
            else
            {
                ListviewMedication.ItemsSource = null;
                ListviewMedication.ItemsSource = MedicationList;
            }
        }

        private async void ListviewMedication_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var Item = e.Item as V_PAHARMACY_DET;
            // Pushing only when no modal is open keeps a quick second tap from stacking another
            // detail page.
            if (Navigation.ModalStack.Count == 0)
            { 
                await Navigation.PushModalAsync(new NavigationPage(new MedicationDetailedPage(Item)));              
            }
        }
    }
}
