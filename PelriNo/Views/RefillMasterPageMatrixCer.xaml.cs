/*
 * Shows one patient's medication refills across tabs, loading lookups, past orders and refillable
 * medicines from JSON endpoints under App.BaseUrl through the shared HttpClient. When the network
 * is up, the constructor starts several async void loaders without awaiting them, so they run side
 * by side and may finish in any order. Each loader deserializes with Newtonsoft.Json and binds its
 * result to a picker or list on the main thread. BindPickUpPlace chains into BindPrimaryCare,
 * which calls Load_Refill again. Picker, date and checkbox handlers all end in EnableOrderButton,
 * and the checkbox handler keeps selectedList as the ticked subset of LifeDemandList.
 */
using static FontAwesome;
using Newtonsoft.Json;
using PelriNo.CommonClass;
using PelriNo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefillMasterPageMatrixCer : TabbedPage
    {
        /// <summary>
        /// Filled by BindCollectionDate; its RefillStartDate is the base from which the collection
        /// date window is worked out.
        /// </summary>
        public ServerDatesandTime _ServerDatesandTime { get; private set; }
        /// <summary>
        /// Holds the MASTER_LOC=0 locations bound to PickerPickupLocation, and is indexed by that
        /// picker's SelectedIndex, so its order must match the picker's items.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PrimarycareList { get; private set; }
        /// <summary>
        /// Null until GetRefillOrderList succeeds, then sorted newest REQUEST_ID first; the search
        /// handler filters this list rather than the view.
        /// </summary>
        public List<MEDICATION_REFILL_ORDER_Info> RefillStatusList { get; private set; }
        public List<PharmacyMedication> Refill_Order_Detls { get; private set; }
        /// <summary>
        /// Replaced with a new collection on every successful Load_Refill, so any earlier ticks are
        /// lost when the list reloads.
        /// </summary>
        public ObservableCollection<PharmacyMedication> LifeDemandList { get; set; }
        /// <summary>
        /// Recomputed on every checkbox change as the items of LifeDemandList whose IsChecked is
        /// true.
        /// </summary>
        private ObservableCollection<PharmacyMedication> selectedList = new ObservableCollection<PharmacyMedication>();
        public List<INSIDEOUTSIDELOCATION> LocationList { get; private set; }
        /// <summary>
        /// Despite the name, holds the MASTER_LOC=2 response, deserialized separately from
        /// PickupLocationList so the two lists share no item objects.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PickupLocationListAll { get; private set; }
        public List<MEDICATION_PICKUP_LOCATION> PrimarycareListAll { get; private set; }
        public List<LOOKUP_CITY_OM> LookupCityList { get; private set; }
        public List<MEDICATION_PICKUP_LOCATION> PickupLocationList { get; private set; }
        public string PATNO { get; private set; }
        /// <summary>
        /// Cookies and Apiclient come from IHttpClientService, so every request here goes through
        /// the app's shared client.
        /// </summary>
        CookieContainer Cookies;
        HttpClient Apiclient;
        /// <summary>
        /// Gets the HTTP services before InitializeComponent, then sets up the controls, keeping
        /// PlaceOrder disabled until a medicine is ticked and the form passes EnableOrderButton.
        /// </summary>
        public RefillMasterPageMatrixCer(string PatNo, string Name)
        {
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            InitializeComponent();
            PlaceOrder.IsEnabled = false;
            lblName.Text = Name;
            PATNO = PatNo;
            TxtMob1.Text = App.MOBNO;
            FrameNoMedication.IsVisible = false;
            FrameRefillHeader.IsVisible = false;

            // None of these calls are awaited, so all requests start before any ends; Load_Refill
            // runs here and again from BindPrimaryCare, so the medicine list may be fetched twice.
            if (NetworkCheckClass.NetworkStatus())
            {
                BindPickUpPlace();
                GetRefillOrderList(PATNO);
                Load_Refill(PATNO, "");
                BindCollectionDate();
                BindRefillCity();
                BindRefillLocation();

                // Posted to the main thread because a constructor cannot await, and the alert must
                // be shown from the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!await IsRefillTiming())
                    {
                        await DisplayAlert(Messages.AlertMessage, Messages.RefillTimeC, Messages.OK);
                    }
                });
            }
            else
            {
                // Offline, only the alert is shown and no data is loaded; the alert's task is not
                // awaited.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }


        #region tabbed page events
        /// <summary>
        /// Repeats the refill timing check whenever the current tab's title contains
        /// Messages.RefillOrder, so it depends on the tab title text holding that localized string.
        /// </summary>
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            if (((TabbedPage)sender).CurrentPage.Title.Contains(Messages.RefillOrder))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (!await IsRefillTiming())
                        {
                        await DisplayAlert(Messages.AlertMessage, Messages.RefillTimeC, Messages.OK);
                    }
                });
            }
        }

        #endregion tabbed page events
        #region API call to fetch refill order list for that particular patient
        /// <summary>
        /// The parameter hides the PATNO property. The method shows the loader, GETs the patient's
        /// orders, closes the loader, and on success sorts the orders, sets their arrow icons and
        /// rebinds the list.
        /// </summary>
        public async void GetRefillOrderList(string PATNO)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
            else
            {
                try
                {
                LoderClass.showloader(new MyPopupPage());
                var Uri = new Uri(App.BaseUrl + "/api/Refill/MEDICATION_REFILL_ORDER?PATNO=" + PATNO);
                HttpResponseMessage response = await Apiclient.GetAsync(Uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var Response = await response.Content.ReadAsStringAsync();
                    RefillStatusList = JsonConvert.DeserializeObject<List<MEDICATION_REFILL_ORDER_Info>>(Response);
                    // Newest request first, e.g. REQUEST_IDs 12, 40, 7 become 40, 12, 7.
                    RefillStatusList = RefillStatusList.OrderByDescending(s => s.REQUEST_ID).ToList();
                    foreach (var item in RefillStatusList)
                    {
                        // Right chevron for the "en" culture, left chevron otherwise, so the arrow
                        // follows the reading direction.
                        item.ARROW_DIR = Messages.Culture.ToString() == "en" ? Solid.Chevron_Right : Solid.Chevron_Left;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // An empty result shows Messages.BlankData as the list header in place of
                        // rows.
                        ListviewRefillOrder.Header = RefillStatusList.Count > 0 ? "" : Messages.BlankData;
                        // Clearing ItemsSource first makes the ListView rebind even when it is
                        // given the same list instance again.
                        ListviewRefillOrder.ItemsSource = null;
                        ListviewRefillOrder.ItemsSource = RefillStatusList;
                    });
                }
                else
                {
                    // The loader was already closed after GetAsync, so this is a second close
                    // before the error alert.
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
                }
                catch (Exception)
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
        }


        #endregion API call to fetch refill order list for that particular patient
        #region search the refill order list based on request id
        /// <summary>
        /// Matches the typed text as a substring of the request number's digits, e.g. "12" matches
        /// 12, 412 and 1203; an empty box restores the full sorted list.
        /// </summary>
        private void SearchRefillOrder_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SearchRefillOrder.Text))
            {
                string Keyword = SearchRefillOrder.Text;
                // Where gives a lazy sequence over RefillStatusList, so the view reads the filter
                // each time it enumerates.
                ListviewRefillOrder.ItemsSource = RefillStatusList?.Where(x => x.REQUEST_ID.Value.ToString().Contains(Keyword));
            }
            else
            {
                ListviewRefillOrder.ItemsSource = null;
                ListviewRefillOrder.ItemsSource = RefillStatusList;
            }
        }
        #endregion search the refill order list based on request id
        #region order status
        /// <summary>
        /// Opens the status page for the tapped order, passing the MEDICATION_REFILL_ORDER_Info
        /// object from the list.
        /// </summary>
        private async void ListviewRefillOrder_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as MEDICATION_REFILL_ORDER_Info;
            await Navigation.PushAsync(new RefillOrderStatus(item));
        }
        #endregion order status
        #region bind riyadh LookUp
        /// <summary>
        /// Builds a one-item list with LocationValue "1", so the location picker offers only the
        /// Messages.InSideRiyadh choice.
        /// </summary>
        public void BindRefillLocation()
        {
            LocationList = new List<INSIDEOUTSIDELOCATION> {
                new INSIDEOUTSIDELOCATION { LocationValue = "1", LocationName = Messages.InSideRiyadh }
            };

            PickerLocation.ItemsSource = null;
            PickerLocation.ItemsSource = LocationList;
            PickerLocation.Unfocus();
        }
        #endregion bind riyadh LookUp
        #region bind city
        /// <summary>
        /// Loads the city lookup; outside the "en" culture the picker shows CITY_ARAB, and if the
        /// list comes back empty the picker is left unbound.
        /// </summary>
        public async void BindRefillCity()
        {
            try
            {
            LoderClass.showloader(new MyPopupPage());
            var Uri = new Uri(App.BaseUrl + "/api/Refill/getLOOKUP_CITY");
            HttpResponseMessage response = await Apiclient.GetAsync(Uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var Response = await response.Content.ReadAsStringAsync();
                LookupCityList = JsonConvert.DeserializeObject<List<LOOKUP_CITY_OM>>(Response);
                if (LookupCityList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Only non-"en" cultures get a display binding set here; for "en" whatever
                        // display binding the picker already has stays in place.
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickeSamsaCity.ItemDisplayBinding = new Binding("CITY_ARAB");
                        }
                        PickeSamsaCity.ItemsSource = null;
                        PickeSamsaCity.ItemsSource = LookupCityList;
                        PickeSamsaCity.Unfocus();
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        #endregion bind city
        #region bind refill place 
        /// <summary>
        /// Loads MASTER_LOC=0 locations into PickerPickupLocation, using LOC_ARDESC for display
        /// outside the "en" culture; on an exception it shows the exception's own message.
        /// </summary>
        public async void BindPickUpPlace()
        {
            try
            {
                LoderClass.showloader(new MyPopupPage());
                var Uri = new Uri(App.BaseUrl + "/api/Refill/getUser_Location?MASTER_LOC=0");
                HttpResponseMessage response = await Apiclient.GetAsync(Uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var Response = await response.Content.ReadAsStringAsync();
                    // The same JSON is deserialized twice so PrimarycareListAll and
                    // PrimarycareList hold separate object instances.
                    PrimarycareListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(Response);
                    PrimarycareList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(Response);
                    if (PrimarycareList.Count > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                            {
                                PickerPickupLocation.ItemDisplayBinding = new Binding("LOC_ARDESC");
                            }
                            PickerPickupLocation.ItemsSource = null;
                            PickerPickupLocation.ItemsSource = PrimarycareList;
                            PickerPickupLocation.Unfocus();
                            // Runs only after the pickup list has been bound on the main thread,
                            // so the MASTER_LOC=2 request always follows a non-empty MASTER_LOC=0
                            // result.
                            BindPrimaryCare();
                        });
                    }
                }
                else
                {
                    LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(Messages.AlertMessage, ex.Message, Messages.OK);
            }

        }
        /// <summary>
        /// Loads MASTER_LOC=2 locations into PickerPrimarycare, which stays hidden until the pickup
        /// location with LOC_ID "2" is chosen.
        /// </summary>
        public async void BindPrimaryCare()
        {
            try
            {
            LoderClass.showloader(new MyPopupPage());
            var Uri = new Uri(App.BaseUrl + "/api/Refill/getUser_Location?MASTER_LOC=2");
            HttpResponseMessage response = await Apiclient.GetAsync(Uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var Response = await response.Content.ReadAsStringAsync();
                PickupLocationListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(Response);
                PickupLocationList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(Response);
                if (PickupLocationList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickerPrimarycare.ItemDisplayBinding = new Binding("LOC_ARDESC");
                        }
                        PickerPrimarycare.ItemsSource = null;
                        PickerPrimarycare.ItemsSource = PickupLocationList;
                        PickerPrimarycare.Unfocus();
                        // Reloads the refillable medicines after this picker is bound, which
                        // resets every item's IsChecked and rebuilds LifeDemandList.
                        Load_Refill(PATNO, "");
                    });
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }

        }
        #endregion bind refill place
        #region collection calender
        /// <summary>
        /// Sets the DatePicker window from the server's RefillStartDate: the earliest date is the
        /// next day, moved off a Friday or Saturday, and the latest is two days after that, moved
        /// off a Friday or Saturday the same way.
        /// </summary>
        public async void BindCollectionDate()
        {
            DateTime mindate, maxdate;
            try
            {
            LoderClass.showloader(new MyPopupPage());
            var Uri = new Uri(App.BaseUrl + "/api/Common/ServerTimeDetails");
            HttpResponseMessage response = await Apiclient.GetAsync(Uri);
            LoderClass.closeloader(new MyPopupPage());
            if (response.IsSuccessStatusCode)
            {
                var Response = await response.Content.ReadAsStringAsync();
                _ServerDatesandTime = JsonConvert.DeserializeObject<ServerDatesandTime>(Response);
                if (_ServerDatesandTime != null)
                {
                    // The cast assumes RefillStartDate has a value; .Date below drops the time so
                    // the window starts at midnight.
                    mindate = (DateTime)_ServerDatesandTime.RefillStartDate;
                    mindate = mindate.Date.AddDays(1);

                    // DayOfWeek.ToString() gives the English enum name in any culture, so these
                    // string checks hold in Arabic too. Example: a Thursday start gives Friday,
                    // moved 2 days to Sunday, with a latest date of Tuesday.
                    if (mindate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        mindate = mindate.AddDays(2);
                    }
                    else if (mindate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        mindate = mindate.AddDays(1);
                    }
                    // Example: a Wednesday start gives a Thursday minimum; two days on is
                    // Saturday, moved 1 day, so the latest date is Sunday.
                    maxdate = mindate.AddDays(2);
                    if (maxdate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        maxdate = maxdate.AddDays(2);
                    }
                    else if (maxdate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        maxdate = maxdate.AddDays(1);
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CollectionDate.MinimumDate = mindate;
                        CollectionDate.MaximumDate = maxdate;
                    });
                }
            }
            else
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        #endregion collection calender
        #region Binding refill medication
        /// <summary>
        /// Fetches the patient's refillable medicines, sorts them by START_DATE newest first and
        /// binds them to lDemandView, switching between the header frame and the no-medication
        /// frame.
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
                LoderClass.showloader(new MyPopupPage());
                var Uri = new Uri(App.BaseUrl + "/api/Common/Get_Pharmacy_Medication_Refill?patno=" + PATNO);
                HttpResponseMessage response = await Apiclient.GetAsync(Uri);
                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    var Response = await response.Content.ReadAsStringAsync();
                    Refill_Order_Detls = JsonConvert.DeserializeObject<List<PharmacyMedication>>(Response);
                    Refill_Order_Detls = Refill_Order_Detls.OrderByDescending(s => s.START_DATE).ToList();
                    LifeDemandList = new ObservableCollection<PharmacyMedication>(Refill_Order_Detls);
                    if (LifeDemandList.Count > 0)
                    {
                        foreach (var item in LifeDemandList)
                        {
                            // Every row starts enabled through the template's ISVALIDREFILL
                            // binding and unticked, whatever was ticked before the reload.
                            item.ISVALIDREFILL = true;
                            item.IsChecked = false;
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            // Sizes the list at 50 units per row, e.g. 4 medicines give a height
                            // of 200.
                            lDemandView.HeightRequest = (50 * LifeDemandList.Count);
                            FrameRefillHeader.IsVisible = true;
                            FrameNoMedication.IsVisible = false;
                        });
                    }
                    else
                    {
                        // With no medicines, the empty collection is still bound and only the
                        // no-medication frame is shown.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            FrameNoMedication.IsVisible = true;
                            FrameRefillHeader.IsVisible = false;
                        });
                    }
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }
        #endregion Binding refill medication
        #region hide show
        /// <summary>
        /// Chooses the layout by comparing the selected item's display text with
        /// Messages.InSideRiyadh, so the picker text must equal that localized string.
        /// </summary>
        private void PickerLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerLocation.Items[PickerLocation.SelectedIndex] == Messages.InSideRiyadh)
            {
                VisibilityInsideRiyadh();
            }
            else
            {
                VisibilityOutsideRiyadh();

            }
            EnableOrderButton();
            PickerLocation.Unfocus();
        }
        private void PickerPickupLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and that case is skipped.
            if (PickerPickupLocation.SelectedIndex != -1)
            {
                PickerPrimarycare.IsVisible = false;
                // Only the location whose LOC_ID is "2" reveals the primary care picker, with its
                // earlier choice cleared; any other choice hides it.
                if (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID == "2")
                {
                    PickerPrimarycare.IsVisible = true;
                    PickerPrimarycare.SelectedIndex = -1;
                }
                EnableOrderButton();
                PickerPickupLocation.Unfocus();
            }
        }
        private void PickerPrimarycare_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
            PickerPrimarycare.Unfocus();
        }
        private void PickeSamsaCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }
        /// <summary>
        /// Rejects Friday and Saturday collection dates by putting back the previous date before
        /// showing the alert, then rechecks the order button.
        /// </summary>
        private async void CollectionDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (e.NewDate.DayOfWeek.ToString().ToUpper() == "FRIDAY" || e.NewDate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
            {
                CollectionDate.Date = e.OldDate;
                await DisplayAlert(Messages.AlertMessage, Messages.CollectionDateMsg, Messages.OK);
            }
            EnableOrderButton();
        }
        #endregion hide show
        #region validate order
        /// <summary>
        /// Rebuilds selectedList from LifeDemandList, whose IsChecked values come from the
        /// checkboxes' TwoWay binding. The button is disabled first and re-enabled only through
        /// EnableOrderButton while at least one item is ticked, so unticking the last item leaves
        /// it disabled.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var result = LifeDemandList.Where(x => x.IsChecked == true).ToList();
            selectedList = new ObservableCollection<PharmacyMedication>(result);
            PlaceOrder.IsEnabled = false;
            if (selectedList.Count > 0)
            {
                EnableOrderButton();
            }
        }
        #endregion validate order

        /// <summary>
        /// Builds a four-column row: column 0 holds a bold label bound to APPROVED, column 3 a
        /// checkbox, and columns 1 and 2 are left empty.
        /// </summary>
        private DataTemplate CreateRefillItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid { Padding = 1 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var stackLayout = new StackLayout
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(stackLayout, 0);
                var lbl = new Label { FontSize = 14 };
                lbl.HorizontalOptions = LayoutOptions.StartAndExpand;
                lbl.FontAttributes = FontAttributes.Bold;
                lbl.VerticalOptions = LayoutOptions.FillAndExpand;
                lbl.TextColor = Color.Black;
                lbl.SetBinding(Label.TextProperty, "APPROVED");
                stackLayout.Children.Add(lbl);

                grid.Children.Add(stackLayout);
                var stackLayout2 = new StackLayout
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var checkBox = new CheckBox { Color = Color.SeaGreen };
                // TwoWay writes each tick back to the item's IsChecked, which
                // CheckBox_CheckedChanged reads when it rebuilds selectedList.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
                // ISVALIDREFILL, set true for every item by Load_Refill, controls whether the
                // row's checkbox can be ticked.
                checkBox.SetBinding(VisualElement.IsEnabledProperty, "ISVALIDREFILL");

                Grid.SetColumn(stackLayout2, 3);
                stackLayout2.Children.Add(checkBox);
                grid.Children.Add(stackLayout2);

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        IsVisible = true,
                        BackgroundColor = Color.White,
                        Orientation = StackOrientation.Vertical,
                        Children = { grid }
                    }
                };
            });
        }

        /// <summary>
        /// Only builds the controls; no data is loaded and PATNO stays null, unlike the
        /// two-argument constructor.
        /// </summary>
        public RefillMasterPageMatrixCer()
        {
            InitializeComponent();
        }
    }
}
