/*
 * Runs a tabbed refill screen for one patient. One tab lists past refill orders, newest first,
 * with a search box; the other lets the user tick medications, choose inside or outside Riyadh, a
 * pickup place or a city, a collection date and two mobile numbers, then submit. If the network is
 * up, the constructor starts several async loaders without awaiting them. The pickup-place loader
 * chains into the primary-care loader, then the medication loader, which filters both pickup
 * pickers. Every input handler ends in EnableOrderButton, and pickers are read back by index into
 * the lists bound to them.
 */
using PelriNo.CommonClass;
using PelriNo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrix : TabbedPage
    {
        /// <summary>
        /// Server date details; only RefillStartDate is read here, to bound the collection-date
        /// picker.
        /// </summary>
        public ServerDatesandTime _ServerDatesandTime { get; private set; }
        /// <summary>
        /// Full order history, sorted by REQUEST_ID descending. The search box filters a copy of it
        /// and never replaces it, so clearing the search restores every order.
        /// </summary>
        public List<MEDICATION_REFILL_ORDER_Info> RefillStatusList { get; private set; }
        /// <summary>
        /// Last medication response. MED_LOCATIONS and PRIMARYCARERX_START_DISTINCT_CODE from it
        /// select the pickup-list filters.
        /// </summary>
        public REFILL_ORDERS_DETLS Refill_Order_Detls { get; private set; }
        /// <summary>
        /// Medication rows bound to the grid. Each row's IsChecked is two-way bound to its
        /// checkbox, and the checkbox handler reads it back to rebuild the selection.
        /// </summary>
        public ObservableCollection<OP_RX_DETL> LifeDemandList { get; set; }
        /// <summary>
        /// Checked medications only. It is rebuilt whenever any checkbox changes, must be non-empty
        /// to enable ordering, and becomes the drug list in the submitted order.
        /// </summary>
        private ObservableCollection<OP_RX_DETL> selectedList = new ObservableCollection<OP_RX_DETL>();
        /// <summary>
        /// The two fixed inside/outside entries, indexed by PickerLocation.SelectedIndex.
        /// </summary>
        public List<INSIDEOUTSIDELOCATION> LocationList { get; private set; }
        public List<LOOKUP_CITY_OM> LookupCityList { get; private set; }
        /// <summary>
        /// Filtered pickup places bound to PickerPickupLocation. Its indexes match the picker, so
        /// it must be reassigned together with ItemsSource. An entry with LOC_ID "2" makes the
        /// second picker required.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PrimarycareList { get; private set; }
        /// <summary>
        /// Unfiltered pickup places from the server; SetDropdownLIst derives PrimarycareList from
        /// it on every medication load.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PrimarycareListAll { get; private set; }
        /// <summary>
        /// Filtered list bound to PickerPrimarycare, read by index when the chosen pickup place has
        /// LOC_ID "2".
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PickupLocationList { get; private set; }
        /// <summary>
        /// Unfiltered list behind PickupLocationList, kept so each refilter starts from the full
        /// server data.
        /// </summary>
        public List<MEDICATION_PICKUP_LOCATION> PickupLocationListAll { get; private set; }
        public string PATNO { get; private set; }
        CookieContainer Cookies;
        HttpClient Apiclient;

        public RefillMasterPageMatrix(string PatNo, string Name)
        {
            InitializeComponent();
            // Both come from a shared platform service, so requests here share its session state
            // with the rest of the app.
            Cookies = DependencyService.Get<IHttpClientService>().Cookies;
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Starts disabled, because nothing is selected yet. Only EnableOrderButton turns it
            // on.
            PlaceOrder.IsEnabled = false;
            lblName.Text = Name;
            PATNO = PatNo;
            if (NetworkCheckClass.NetworkStatus())
            {
                // None of these calls is awaited, so they overlap and each shows and closes its
                // own loader. BindPickUpPlace must finish first before the dropdown filtering can
                // run, and it does so through its own chain of calls.
                GetRefillOrderList(PATNO);
                BindRefillLocation();
                BindRefillCity();
                BindPickUpPlace();
                BindCollectionDate();
            }
            else
            {
                // Not awaited, because a constructor cannot await; the page still opens, with
                // empty pickers.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fetches the patient's refill orders and binds them to the history list. It is called at
        /// startup and again after a successful order, to show the new request.
        /// </summary>
        public async void GetRefillOrderList(string PATNO)
        {
            LoderClass.showloader(new MyPopupPage());
            HttpResponseMessage response;
            try
            {
                // Only the send sits inside the try. A thrown exception closes the loader, shows
                // an alert and stops, while a non-success status is handled further down.
                response = await Apiclient.GetAsync(new Uri(App.BaseUrl + "/api/Refill/MEDICATION_REFILL_ORDER?PATNO=" + PATNO));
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
                // Sorting by REQUEST_ID descending puts the newest order first. For example, IDs
                // 101, 305 and 220 are shown as 305, 220, 101.
                RefillStatusList = JsonConvert.DeserializeObject<List<MEDICATION_REFILL_ORDER_Info>>(await response.Content.ReadAsStringAsync()).OrderByDescending(s => s.REQUEST_ID).ToList();
                foreach (var item in RefillStatusList)
                {
                    // English pages point the row arrow right; any other culture, which reads
                    // right to left, points it left.
                    item.ARROW_DIR = Messages.Culture.ToString() == "en" ? FontAwesome.Solid.Chevron_Right : FontAwesome.Solid.Chevron_Left;
                }
                // Control changes are posted to the main thread because this continuation may
                // resume elsewhere after the awaits.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // An empty header hides the placeholder; an empty history shows the BlankData
                    // message instead.
                    ListviewRefillOrder.Header = RefillStatusList.Count > 0 ? "" : Messages.BlankData;
                    // Clearing ItemsSource first forces the list to rebind even when the same list
                    // instance is assigned again.
                    ListviewRefillOrder.ItemsSource = null;
                    ListviewRefillOrder.ItemsSource = RefillStatusList;
                });
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Filters the history by a substring of the request ID. For example, typing "15" keeps IDs
        /// 2150 and 15003 but drops 2510. An empty box, or no history yet, restores the full list.
        /// </summary>
        private void SearchRefillOrder_TextChanged(object sender, TextChangedEventArgs e)
        {
            ListviewRefillOrder.ItemsSource = null;
            ListviewRefillOrder.ItemsSource = RefillStatusList == null || string.IsNullOrEmpty(SearchRefillOrder.Text) ? RefillStatusList : RefillStatusList.Where(x => x.REQUEST_ID.ToString().Contains(SearchRefillOrder.Text)).ToList();
        }

        /// <summary>
        /// Opens the status page for the tapped order. The item is cast with "as", so a non-order
        /// item would pass null to the status page.
        /// </summary>
        private async void ListviewRefillOrder_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Navigation.PushAsync(new RefillOrderStatus(e.Item as MEDICATION_REFILL_ORDER_Info));
        }

        /// <summary>
        /// Wired to every row checkbox by RefillMatrixItemTemplate. It recomputes the whole
        /// selection from the rows rather than adding or removing the one that changed.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            selectedList = new ObservableCollection<OP_RX_DETL>(LifeDemandList.Where(x => x.IsChecked).ToList());
            EnableOrderButton();
        }

        /// <summary>
        /// Recomputes from scratch whether an order may be placed. It first disables the button,
        /// then enables it only when every rule holds: a location is chosen, at least one drug is
        /// ticked, and both mobiles are valid. Inside Riyadh also needs a pickup place, plus a
        /// primary-care entry when that place's LOC_ID is "2". Outside Riyadh needs a city.
        /// </summary>
        public void EnableOrderButton()
        {
            PlaceOrder.IsEnabled = false;
            if (PickerLocation.SelectedIndex == -1 || selectedList.Count == 0 || !IsMobile_Valid(TxtMob1.Text) || !IsMobile_Valid(TxtMob2.Text))
                return;
            // Compares the localized display name, so it relies on LocationList having been built
            // with the same Messages strings in the current culture.
            if (LocationList[PickerLocation.SelectedIndex].LocationName == Messages.InSideRiyadh)
            {
                // For example, a pickup place with LOC_ID "5" is enough on its own. With LOC_ID
                // "2", PickerPrimarycare must also have a selection.
                if (PickerPickupLocation.SelectedIndex != -1 && (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID != "2" || PickerPrimarycare.SelectedIndex != -1))
                    PlaceOrder.IsEnabled = true;
            }
            else if (PickeSamsaCity.SelectedIndex != -1)
            {
                PlaceOrder.IsEnabled = true;
            }
        }

        /// <summary>
        /// Shows only the city picker and clears its choice, so a city from an earlier switch
        /// cannot enable ordering unseen.
        /// </summary>
        public void VisibilityOutsideRiyadh()
        {
            PickeSamsaCity.IsVisible = true;
            PickeSamsaCity.SelectedIndex = -1;
            // Hiding the date also drops it from the order, because PlaceOrder sends
            // COLLECTION_DATE only while the picker is visible.
            CollectionDate.IsVisible = false;
            PickerPickupLocation.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        /// <summary>
        /// Shows the date and pickup-place pickers and clears the pickup choice. The primary-care
        /// picker stays hidden until a pickup place with LOC_ID "2" is chosen.
        /// </summary>
        public void VisibilityInsideRiyadh()
        {
            CollectionDate.IsVisible = true;
            PickerPickupLocation.IsVisible = true;
            PickerPickupLocation.SelectedIndex = -1;
            PickeSamsaCity.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        /// <summary>
        /// Accepts exactly ten characters that start with "05". For example, "0512345678" passes,
        /// while "512345678" and "05123456789" fail. Null or empty text fails. The other characters
        /// are not checked to be digits.
        /// </summary>
        public bool IsMobile_Valid(string mob)
        {
            return (mob != null && mob.IndexOf("05") == 0 && mob.Length == 10);
        }

        /// <summary>
        /// Leaving the field runs the same check as pressing Completed, so a number cannot skip
        /// validation by losing focus.
        /// </summary>
        private void TxtMob1_Unfocused(object sender, FocusEventArgs e)
        {
            TxtMob1_Completed(sender, e);
        }

        private void TxtMob2_Unfocused(object sender, FocusEventArgs e)
        {
            TxtMob2_Completed(sender, e);
        }

        private void TxtMob1_Completed(object sender, EventArgs e)
        {
            // Invalid text, including an empty field, shows the error and clears the entry. The
            // button check below then fails the mobile rule until a valid number is typed.
            ErrorMob1.IsVisible = !IsMobile_Valid(TxtMob1.Text);
            if (ErrorMob1.IsVisible)
                TxtMob1.Text = "";
            EnableOrderButton();
        }

        private void TxtMob2_Completed(object sender, EventArgs e)
        {
            ErrorMob2.IsVisible = !IsMobile_Valid(TxtMob2.Text);
            if (ErrorMob2.IsVisible)
                TxtMob2.Text = "";
            EnableOrderButton();
        }

        /// <summary>
        /// Builds the order from the current selections and posts it. This relies on
        /// EnableOrderButton's rules, since it indexes the pickers without checking them itself. On
        /// success it clears the selection and reloads both the medication grid and the history.
        /// </summary>
        private async void PlaceOrder_Clicked(object sender, EventArgs e)
        {
            if (!NetworkCheckClass.NetworkStatus())
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
            LoderClass.showloader(new MyPopupPage());
            try
            {
                MEDICATION_REFILL_ORDER_OM Odr = new MEDICATION_REFILL_ORDER_OM();
                Odr.PATNO = PATNO;
                Odr.ORDER_STATUS = 1;
                // Inside Riyadh the visible date picker supplies the date. Outside,
                // COLLECTION_DATE is sent as null.
                Odr.COLLECTION_DATE = CollectionDate.IsVisible ? (DateTime?)CollectionDate.Date : null;
                Odr.MOBILE_NO_1 = TxtMob1.Text;
                Odr.MOBILE_NO_2 = TxtMob2.Text;
                // Zero stands for no city, which is the case for inside-Riyadh orders where the
                // city picker is hidden and cleared.
                Odr.CITY = PickeSamsaCity.SelectedIndex == -1 ? 0 : LookupCityList[PickeSamsaCity.SelectedIndex].CITY_ID;
                // Decided by LocationValue, not the localized name, so the server always gets the
                // same English text. Value "1" is the inside entry built in BindRefillLocation.
                Odr.LOCATION = LocationList[PickerLocation.SelectedIndex].LocationValue == "1" ? "Inside Riyadh" : "Outside Riyadh";
                // "0" is the default for outside-Riyadh orders. The branch below replaces it for
                // inside ones.
                Odr.PICKUP_LOCATION = "0";
                if (Odr.LOCATION == "Inside Riyadh")
                {
                    // When the chosen pickup place has LOC_ID "2", the ID sent is the primary-care
                    // picker's entry. Otherwise it is the pickup place's own ID. For example,
                    // choosing LOC_ID "2" then a primary-care entry with LOC_ID "14" sends "14".
                    Odr.PICKUP_LOCATION = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID == "2" ? PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID : PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID;
                }
                // The current local date as an eight-digit number, year then month then day, so
                // every order made the same day carries the same value.
                Odr.REQUEST_ID = Convert.ToInt64(DateTime.Now.ToString("yyyyMMdd"));
                Odr.SOURCE_REFILL = 2;
                Submit_Medication_OrderandDrug submit = new Submit_Medication_OrderandDrug();
                submit.MEDICATION_REFILL_ORDER = Odr;
                // Each ticked row becomes one drug entry, carrying its prescription, drug code,
                // item ID and description.
                submit.REFILL_DRUG = selectedList.Select(x => new REFILL_DRUG_OM() { PRESCRIPTION_ID = x.RX_ID, DRUG_CODE = x.DRUG_CODE, ITEM_ID = x.RX_ITEM_ID, DRUG_RABET_DESCRIPTION = x.DRUG_DESC }).ToList();
                var json = new StringContent(JsonConvert.SerializeObject(submit), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await Apiclient.PostAsync(new Uri(App.BaseUrl + "/api/Common/SubmitRefillOrder"), json);
                // The loader is closed before any alert, so the alert is not hidden behind it.
                LoderClass.closeloader(new MyPopupPage());
                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
                else if (JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync()) == "Success")
                {
                    await DisplayAlert(Messages.successalert, Messages.TransactionSuccess, Messages.OK);
                    PlaceOrder.IsEnabled = false;
                    // Reset before the reload, which also unchecks every row, so the cleared rows
                    // and the empty selection agree.
                    selectedList = new ObservableCollection<OP_RX_DETL>();
                    Load_Refill(PATNO, "");
                    GetRefillOrderList(PATNO);
                }
                else
                {
                    await DisplayAlert(Messages.AlertMessage, Messages.TransactionFailed, Messages.OK);
                }
            }
            catch (Exception)
            {
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Refilters both pickup lists from the full server lists, based on a four-character FLAG.
        /// The first two characters pick PickupLocationList: "00" drops LOC_ID 3 and 9, "01" drops
        /// 3, "10" drops 9, and "11" keeps all. PrimarycareList keeps only LOC_ID "2" for 0010,
        /// 0100, 1000, 1010, 1100 and 1110, and every entry for the rest. Any other FLAG leaves
        /// both lists and pickers unchanged.
        /// </summary>
        public void SetDropdownLIst(string FLAG, string PRIMARYCARERX_START_DISTINCT_CODE)
        {
            // Each branch assigns the list and the picker source together. Otherwise index lookups
            // in EnableOrderButton and PlaceOrder would read a different list than the one shown.
            if (FLAG == "0001")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9" && x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;

            }
            else if (FLAG == "0010")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                // The only branch that uses the distinct code. If given, it narrows the second
                // picker to the single place whose LOC_ID equals the code; otherwise it falls back
                // to dropping 3 and 9.
                if (!string.IsNullOrEmpty(PRIMARYCARERX_START_DISTINCT_CODE))
                {
                    PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID == PRIMARYCARERX_START_DISTINCT_CODE).ToList();
                    PickerPrimarycare.ItemsSource = null;
                    PickerPrimarycare.ItemsSource = PickupLocationList;
                }
                else
                {
                    PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3" && x.LOC_ID != "9").ToList();
                    PickerPrimarycare.ItemsSource = null;
                    PickerPrimarycare.ItemsSource = PickupLocationList;
                }
            }
            else if (FLAG == "0011")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3" && x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0100")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0101")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0110")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "0111")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "3").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1000")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1001")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1010")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1011")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll.Where(x => x.LOC_ID != "9").ToList();
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1100")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                // Assigns the full list itself, not a copy, so the filtered and full references
                // point to the same list until the next refilter.
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1101")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1110")
            {
                PrimarycareList = PrimarycareListAll.Where(x => x.LOC_ID == "2").ToList();
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
            else if (FLAG == "1111")
            {
                PrimarycareList = PrimarycareListAll;
                PickerPickupLocation.ItemsSource = null;
                PickerPickupLocation.ItemsSource = PrimarycareList;
                PickupLocationList = PickupLocationListAll;
                PickerPrimarycare.ItemsSource = null;
                PickerPrimarycare.ItemsSource = PickupLocationList;
            }
        }
        /// <summary>
        /// Builds the two location choices locally. Value "1" marks inside Riyadh for PlaceOrder,
        /// while the handlers compare the localized names.
        /// </summary>
        public void BindRefillLocation()
        {
            LocationList = new List<INSIDEOUTSIDELOCATION>
            {
                new INSIDEOUTSIDELOCATION(){LocationValue="1",LocationName=Messages.InSideRiyadh},
                new INSIDEOUTSIDELOCATION(){LocationValue="2",LocationName=Messages.OutSideRiyadh},
            };
            PickerLocation.ItemsSource = null;
            PickerLocation.ItemsSource = LocationList;
        }
        /// <summary>
        /// Loads the city list for outside-Riyadh orders. On a non-English culture the picker shows
        /// CITY_ARAB; an empty result leaves the picker unbound.
        /// </summary>
        public async void BindRefillCity()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getLOOKUP_CITY"));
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
                string content = await response.Content.ReadAsStringAsync();
                LookupCityList = JsonConvert.DeserializeObject<List<LOOKUP_CITY_OM>>(content);
                if (LookupCityList.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
                        {
                            PickeSamsaCity.ItemDisplayBinding = new Binding("CITY_ARAB");
                        }

                        PickeSamsaCity.ItemsSource = null;
                        PickeSamsaCity.ItemsSource = LookupCityList;
                    });

                }
            }
            else
            {
                // The loader was already closed just before the status check; this closes it again
                // before the alert.
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Loads the pickup places (MASTER_LOC=0) and, once they are bound, starts the primary-care
        /// load. This order matters, because the medication load at the end of that chain calls
        /// SetDropdownLIst, which needs both full lists.
        /// </summary>
        public async void BindPickUpPlace()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getUser_Location?MASTER_LOC=0"));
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
                string content = await response.Content.ReadAsStringAsync();
                // The content is deserialized twice so the full list and the filtered list are
                // separate lists with separate items.
                PrimarycareListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                PrimarycareList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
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
                        // Started from the main-thread callback and not awaited, so it runs after
                        // this list is bound.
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


        /// <summary>
        /// Loads the places offered behind a LOC_ID "2" pickup choice (MASTER_LOC=2) into the
        /// second picker, then triggers the first medication load. This keeps the medication load
        /// from starting before both full lists exist.
        /// </summary>
        public async void BindPrimaryCare()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Refill/getUser_Location?MASTER_LOC=2"));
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
                string content = await response.Content.ReadAsStringAsync();
                // Parsed twice to give the full and filtered lists their own instances, as in
                // BindPickUpPlace.
                PickupLocationListAll = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
                PickupLocationList = JsonConvert.DeserializeObject<List<MEDICATION_PICKUP_LOCATION>>(content);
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
                        // Passing an empty LOCATION loads every medication, the same as the
                        // post-order reload.
                        Load_Refill(PATNO, "");
                    });

                }
            }
        }

        /// <summary>
        /// Sets the allowed collection window from the server's refill start date, skipping Friday
        /// and Saturday at both ends.
        /// </summary>
        public async void BindCollectionDate()
        {
            LoderClass.showloader(new MyPopupPage());

            Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Common/ServerTimeDetails"));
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
                string content = await response.Content.ReadAsStringAsync();
                _ServerDatesandTime = JsonConvert.DeserializeObject<ServerDatesandTime>(content);
                if (_ServerDatesandTime != null)
                {
                    // The earliest date is the day after the start date. A Friday moves to Sunday
                    // (+2) and a Saturday to Sunday (+1).
                    DateTime Mindate = _ServerDatesandTime.RefillStartDate.Value.Date.AddDays(1);
                    // DayOfWeek.ToString gives the English enum name whatever the culture, so
                    // these comparisons do not depend on the device language.
                    if (Mindate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        Mindate = Mindate.AddDays(2);
                    }
                    else if (Mindate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        Mindate = Mindate.AddDays(1);
                    }

                    // The latest date is two days after the earliest, moved past the weekend the
                    // same way. For example, a start on Wednesday gives a minimum of Thursday;
                    // Thursday plus two is Saturday, which moves to Sunday. A Friday inside the
                    // window is still rejected by CollectionDate_DateSelected.
                    DateTime MaxDate = Mindate.AddDays(2);
                    if (MaxDate.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                    {
                        MaxDate = MaxDate.AddDays(2);
                    }
                    else if (MaxDate.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                    {
                        MaxDate = MaxDate.AddDays(1);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CollectionDate.MinimumDate = Mindate;
                        CollectionDate.MaximumDate = MaxDate;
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
        /// Fetches the patient's refill medications, marks each row valid or expired, and binds the
        /// grid. When there are rows it also refilters the pickup pickers from the response's
        /// location flags. The LOCATION argument does not appear in the request URL.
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
                Uri uri = new Uri(string.Concat(App.BaseUrl, "/api/Common/RX_OP_DETL_REFILL_MATRIX?PATNO=" + PATNO + ""));

                HttpResponseMessage response = await Apiclient.GetAsync(uri);

                LoderClass.closeloader(new MyPopupPage());
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    Refill_Order_Detls = JsonConvert.DeserializeObject<REFILL_ORDERS_DETLS>(content);
                    // OrderBy on ACTUAL_EXPIRY_FLAG groups rows by that string in ascending order,
                    // and "Y" rows sort after any flag that compares lower, such as "N".
                    LifeDemandList = new ObservableCollection<OP_RX_DETL>(Refill_Order_Detls.ALL_MEDICATION.OrderBy(x => x.ACTUAL_EXPIRY_FLAG).ToList());
                    if (LifeDemandList.Count > 0)
                    {
                        foreach (var item in LifeDemandList)
                        {
                            // Every row is reset to enabled, unchecked and black before the expiry
                            // check. A reload therefore clears any earlier ticks.
                            item.IsCheckboxEnabled = true;
                            item.IsChecked = false;
                            item.Color = "Black";
                            // Only a flag of exactly "Y" marks a row expired. Its checkbox is
                            // disabled, so it can never join the selection, and its validity text
                            // turns red.
                            if (item.ACTUAL_EXPIRY_FLAG == "Y")
                            {
                                item.REFILLVALIDITY = "Expired";
                                item.IsCheckboxEnabled = false;
                                item.Color = "Red";
                            }
                            else
                            {
                                item.REFILLVALIDITY = "Valid";
                            }

                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lDemandView.ItemsSource = null;
                            lDemandView.ItemsSource = LifeDemandList;
                            // The grid height is set to 50 per row so the list fits without
                            // scrolling inside the tab. For example, 4 rows request 200 units.
                            lDemandView.HeightRequest = 50 * LifeDemandList.Count;
                            FrameRefillHeader.IsVisible = true;
                            FrameNoMedication.IsVisible = false;
                            // Runs on the main thread after the grid is bound. It needs
                            // PrimarycareListAll and PickupLocationListAll, which the
                            // BindPickUpPlace chain sets before its first call here.
                            SetDropdownLIst(Refill_Order_Detls.MED_LOCATIONS, Refill_Order_Detls.PRIMARYCARERX_START_DISTINCT_CODE);
                        });

                    }
                    else
                    {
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
            catch (Exception ex)
            {
                // The exception text is captured but only the generic alert is shown to the user.
                string msg = ex.ToString();
                LoderClass.closeloader(new MyPopupPage());
                await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
            }
        }

        /// <summary>
        /// Picker.Items holds the display strings, so this matches the chosen row by its localized
        /// name against Messages.InSideRiyadh.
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
        }

        /// <summary>
        /// Ignores the -1 raised when the selection is cleared or the source is replaced. For a
        /// place with LOC_ID "2" it shows the primary-care picker with no choice, so the button
        /// stays off until one is made.
        /// </summary>
        private void PickerPickupLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerPickupLocation.SelectedIndex != -1)
            {
                PickerPrimarycare.IsVisible = false;
                if (PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID == "2")
                {
                    PickerPrimarycare.IsVisible = true;
                    PickerPrimarycare.SelectedIndex = -1;
                }
                EnableOrderButton();
            }
        }

        private void PickerPrimarycare_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }

        private void PickeSamsaCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOrderButton();
        }

        /// <summary>
        /// Rejects a Friday or Saturday by restoring the previous date and warning. Restoring
        /// changes the date again, so this handler runs once more with the old value before the
        /// button check.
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

        #region matrix table
        /// <summary>
        /// Builds each medication row as a four-column grid: the drug description (two shares of
        /// width), the expiry date (one share), the colored validity text, and a checkbox. The last
        /// two columns size to their content. The template captures no state, so every row is bound
        /// only through its own OP_RX_DETL.
        /// </summary>
        private DataTemplate RefillMatrixItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid RowGrid = new Grid()
                {
                    Padding = new Thickness(1),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width =  new GridLength (2, GridUnitType.Star)  },
                         new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star)  },
                         new ColumnDefinition { Width =  GridLength.Auto },
                         new ColumnDefinition { Width =  GridLength.Auto }
                    }

                };

                StackLayout drugCell = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                drugCell.SetValue(Grid.ColumnProperty, 0);
                Label drugLabel = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
                drugLabel.SetBinding(Label.TextProperty, "DRUG_DESC");
                drugCell.Children.Add(drugLabel);
                RowGrid.Children.Add(drugCell);

                StackLayout expiryCell = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                expiryCell.SetValue(Grid.ColumnProperty, 1);
                Label expiryLabel = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
                expiryLabel.SetBinding(Label.TextProperty, "EXPIRY_DATE_2");
                expiryCell.Children.Add(expiryLabel);
                RowGrid.Children.Add(expiryCell);

                StackLayout validityCell = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                validityCell.SetValue(Grid.ColumnProperty, 2);
                Label validityLabel = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand };
                // Text color is bound to the row's Color string, set by Load_Refill to "Black" or
                // "Red".
                validityLabel.SetBinding(Label.TextColorProperty, "Color");
                validityLabel.SetBinding(Label.TextProperty, "REFILLVALIDITY");
                validityCell.Children.Add(validityLabel);
                RowGrid.Children.Add(validityCell);

                StackLayout checkCell = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                checkCell.SetValue(Grid.ColumnProperty, 3);

                CheckBox chkbox = new CheckBox();
                // Two-way, so ticking updates the row's IsChecked, which CheckBox_CheckedChanged
                // reads across all rows.
                chkbox.SetBinding(CheckBox.IsCheckedProperty, new Binding() { Mode = BindingMode.TwoWay, Path = "IsChecked" });
                chkbox.CheckedChanged += CheckBox_CheckedChanged;
                // One-way from IsCheckboxEnabled, which Load_Refill sets to false for expired
                // rows.
                chkbox.SetBinding(CheckBox.IsEnabledProperty, new Binding() { Path = "IsCheckboxEnabled" });

                chkbox.Color = Color.SeaGreen;

                checkCell.Children.Add(chkbox);
                RowGrid.Children.Add(checkCell);

                StackLayout rowLayout = new StackLayout { IsVisible = true, BackgroundColor = Color.White, Orientation = StackOrientation.Vertical };
                rowLayout.Children.Add(RowGrid);

                return new ViewCell { View = rowLayout };
            });
        }
        #endregion
    }
}
