/*
 * Builds a two-tab refill screen in code, with an order form and a searchable order-status list,
 * and submits the ticked refill drugs to the API. The user picks a location, which switches
 * between a pickup/date mode and a city mode (VisibilityInsideRiyadh / VisibilityOutsideRiyadh),
 * then enters two mobile numbers that are checked on Completed. PlaceOrder_Clicked reads the
 * pickers by index into the page's lookup lists, wraps selectedList into REFILL_DRUG_OM rows, and
 * posts everything as one JSON object. Only a "Success" reply reloads the refill data and the
 * status list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using PelriNo.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RefillMasterPage : TabbedPage
    {
        /// <summary>
        /// InitializeComponent creates these controls in code, and the handlers below read their
        /// Text, SelectedIndex and IsVisible directly.
        /// </summary>
        private Label lblNoMedication, lbl, ErrorMob1, ErrorMob2, lbl1, lblListLab, lblName;
        private Frame FrameNoMedication, FrameHeader, FrameHeader4, FrameHeader3, FrameHeader2;
        private Picker PickerLocation, PickerPickupLocation, PickerPrimarycare, PickeSamsaCity;
        private DatePicker CollectionDate;
        private Entry TxtMob1, TxtMob2;
        private Span SpanTxtMob1, SpanTxtMob2;
        private StackLayout FrameRefillHeader, FrameMedInfo, FrameMedInfo1;
        private CollectionView CollectionRefillOrder;
        private ListView ListviewRefill, lDemandView, ListviewRefillOrder;
        private Button PlaceOrder;
        private SearchBar SearchRefillOrder;
        private ContentPage OrderStatus, OrderStatus3;

        /// <summary>
        /// The loader popup is shown before the request and closed on each outcome. A failed
        /// network check skips the request entirely.
        /// </summary>
        private async void PlaceOrder_Clicked(object sender, System.EventArgs e)
        {
            if (NetworkCheckClass.NetworkStatus())
            {
                CommonClass.LoderClass.showloader(new MyPopupPage());
                Uri url = new Uri(App.BaseUrl + "/api/Common/SubmitRefillOrder");

                try
                {
                    DateTime? Collectiondate = null;
                    Submit_Medication_OrderandDrug Order_ = new Submit_Medication_OrderandDrug();
                    MEDICATION_REFILL_ORDER_OM MedicationRefillOrder = new MEDICATION_REFILL_ORDER_OM();
                    List<REFILL_DRUG_OM> lstRefillDrug = new List<REFILL_DRUG_OM>();

                    // RequestID is the current date as eight digits (year, month, day), parsed to
                    // a long below, so every order placed on the same day gets the same
                    // REQUEST_ID.
                    var RequestID = DateTime.Now.ToString("yyyyMMdd");
                    var Date_Time = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss");
                    lstRefillDrug = selectedList.Select(x => new REFILL_DRUG_OM()
                    {
                        PRESCRIPTION_ID = x.RX_ID,
                        DRUG_CODE = x.DRUG_CODE,
                        ITEM_ID = x.RX_ITEM_ID,
                    }).ToList();
                    MedicationRefillOrder.PATNO = PATNO;
                    MedicationRefillOrder.ORDER_STATUS = 1;
                    // A collection date is sent only while the date picker is visible, which is
                    // inside-location mode. Otherwise COLLECTION_DATE stays null.
                    MedicationRefillOrder.COLLECTION_DATE = CollectionDate.IsVisible ? CollectionDate.Date : Collectiondate;
                    MedicationRefillOrder.MOBILE_NO_1 = TxtMob1.Text;
                    MedicationRefillOrder.MOBILE_NO_2 = TxtMob2.Text;
                    // With no city chosen, index -1 is sent as city 0. Otherwise the picker index
                    // is used directly into LookupCityList, which the picker is bound to, so the
                    // order matches.
                    MedicationRefillOrder.CITY = (PickeSamsaCity.SelectedIndex == -1) ? (int?)0 : (int?)LookupCityList[PickeSamsaCity.SelectedIndex].CITY_ID;
                    // PickerLocation must have a selection here. Index -1 throws, and the catch
                    // below reports the generic error.
                    MedicationRefillOrder.LOCATION = LocationList[PickerLocation.SelectedIndex].LocationName;

                    var pickupLocationId = "0";
                    // Only the "Inside Riyadh" option gets a real pickup id; any other location
                    // keeps "0".
                    if (PickerLocation.Items[PickerLocation.SelectedIndex] == "Inside Riyadh")
                    {
                        // The PickerPickupLocation index is looked up in PrimarycareList. If that
                        // LOC_ID is "2", the id comes from PickupLocationList at the
                        // PickerPrimarycare index instead, which requires PickerPrimarycare to
                        // have a selection. Otherwise the first lookup's id is used.
                        pickupLocationId = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString() == "2" ?
                            PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID :
                            PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID.ToString();
                    }
                    MedicationRefillOrder.PICKUP_LOCATION = pickupLocationId;
                    MedicationRefillOrder.REQUEST_ID = Convert.ToInt64(RequestID);
                    MedicationRefillOrder.SOURCE_REFILL = 2;
                    Order_.REFILL_DRUG = lstRefillDrug;
                    Order_.MEDICATION_REFILL_ORDER = MedicationRefillOrder;
                    // DateTime values such as COLLECTION_DATE are serialized as UTC.
                    var settings = new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                    };
                    var content = new StringContent(JsonConvert.SerializeObject(Order_, settings), Encoding.UTF8, "application/json");

                    HttpResponseMessage result = null;                    
                    result = await Apiclient.PostAsync(url, content);
                    {
                        CommonClass.LoderClass.closeloader(new MyPopupPage());

                        if (result.IsSuccessStatusCode)
                        {
                            var clientResponse = await result.Content.ReadAsStringAsync();
                            // The body is a JSON-encoded string, and only the exact value
                            // "Success" counts as a placed order.
                            var response = JsonConvert.DeserializeObject<string>(clientResponse);

                            if (response == "Success")
                            {
                                await DisplayAlert("Successful Message", "Order Placed Successfully", Messages.OK);

                                // Refill data is reloaded per location. Outside Riyadh passes an
                                // empty location id. Otherwise, when a primary-care entry is
                                // chosen, its id is used if it equals "9", else the pickup place
                                // id is used.
                                if(MedicationRefillOrder.LOCATION == "Outside Riyadh")
                                {
                                    Load_Refill(PATNO, "");
                                }
                                else if (PickerPrimarycare.SelectedIndex != -1)
                                {
                                    var primaryCareLocId = PickupLocationList[PickerPrimarycare.SelectedIndex].LOC_ID;
                                    var pickupPlaceLocId = PrimarycareList[PickerPickupLocation.SelectedIndex].LOC_ID;
                                    if (primaryCareLocId == "9")
                                        Load_Refill(PATNO, primaryCareLocId);                                   
                                    else
                                        Load_Refill(PATNO, pickupPlaceLocId);                                    
                                    EnableOrderButton();
                                }

                                // This runs after EnableOrderButton, so the button ends disabled
                                // after any successful order.
                                PlaceOrder.IsEnabled = false;
                                GetRefillOrderList(PATNO);
                            }
                            else
                            {
                                await DisplayAlert(Messages.successalert, "Order failed to Submit.Try again later...", Messages.OK);
                            }
                        }
                        else
                        {
                            CommonClass.LoderClass.closeloader(new MyPopupPage());
                            await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as an unselected picker index or a request failure,
                    // closes the loader and shows the generic error.
                    CommonClass.LoderClass.closeloader(new MyPopupPage());
                    await DisplayAlert(Messages.AlertMessage, Messages.UnexpectedError, Messages.OK);
                }
            }
            else
            {
                await DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
            }
        }

        /// <summary>
        /// A number is valid when it is non-null, starts with "05" and is exactly 10 characters
        /// long. Characters are not checked for digits, so "05" plus eight letters also passes,
        /// while a 9-character "05…" fails.
        /// </summary>
        public bool IsMobile_Valid(string mob)
        {
            return (mob != null && mob.IndexOf("05") == 0 && mob.Length == 10);
        }

        /// <summary>
        /// An invalid number is cleared rather than kept, so an empty Text shows the field still
        /// needs input. The order button state is re-evaluated afterwards.
        /// </summary>
        private void TxtMob1_Unfocused(object sender, FocusEventArgs e)
        {
            ErrorMob1.IsVisible = false;
            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                ErrorMob1.IsVisible = true;
            }
            EnableOrderButton();
        }

        private void TxtMob2_Unfocused(object sender, FocusEventArgs e)
        {
            ErrorMob2.IsVisible = false;
            if (!IsMobile_Valid(TxtMob2.Text))
            {
                TxtMob2.Text = "";
                ErrorMob2.IsVisible = true;
            }
            EnableOrderButton();
        }

        /// <summary>
        /// Same check as on unfocus, but focus is returned to the field so the user stays on it
        /// after pressing Completed with a bad number.
        /// </summary>
        private void TxtMob1_Completed(object sender, System.EventArgs e)
        {
            ErrorMob1.IsVisible = false;
            if (!IsMobile_Valid(TxtMob1.Text))
            {
                TxtMob1.Text = "";
                TxtMob1.Focus();
                ErrorMob1.IsVisible = true;
            }
            EnableOrderButton();
        }

        private void TxtMob2_Completed(object sender, System.EventArgs e)
        {
            ErrorMob2.IsVisible = false;
            if (!IsMobile_Valid(TxtMob2.Text))
            {
                TxtMob2.Text = "";
                TxtMob2.Focus();
                ErrorMob2.IsVisible = true;
            }
            EnableOrderButton();
        }     

        #region "Pickup Location Methods"

        /// <summary>
        /// City mode: the city selection is reset to -1 so a fresh choice is needed, and the date
        /// and pickup pickers are hidden. Hiding the date means PlaceOrder_Clicked sends a null
        /// collection date.
        /// </summary>
        public void VisibilityOutsideRiyadh() {
            PickeSamsaCity.IsVisible = true;
            PickeSamsaCity.SelectedIndex = -1;
            CollectionDate.IsVisible = false;
            PickerPickupLocation.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        /// <summary>
        /// Pickup mode: the date picker and pickup picker are shown, and the pickup selection is
        /// reset to -1. The primary-care picker stays hidden here.
        /// </summary>
        public void VisibilityInsideRiyadh() {
            CollectionDate.IsVisible = true;
            PickerPickupLocation.IsVisible = true;
            PickerPickupLocation.SelectedIndex = -1;
            PickeSamsaCity.IsVisible = false;
            PickerPrimarycare.IsVisible = false;
        }

        #endregion

        /// <summary>
        /// Marks the tapped row as checked both on the item and on RefillList at the same index.
        /// Reassigning ItemsSource between BeginRefresh/EndRefresh redraws the checkboxes. Nothing
        /// here ever unchecks a row.
        /// </summary>
        private void ListviewRefill_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (e.SelectedItem as OP_RX_DETL).IsChecked = true;
            RefillList[e.SelectedItemIndex].IsChecked = true;
            ListviewRefill.BeginRefresh();
            ListviewRefill.ItemsSource = RefillList;
            ListviewRefill.EndRefresh();
        }

        private void CheckBox_CheckedChanged_1(object sender, CheckedChangedEventArgs e)
        {
        }

        /// <summary>
        /// Items flagged ExpiredWithBalance "1" only trigger a warning. The alert is not awaited
        /// and the selection itself is left unchanged.
        /// </summary>
        private void CollectionRefillOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lastselectedItem = new OP_RX_DETL();
            lastselectedItem = e.PreviousSelection.FirstOrDefault() as OP_RX_DETL;

            var selectedItem = e.CurrentSelection.FirstOrDefault() as OP_RX_DETL;
            if (selectedItem != null && selectedItem.ExpiredWithBalance == "1")
            {
                DisplayAlert(Messages.AlertMessage, "Expired with balance", Messages.OK);
                return;
            }
        }

        private void lDemandView_Scrolled(object sender, ScrolledEventArgs e)
        {

        }

        /// <summary>
        /// Builds both tabs in code and adds them as children in order: the order tab, then the
        /// status tab. String bindings such as "LocationList" and "RefillList" resolve against the
        /// page's BindingContext. The CollectionView and checkbox ListView layouts start hidden, so
        /// only the demand list and the order button show until something makes them visible.
        /// </summary>
        private void InitializeComponent()
        {
            var headerColor = Color.FromHex("#FBF1CA");
            var headerTextColor = Color.FromHex("#866D0D");
            var pickerTitleColor = Color.FromHex("#9E9E9E");
            var listTextColor = Color.FromHex("#43A047");
            var smallLabelSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            var smallPickerSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
            var smallDatePickerSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker));

            Visual = VisualMarker.Material;
            Title = Messages.TxtRefill;
            NavigationPage.SetHasNavigationBar(this, true);
            CurrentPageChanged += TabbedPage_CurrentPageChanged;

            // Order tab
            lblNoMedication = new Label
            {
                Text = Messages.novalidmed,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameNoMedication = new Frame
            {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = false,
                Padding = new Thickness(5),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lblNoMedication
            };

            lbl = new Label
            {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameHeader = new Frame
            {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lbl
            };

            PickerLocation = new Picker
            {
                IsVisible = true,
                Title = Messages.SelectLocation,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize,
                ItemDisplayBinding = new Binding("LocationName")
            };
            PickerLocation.SetBinding(Picker.ItemsSourceProperty, "LocationList");
            PickerLocation.SelectedIndexChanged += PickerLocation_SelectedIndexChanged;

            PickerPickupLocation = new Picker
            {
                IsVisible = false,
                Title = Messages.lblPickUpLocation,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize,
                ItemDisplayBinding = new Binding("LOC_DESC")
            };
            PickerPickupLocation.SetBinding(Picker.ItemsSourceProperty, "PickupLocationList");
            PickerPickupLocation.SelectedIndexChanged += PickerPickupLocation_SelectedIndexChanged;

            PickerPrimarycare = new Picker
            {
                IsVisible = false,
                Title = Messages.SelectPrimarycare,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize,
                ItemDisplayBinding = new Binding("LOC_DESC")
            };
            PickerPrimarycare.SetBinding(Picker.ItemsSourceProperty, "PrimarycareList");
            PickerPrimarycare.SelectedIndexChanged += PickerPrimarycare_SelectedIndexChanged;

            PickeSamsaCity = new Picker
            {
                IsVisible = false,
                Title = Messages.SelectCityName,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize,
                ItemDisplayBinding = new Binding("CITY_ENG")
            };
            PickeSamsaCity.SetBinding(Picker.ItemsSourceProperty, "LookupCityList");
            PickeSamsaCity.SelectedIndexChanged += PickeSamsaCity_SelectedIndexChanged;

            CollectionDate = new DatePicker
            {
                IsVisible = false,
                FontSize = smallDatePickerSize
            };
            CollectionDate.SetBinding(DatePicker.MinimumDateProperty, "MinDate");
            CollectionDate.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            CollectionDate.SetBinding(DatePicker.DateProperty, "SelectedDate");

            TxtMob1 = new Entry
            {
                IsVisible = true,
                Text = "",
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.lblFirstMobile
            };
            TxtMob1.Completed += TxtMob1_Completed;

            SpanTxtMob1 = new Span
            {
                TextColor = Color.Red,
                Text = Messages.spanMobile1
            };
            ErrorMob1 = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString { Spans = { SpanTxtMob1 } }
            };

            TxtMob2 = new Entry
            {
                IsVisible = true,
                Text = "",
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.lblSecondMobile
            };
            TxtMob2.Completed += TxtMob2_Completed;

            SpanTxtMob2 = new Span
            {
                TextColor = Color.Red,
                Text = Messages.spanMobile1
            };
            ErrorMob2 = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString { Spans = { SpanTxtMob2 } }
            };

            FrameRefillHeader = new StackLayout
            {
                Children =
                {
                    PickerLocation,
                    PickerPickupLocation,
                    PickerPrimarycare,
                    PickeSamsaCity,
                    CollectionDate,
                    TxtMob1,
                    ErrorMob1,
                    TxtMob2,
                    ErrorMob2
                }
            };

            CollectionRefillOrder = new CollectionView
            {
                Header = "Refill Medication List",
                SelectionMode = SelectionMode.Multiple,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    Span = 1,
                    VerticalItemSpacing = 7
                },
                ItemTemplate = CreateRefillOrderTemplate()
            };
            CollectionRefillOrder.SetBinding(ItemsView.ItemsSourceProperty, "RefillList");
            CollectionRefillOrder.SelectionChanged += CollectionRefillOrder_SelectionChanged;

            var refillGrid = new Grid();
            refillGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            refillGrid.Children.Add(CollectionRefillOrder);

            var refillCollectionLayout = new StackLayout
            {
                IsVisible = false,
                Children = { refillGrid }
            };

            ListviewRefill = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SelectionMode = ListViewSelectionMode.Single,
                ItemTemplate = CreateRefillSelectionTemplate()
            };
            ListviewRefill.SetBinding(ListView.ItemsSourceProperty, "RefillList");
            ListviewRefill.ItemSelected += ListviewRefill_ItemSelected;

            var refillListLayout = new StackLayout
            {
                IsVisible = false,
                Children = { ListviewRefill }
            };

            lDemandView = new ListView
            {
                HasUnevenRows = true,
                HeightRequest = 200,
                ItemTemplate = CreateRefillItemTemplate()
            };
            lDemandView.SetBinding(ListView.ItemsSourceProperty, "LifeDemandList");

            var demandLayout = new StackLayout
            {
                Children = { lDemandView }
            };

            PlaceOrder = new Button
            {
                Text = Messages.PlaceOrder,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 50,
                IsEnabled = true
            };
            PlaceOrder.Clicked += PlaceOrder_Clicked;

            var placeOrderLayout = new StackLayout
            {
                Children = { PlaceOrder }
            };

            FrameHeader4 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 5, 0, 0),
                Content = new StackLayout
                {
                    Children =
                    {
                        FrameRefillHeader,
                        refillCollectionLayout,
                        refillListLayout,
                        demandLayout,
                        placeOrderLayout
                    }
                }
            };

            FrameMedInfo = new StackLayout
            {
                Padding = new Thickness(10),
                Children = { FrameNoMedication, FrameHeader, FrameHeader4 }
            };

            OrderStatus = new ContentPage
            {
                Title = Messages.RefillOrder,
                BackgroundImageSource = "bg1.jpg",
                Content = new ScrollView { Content = FrameMedInfo }
            };
            Children.Add(OrderStatus);

            // Status tab
            lbl1 = new Label
            {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameHeader3 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lbl1
            };

            SearchRefillOrder = new SearchBar
            {
                Placeholder = Messages.SearchRequestByRequestID,
                PlaceholderColor = Color.Green,
                BackgroundColor = Color.FromHex("#D5F4E3")
            };
            SearchRefillOrder.TextChanged += SearchRefillOrder_TextChanged;

            lblListLab = new Label
            {
                Text = Messages.HeaderRefillList,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = listTextColor
            };
            lblName = new Label
            {
                Text = "",
                FontSize = smallLabelSize,
                TextColor = listTextColor,
                TextDecorations = TextDecorations.Underline,
                Margin = new Thickness(0, 0, 0, 5)
            };
            var listHeaderLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { lblListLab, lblName }
            };

            ListviewRefillOrder = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Start,
                SelectionMode = ListViewSelectionMode.Single,
                ItemTemplate = new DataTemplate(new RefillMasterPageMatrix.RequestCellTemplate().LoadDataTemplate)
            };
            ListviewRefillOrder.SetBinding(ListView.ItemsSourceProperty, "RefillStatusList");
            ListviewRefillOrder.ItemSelected += ListviewRefillOrder_ItemSelected;
            ListviewRefillOrder.ItemTapped += ListviewRefillOrder_ItemTapped;

            FrameHeader2 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 5, 0, 0),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { SearchRefillOrder, listHeaderLayout, ListviewRefillOrder }
                }
            };

            FrameMedInfo1 = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children = { FrameHeader3, FrameHeader2 }
                    }
                }
            };

            OrderStatus3 = new ContentPage
            {
                Title = Messages.RefillStatus,
                BackgroundImageSource = "bg1.jpg",
                Content = FrameMedInfo1
            };
            Children.Add(OrderStatus3);
        }

        /// <summary>
        /// Shared row label. Text comes from each item's DRUG_DESC and the background from its
        /// Color property, so items control their own highlight.
        /// </summary>
        private Label CreateDrugLabel() {
            var label = new Label {
                FontSize = 14,
                TextColor = Color.White,
                HeightRequest = 35,
                Padding = new Thickness(5)
            };
            label.SetBinding(Label.TextProperty, "DRUG_DESC");
            label.SetBinding(VisualElement.BackgroundColorProperty, "Color");
            return label;
        }

        /// <summary>
        /// Template for the CollectionView, which takes the Grid directly without a ViewCell. The
        /// grid is disabled so its content does not react to input.
        /// </summary>
        private DataTemplate CreateRefillOrderTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid {
                    BackgroundColor = Color.DarkGreen,
                    IsEnabled = false
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var label = CreateDrugLabel();
                Grid.SetColumn(label, 0);
                grid.Children.Add(label);

                return grid;
            });
        }

        /// <summary>
        /// ListView rows must be wrapped in a ViewCell. The checkbox binds to IsChecked, which
        /// ListviewRefill_ItemSelected sets when a row is tapped.
        /// </summary>
        private DataTemplate CreateRefillSelectionTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var checkBox = new CheckBox();
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked");
                checkBox.CheckedChanged += CheckBox_CheckedChanged_1;
                Grid.SetColumn(checkBox, 0);
                grid.Children.Add(checkBox);

                var label = CreateDrugLabel();
                Grid.SetColumn(label, 1);
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
