/*
 * Drives a tabbed medication refill screen for one patient. It loads the patient's past refill
 * orders, the refillable prescriptions and the lookup lists for location, city, pickup place,
 * primary care and collection date from the web API, then decides whether the place-order button
 * may be used. The constructor starts each loader without awaiting it, so their requests overlap
 * and can finish in any order, and each shows and closes the loader popup around its own call.
 * Picker and checkbox handlers reset the selection, reload prescriptions for the chosen location
 * through Load_Refill, and then call EnableOrderButton, which rereads every control.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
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
    public partial class RefillMasterPage : TabbedPage
    {
        /// <summary>
        /// Orders shown in ListviewRefillOrder; it stays null until GetRefillOrderList gets a
        /// successful response.
        /// </summary>
        public List<MEDICATION_REFILL_ORDER_Info> RefillStatusList { get; private set; }
        public List<INSIDEOUTSIDELOCATION> LocationList { get; private set; }
        public List<LOOKUP_CITY_OM> LookupCityList { get; private set; }
        /// <summary>
        /// Backs PickerPrimarycare and is filled by BindPrimaryCare from MASTER_LOC=2, so
        /// SelectedIndex values from that picker are looked up here.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PickupLocationList { get; private set; }
        /// <summary>
        /// Backs PickerPickupLocation and is filled by BindPickUpPlace from MASTER_LOC=0; the
        /// pickup handlers and EnableOrderButton index it with that picker's SelectedIndex.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PrimarycareList { get; private set; }
        public List<OP_RX_DETL> RefillList { get; private set; }
        public ServerDatesandTime _ServerDatesandTime { get; private set; }
        public string PATNO { get; private set; }
        public List<MEDICATION_REFILL_ORDER_Info> ProcessedRefillStatusList { get; private set; }
        /// <summary>
        /// Prescriptions returned by the latest Load_Refill call; each reload replaces the whole
        /// collection with fresh items whose IsChecked is false.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL> LifeDemandList { get; set; }
        /// <summary>
        /// Prescriptions the user has checked; EnableOrderButton requires at least one before
        /// anything else is considered.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL> selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// Takes the shared HttpClient and cookie container from the platform service, shows the
        /// patient's name, and fills every list and picker when a connection is available.
        /// </summary>
        public RefillMasterPage(string PatNo, string Name)
        {
            InitializeComponent();
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // The button starts disabled, and only EnableOrderButton turns it on.
            PlaceOrder.IsEnabled = false;
            selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
            lblName.Text = Name;
            PATNO = PatNo;
            // The connection is checked once here; with no connection nothing is requested and
            // only the alert is shown.
            if (NetworkCheckClass.NetworkStatus())
            {
                GetRefillOrderList(PatNo);
                BindRefillLocation();
                BindRefillCity();
                BindPickUpPlace();
                BindPrimaryCare();
                BindCollectionDate();
                // An empty LOCATION loads prescriptions before any pickup place has been chosen.
                Load_Refill(PATNO, "");
            }
            else
            {
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            var currentPage = ((TabbedPage)(sender)).CurrentPage;
            if (currentPage.Title.Contains(Messages.RefillOrder))
            {

            }
        }

        /// <summary>
        /// Fetches the patient's refill orders, binds them to ListviewRefillOrder, and reports
        /// connection, request or status failures with an alert.
        /// </summary>
        public async void GetRefillOrderList(string PATNO)
        {
            if(!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Refill/MEDICATION_REFILL_ORDER?PATNO=" + PATNO);
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                // The popup is closed on every exit path, so a failed request does not leave it on
                // screen.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string data = await response.Content.ReadAsStringAsync();
                RefillStatusList = JsonConvert.DeserializeObject<List<MEDICATION_REFILL_ORDER_Info>>(data);
                // An empty result leaves whatever the ListView already shows.
                if (RefillStatusList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Clearing to null first makes the ListView rebind even when the new list
                        // is assigned in the same way as before.
                        ListviewRefillOrder.ItemsSource = null;
                        ListviewRefillOrder.ItemsSource = RefillStatusList;
                    });

                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        private void ListviewRefillOrder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private async void ListviewRefillOrder_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MEDICATION_REFILL_ORDER_Info order = e.Item as MEDICATION_REFILL_ORDER_Info;
            // Opens the status page for the tapped order, passing the bound item through as it
            // stands.
            await Navigation.PushAsync(new RefillOrderStatus(order));
        }

        private void SearchRefillOrder_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Builds the two fixed location choices locally, without a request. EnableOrderButton
        /// matches these entries by LocationName, not by LocationValue.
        /// </summary>
        public void BindRefillLocation()
        {
            LocationList = new List<INSIDEOUTSIDELOCATION>()
            {
                new INSIDEOUTSIDELOCATION(){ LocationValue="1",LocationName = Messages.InSideRiyadh},
                new INSIDEOUTSIDELOCATION(){ LocationValue="2",LocationName = Messages.OutSideRiyadh}
            };
            this.PickerLocation.ItemsSource = this.LocationList;
        }

        /// <summary>
        /// Loads the city list for PickeSamsaCity, which EnableOrderButton requires for the outside
        /// branch.
        /// </summary>
        public async void BindRefillCity()
        {            
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Refill/getLOOKUP_CITY");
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
                string data = await response.Content.ReadAsStringAsync();
                LookupCityList = JsonConvert.DeserializeObject<List<LOOKUP_CITY_OM>>(data);
                if (LookupCityList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Any culture whose name is not exactly "en" switches the display to the
                        // CITY_ARAB property; otherwise the picker keeps its current display
                        // binding.
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickeSamsaCity.ItemDisplayBinding = new Binding("CITY_ARAB");
                        }
                        this.PickeSamsaCity.ItemsSource = this.LookupCityList;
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
        /// Loads the pickup places into PickerPickupLocation. Unlike most other loaders, a thrown
        /// request or a non-success status shows no alert here, and the picker just stays empty.
        /// </summary>
        public async void BindPickUpPlace()
        {
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Refill/getUser_Location?MASTER_LOC=0");
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string data = await response.Content.ReadAsStringAsync();
                PrimarycareList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(data);
                if (PrimarycareList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            // The same culture rule as the city picker, showing LOC_ARDESC
                            // instead.
                            PickerPickupLocation.ItemDisplayBinding = new Binding("LOC_ARDESC");
                        }
                        this.PickerPickupLocation.ItemsSource = this.PrimarycareList;
                    });
                }
            }
        }

        /// <summary>
        /// Loads the primary care choices into PickerPrimarycare; this picker only becomes visible
        /// after a pickup place with LOC_ID "2" is chosen.
        /// </summary>
        public async void BindPrimaryCare()
        {
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Refill/getUser_Location?MASTER_LOC=2");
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
                string data = await response.Content.ReadAsStringAsync();
                PickupLocationList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(data);
                if (PickupLocationList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickerPrimarycare.ItemDisplayBinding = new Binding("LOC_ARDESC");
                        }
                        this.PickerPrimarycare.ItemsSource = this.PickupLocationList;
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
        /// Limits CollectionDate to the server's refill window. On failure the picker keeps its
        /// existing limits, and no alert is shown.
        /// </summary>
        public async void BindCollectionDate()
        {
            LoderClass.showloader(new MyPopupPage());
            Uri uri = new Uri(App.BaseUrl + "/api/Common/ServerTimeDetails");
            HttpResponseMessage response;
            try
            {
                response = await Apiclient.GetAsync(uri);
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                return;
            }
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                string data = await response.Content.ReadAsStringAsync();
                _ServerDatesandTime = JsonConvert.DeserializeObject<ServerDatesandTime>(data);
                if (_ServerDatesandTime != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // .Value requires both RefillStartDate and RefillNextDate to be present in
                        // the response; a missing one throws inside the main-thread callback.
                        CollectionDate.MinimumDate = _ServerDatesandTime.RefillStartDate.Value;
                        CollectionDate.MaximumDate = _ServerDatesandTime.RefillNextDate.Value;
                    });
                }
            }
        }

        /// <summary>
        /// Loads the refillable prescriptions for the patient at LOCATION and marks which rows can
        /// be checked. It also toggles the header frame and the no-medication frame to match the
        /// result.
        /// </summary>
        public async void Load_Refill(string PATNO, string LOCATION)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            try
            {
                // Both frames are hidden before the request, so neither shows while loading or
                // after a failure.
                FrameNoMedication.IsVisible = false;
                FrameRefillHeader.IsVisible = false;
                LoderClass.showloader(new MyPopupPage());
                // PATNO and LOCATION are appended as they are, so an empty LOCATION sends an empty
                // query value.
                var uri = new Uri(App.BaseUrl + "/api/Common/GET_JALLAZA_REFILL_ORDER?PATNUM=" + PATNO + "&LOCATION=" + LOCATION);
                var response = await Apiclient.GetAsync(uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    string data = await response.Content.ReadAsStringAsync();
                    LifeDemandList = JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>>(data);
                    if (LifeDemandList.Count > 0)
                    {
                        foreach (var item in LifeDemandList)
                        {
                            // Every row is reset first, so ticks from an earlier load never carry
                            // over.
                            item.IsCheckboxEnabled = true;
                            item.IsChecked = false;
                            // Only rows whose REFILLVALIDITY is exactly "Valid" stay selectable;
                            // any other value, including null, disables the checkbox and greys the
                            // row.
                            if (item.REFILLVALIDITY != "Valid")
                            {
                                item.IsCheckboxEnabled = false;
                                item.Color = "Silver";
                            }
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            FrameRefillHeader.IsVisible = true;
                        });
                    }
                    else
                    {
                        // The empty collection is still bound so old rows disappear, and the
                        // no-medication frame replaces the header.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            FrameNoMedication.IsVisible = true;
                            FrameRefillHeader.IsVisible = false;
                        });

                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                    return;
                }
            }
            catch (Exception ex)
            {
                // The exception is only turned into text and discarded; the user sees the generic
                // error.
                ex.ToString();
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                return;
            }
        }

        /// <summary>
        /// Clears the selection and then switches the visible fields for the chosen location before
        /// rechecking the button.
        /// </summary>
        private void PickerLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
            // This compares the picker's displayed text; any text other than "Inside Riyadh" takes
            // the outside branch.
            if (PickerLocation.Items[PickerLocation.SelectedIndex] == "Inside Riyadh")
            {
                VisibilityInsideRiyadh();
            }
            else
            {
                VisibilityOutsideRiyadh();
            }
            EnableOrderButton();
        }

        private void PickerPickupLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means no selection, as after the picker has been cleared, and then nothing is
            // reloaded.
            if (PickerPickupLocation.SelectedIndex != -1)
            {
                PickerPrimarycare.IsVisible = false;
                // For example, choosing a place with LOC_ID "2" shows PickerPrimarycare with
                // nothing selected, then reloads prescriptions for "2"; any other id hides
                // PickerPrimarycare and loads for that id.
                string Location = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID;
                if (Location == "2")
                {
                    PickerPrimarycare.IsVisible = true;
                    // Clearing the selection here can raise PickerPrimarycare's own change event,
                    // which its handler skips because of its -1 check.
                    PickerPrimarycare.SelectedIndex = -1;
                }
                selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
                Load_Refill(this.PATNO, Location);
                // This runs before the unawaited Load_Refill finishes, and the emptied
                // selectedList keeps the button off.
                EnableOrderButton();
            }
        }

        private void PickerPrimarycare_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerPrimarycare.SelectedIndex != -1)
            {
                // The two lists are indexed by their own pickers' SelectedIndex values.
                string primaryCareLocId = PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID;
                string pickupLocId = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID;
                selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
                // A primary care LOC_ID of "9" loads prescriptions for "9"; any other id, such as
                // "5", loads for the pickup place's id instead.
                if (primaryCareLocId == "9")
                {
                    Load_Refill(this.PATNO, primaryCareLocId);
                }
                else
                {
                    Load_Refill(this.PATNO, pickupLocId);
                }
                EnableOrderButton();
            }
        }

        /// <summary>
        /// A city choice only matters for the outside branch of EnableOrderButton.
        /// </summary>
        private void PickeSamsaCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }

        private void CollectionDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            EnableOrderButton();
        }

        /// <summary>
        /// Rebuilds the selection from the IsChecked flags of every loaded prescription, so
        /// checking or unchecking any row gives a complete, up-to-date list.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>();
            selectedList = new System.Collections.ObjectModel.ObservableCollection<OP_RX_DETL>(LifeDemandList.Where(x => x.IsChecked).ToList());
            // With nothing checked, the button stays disabled and EnableOrderButton is not called.
            PlaceOrder.IsEnabled = false;
            if (selectedList.Count > 0)
            {
                EnableOrderButton();
            }
        }

        /// <summary>
        /// Recomputes the button state from the current controls. It disables the button first so
        /// that every early return leaves it off. Inside: a pickup place is required,
        /// PickerPrimarycare too when that place's LOC_ID is "2", and both mobile fields must pass
        /// IsMobile_Valid. Outside: a city is required, plus both mobile fields.
        /// </summary>
        public void EnableOrderButton()
        {
            PlaceOrder.IsEnabled = false;
            if (PickerLocation.SelectedIndex == -1)
                return;
            else
            {
                if (selectedList.Count > 0)
                {
                    // For example, Inside with pickup LOC_ID "3", one checked row and both numbers
                    // valid enables the button; with LOC_ID "2" it also needs a primary care
                    // choice.
                    if (LocationList[PickerLocation.SelectedIndex].LocationName == "Inside Riyadh")
                    {
                        if (PickerPickupLocation.SelectedIndex == -1)
                        {
                            return;
                        }
                        if (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString() == "2")
                        {
                            if (PickerPrimarycare.SelectedIndex != -1)
                            {
                                if (IsMobile_Valid(TxtMob1.Text)&& IsMobile_Valid(TxtMob2.Text))
                                {
                                    PlaceOrder.IsEnabled = true;
                                }
                            }
                        }
                        else
                        {
                            if (IsMobile_Valid(TxtMob1.Text) && IsMobile_Valid(TxtMob2.Text))
                            {
                                PlaceOrder.IsEnabled = true;
                            }
                        }
                    }

                    // This is a separate check rather than an else, but a LocationName cannot
                    // equal both strings, so at most one branch can enable the button.
                    if (LocationList[PickerLocation.SelectedIndex].LocationName == "Outside Riyadh")
                    {
                        if (PickeSamsaCity.SelectedIndex != -1)
                        {
                            if (IsMobile_Valid(TxtMob1.Text) && IsMobile_Valid(TxtMob2.Text))
                            {
                                PlaceOrder.IsEnabled = true;
                            }
                        }
                    }
                }
            }
        }

    }
}
