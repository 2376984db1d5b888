/*
 * Loads a patient's pharmacy medications and lists them newest order first, with search and
 * drill-down to a detail page. The constructor takes the shared HTTP client from the dependency
 * service and, if the network check passes, fills the list either from embedded JSON (when
 * App.IsDummyPat is set) or from the API. Both loaders set MedicationList, which search filtering
 * and item selection then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using PelriNo.CommonClass;
using PelriNo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationPageCer : ContentPage
    {
        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// Holds the full unfiltered list, so search always filters from it. It stays null until a
        /// load finishes, and the search handler checks for that.
        /// </summary>
        public List<PharmacyMedication> MedicationList { get; private set; }
        public MedicationPageCer(string PATNO, string Name)
        {
            InitializeComponent();
            FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Without a connection, only an alert is shown, and MedicationList stays null.
            if (NetworkCheckClass.NetworkStatus())
            {
                #region debugging
                

                if (App.IsDummyPat)
                {
                    GetMedicationsDummy(PATNO, Name);
                }
                else
                {
                    GetMedications(PATNO, Name);
                }


                #endregion

            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        public void GetMedicationsDummy(string PATNO, string Name)
        {
            lblName.Text = Name;
            var content = Constants.MedicationRabet;
            MedicationList = JsonConvert.DeserializeObject<List<PharmacyMedication>>(content);
            lblNoRecord.IsVisible = false;
            foreach (var item in MedicationList)
            {
                // Each item gets a culture-based chevron: "en" gets a right chevron, and any other
                // culture, such as "ar", gets a left one.
                item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clears the old binding before assigning the newly sorted sequence.
                ListviewMedication.ItemsSource = null;
                ListviewMedication.ItemsSource = MedicationList.OrderByDescending(x => x.ORDER_DATE);
            });
        }
        public async void GetMedications(string PATNO, string Name)
        {
            // The loader opens before the request and is closed on both the exception path and the
            // response path.
            LoderClass.showloader(new MyPopupPage());
            var uri = new Uri(App.BaseUrl + "/api/Common/Get_Pharmacy_Medication?PATNO=" + PATNO);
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
            // A non-success status skips parsing and shows a connection error instead.
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                MedicationList = JsonConvert.DeserializeObject<List<PharmacyMedication>>(content);
                // For an empty list, the no-record label and the list are left as they were.
                if (MedicationList.Count > 0)
                {
                    lblNoRecord.IsVisible = false;
                    foreach (var item in MedicationList)
                    {
                        item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListviewMedication.ItemsSource = null;
                        // Sorts by ORDER_DATE descending, so an order dated later shows above an
                        // earlier one.
                        ListviewMedication.ItemsSource = MedicationList.OrderByDescending(x => x.ORDER_DATE);
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.connectionErrorDescr, Messages.OK);
            }
        }
        void SearchMedication_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty search text, or no data yet, falls through to show the whole list.
            if (MedicationList != null && !string.IsNullOrEmpty(SearchMedication.Text))
            {
                string Keyword = SearchMedication.Text.ToLower();
                // Lowercases both sides for a case-insensitive substring match on APPROVED, so
                // "para" matches "Paracetamol". The result keeps MedicationList's stored order and
                // is not re-sorted by date.
                ListviewMedication.ItemsSource = MedicationList.Where(x => x.APPROVED.ToLower().Contains(Keyword));
            }
            else
            {
                ListviewMedication.ItemsSource = null;
                // Restores the full list in its stored order, not the date-sorted order used at
                // load.
                ListviewMedication.ItemsSource = MedicationList;
            }
        }
        private async void ListviewMedication_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Opening the detail page needs a connection, so it is checked before navigating.
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            var item = e.Item as PharmacyMedication;
            // Opens the detail page modally, inside its own NavigationPage.
            await Navigation.PushModalAsync(new NavigationPage(new MedicationDetailedPageCer(item)));
        }
    }
}
