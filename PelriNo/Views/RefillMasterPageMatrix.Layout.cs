/*
 * Builds the refill page in code as two tabs, an order form and a searchable status list, and
 * registers its named elements.
 */
namespace PelriNo.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    
    
    public partial class RefillMasterPageMatrix : TabbedPage {
        
        /// <summary>
        /// Each list's template loader receives the template, the list and every ancestor up to
        /// this page.
        /// </summary>
        private void InitializeComponent() {
            double smallLabelSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double smallPickerSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
            double smallDateSize = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker));
            Color headerColor = Color.FromHex("#FBF1CA");
            Color headerTextColor = Color.FromHex("#866D0D");
            Color pickerTitleColor = Color.FromHex("#9E9E9E");
            Color listTextColor = Color.FromHex("#43A047");

            Visual = VisualMarker.Material;
            Title = Messages.TxtRefill;
            NavigationPage.SetHasNavigationBar(this, true);
            CurrentPageChanged += TabbedPage_CurrentPageChanged;

            // Refill order tab
            OrderStatus = new ContentPage {
                Title = Messages.RefillOrder,
                BackgroundImageSource = "bg1.jpg",
                IconImageSource = "Refill32.png"
            };
            ScrollView orderScroll = new ScrollView();
            FrameMedInfo = new StackLayout {
                Padding = new Thickness(10)
            };

            lbl = new Label {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameRefillHeaderMsg = new Frame {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(5),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lbl
            };
            FrameMedInfo.Children.Add(FrameRefillHeaderMsg);

            lblNoMedication = new Label {
                Text = Messages.novalidmed,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameNoMedication = new Frame {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = false,
                Padding = new Thickness(5),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lblNoMedication
            };
            FrameMedInfo.Children.Add(FrameNoMedication);

            FrameRefillHeader = new Frame {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = false,
                Padding = new Thickness(5),
                Margin = new Thickness(0, 5, 0, 0)
            };
            StackLayout refillHeaderContent = new StackLayout();
            FrameHeaderRefillOrderContent = new StackLayout();

            PickerLocation = new Picker {
                IsVisible = true,
                Title = Messages.SelectLocation,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize,
                TextColor = Color.Black
            };
            PickerLocation.SetBinding(Picker.ItemsSourceProperty, new Binding("LocationList"));
            PickerLocation.ItemDisplayBinding = new Binding("LocationName");
            PickerLocation.SelectedIndexChanged += PickerLocation_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerLocation);

            PickerPickupLocation = new Picker {
                IsVisible = false,
                Title = Messages.lblPickUpLocation,
                TextColor = Color.Black,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize
            };
            PickerPickupLocation.SetBinding(Picker.ItemsSourceProperty, new Binding("PickupLocationList"));
            PickerPickupLocation.ItemDisplayBinding = new Binding("LOC_DESC");
            PickerPickupLocation.SelectedIndexChanged += PickerPickupLocation_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerPickupLocation);

            PickerPrimarycare = new Picker {
                IsVisible = false,
                Title = Messages.SelectPrimarycare,
                TextColor = Color.Black,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize
            };
            PickerPrimarycare.SetBinding(Picker.ItemsSourceProperty, new Binding("PrimarycareList"));
            PickerPrimarycare.ItemDisplayBinding = new Binding("LOC_DESC");
            PickerPrimarycare.SelectedIndexChanged += PickerPrimarycare_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerPrimarycare);

            PickeSamsaCity = new Picker {
                IsVisible = false,
                Title = Messages.SelectCityName,
                TextColor = Color.Black,
                TitleColor = pickerTitleColor,
                FontSize = smallPickerSize
            };
            PickeSamsaCity.SetBinding(Picker.ItemsSourceProperty, new Binding("LookupCityList"));
            PickeSamsaCity.ItemDisplayBinding = new Binding("CITY_ENG");
            PickeSamsaCity.SelectedIndexChanged += PickeSamsaCity_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickeSamsaCity);

            CollectionDate = new DatePicker();
            CollectionDate.SetBinding(DatePicker.MinimumDateProperty, new Binding("MinDate"));
            CollectionDate.IsVisible = false;
            CollectionDate.SetBinding(DatePicker.MaximumDateProperty, new Binding("MaxDate"));
            CollectionDate.TextColor = Color.Black;
            CollectionDate.SetBinding(DatePicker.DateProperty, new Binding("SelectedDate"));
            CollectionDate.FontSize = smallDateSize;
            CollectionDate.DateSelected += CollectionDate_DateSelected;
            FrameHeaderRefillOrderContent.Children.Add(CollectionDate);

            TxtMob1 = new Entry {
                TextColor = Color.Black,
                IsVisible = true,
                Text = "",
                MaxLength = 10,
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.lblFirstMobile
            };
            TxtMob1.Completed += TxtMob1_Completed;
            TxtMob1.Unfocused += TxtMob1_Unfocused;
            FrameHeaderRefillOrderContent.Children.Add(TxtMob1);

            SpanTxtMob1 = new Span {
                TextColor = Color.Red,
                Text = Messages.spanMobile1
            };
            FormattedString errorMob1Text = new FormattedString();
            errorMob1Text.Spans.Add(SpanTxtMob1);
            ErrorMob1 = new Label {
                IsVisible = false,
                FormattedText = errorMob1Text
            };
            FrameHeaderRefillOrderContent.Children.Add(ErrorMob1);

            TxtMob2 = new Entry {
                TextColor = Color.Black,
                IsVisible = true,
                Text = "05",
                MaxLength = 10,
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.lblSecondMobile
            };
            TxtMob2.Completed += TxtMob2_Completed;
            TxtMob2.Unfocused += TxtMob2_Unfocused;
            FrameHeaderRefillOrderContent.Children.Add(TxtMob2);

            SpanTxtMob2 = new Span {
                TextColor = Color.Red,
                Text = Messages.spanMobile1
            };
            FormattedString errorMob2Text = new FormattedString();
            errorMob2Text.Spans.Add(SpanTxtMob2);
            ErrorMob2 = new Label {
                IsVisible = false,
                FormattedText = errorMob2Text
            };
            FrameHeaderRefillOrderContent.Children.Add(ErrorMob2);
            refillHeaderContent.Children.Add(FrameHeaderRefillOrderContent);

            FrameListView = new StackLayout();
            lDemandView = new ListView {
                HasUnevenRows = true
            };
            lDemandView.SetBinding(ListView.ItemsSourceProperty, new Binding("LifeDemandList"));
            DataTemplate demandTemplate = new DataTemplate();
            FrameListView.Children.Add(lDemandView);
            refillHeaderContent.Children.Add(FrameListView);

            FrameButtonOrder = new StackLayout();
            PlaceOrder = new Button {
                Text = Messages.PlaceOrder,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 50
            };
            PlaceOrder.Clicked += PlaceOrder_Clicked;
            PlaceOrder.IsEnabled = true;
            FrameButtonOrder.Children.Add(PlaceOrder);
            refillHeaderContent.Children.Add(FrameButtonOrder);

            FrameRefillHeader.Content = refillHeaderContent;
            FrameMedInfo.Children.Add(FrameRefillHeader);
            orderScroll.Content = FrameMedInfo;
            OrderStatus.Content = orderScroll;

            ((IDataTemplate)demandTemplate).LoadTemplate = new DemandItemTemplateLoader {
                parentValues = new object[] {
                    demandTemplate,
                    lDemandView,
                    FrameListView,
                    refillHeaderContent,
                    FrameRefillHeader,
                    FrameMedInfo,
                    orderScroll,
                    OrderStatus,
                    this },
                root = this
            }.LoadDataTemplate;
            lDemandView.ItemTemplate = demandTemplate;

            // Refill status tab
            OrderStatus3 = new ContentPage {
                Title = Messages.RefillStatus,
                BackgroundImageSource = "bg1.jpg",
                IconImageSource = "RefillOrder30.png"
            };
            FrameMedInfo1 = new StackLayout {
                Padding = new Thickness(10)
            };
            StackLayout statusContent = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5),
                Spacing = 5
            };

            lbl1 = new Label {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = headerTextColor,
                VerticalOptions = LayoutOptions.Center
            };
            FrameHeader3 = new Frame {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                BackgroundColor = headerColor,
                BorderColor = headerColor,
                Content = lbl1
            };
            statusContent.Children.Add(FrameHeader3);

            FrameHeader2 = new Frame {
                HasShadow = true,
                CornerRadius = 1,
                IsVisible = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 5, 0, 0),
                BackgroundColor = Color.WhiteSmoke
            };
            StackLayout statusList = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            SearchRefillOrder = new SearchBar {
                Placeholder = Messages.SearchRequestByRequestID
            };
            SearchRefillOrder.TextChanged += SearchRefillOrder_TextChanged;
            SearchRefillOrder.PlaceholderColor = Color.Green;
            SearchRefillOrder.BackgroundColor = Color.FromHex("#D5F4E3");
            statusList.Children.Add(SearchRefillOrder);

            StackLayout listHeader = new StackLayout {
                Orientation = StackOrientation.Horizontal
            };
            lblListLab = new Label {
                Text = Messages.HeaderRefillList,
                FontSize = smallLabelSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = listTextColor
            };
            listHeader.Children.Add(lblListLab);
            lblName = new Label {
                Text = "",
                FontSize = 12,
                TextColor = listTextColor,
                TextDecorations = TextDecorations.Underline
            };
            listHeader.Children.Add(lblName);
            statusList.Children.Add(listHeader);

            ListviewRefillOrder = new ListView();
            ListviewRefillOrder.SetBinding(ListView.ItemsSourceProperty, new Binding("RefillStatusList"));
            ListviewRefillOrder.HasUnevenRows = true;
            ListviewRefillOrder.BackgroundColor = Color.WhiteSmoke;
            ListviewRefillOrder.VerticalOptions = LayoutOptions.Start;
            ListviewRefillOrder.ItemTapped += ListviewRefillOrder_ItemTapped;
            ListviewRefillOrder.Header = "";
            ListviewRefillOrder.SelectionMode = ListViewSelectionMode.None;
            ListviewRefillOrder.Footer = "";
            DataTemplate statusTemplate = new DataTemplate();
            statusList.Children.Add(ListviewRefillOrder);

            FrameHeader2.Content = statusList;
            statusContent.Children.Add(FrameHeader2);
            FrameMedInfo1.Children.Add(statusContent);
            OrderStatus3.Content = FrameMedInfo1;

            ((IDataTemplate)statusTemplate).LoadTemplate = new RefillStatusTemplateLoader {
                parentValues = new object[] {
                    statusTemplate,
                    ListviewRefillOrder,
                    statusList,
                    FrameHeader2,
                    statusContent,
                    FrameMedInfo1,
                    OrderStatus3,
                    this },
                root = this
            }.LoadDataTemplate;
            ListviewRefillOrder.ItemTemplate = statusTemplate;

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) {
                    element.StyleId = name;
                }
            }
            Register("OrderStatus", OrderStatus);
            Register("FrameMedInfo", FrameMedInfo);
            Register("FrameRefillHeaderMsg", FrameRefillHeaderMsg);
            Register("lbl", lbl);
            Register("FrameNoMedication", FrameNoMedication);
            Register("lblNoMedication", lblNoMedication);
            Register("FrameRefillHeader", FrameRefillHeader);
            Register("FrameHeaderRefillOrderContent", FrameHeaderRefillOrderContent);
            Register("PickerLocation", PickerLocation);
            Register("PickerPickupLocation", PickerPickupLocation);
            Register("PickerPrimarycare", PickerPrimarycare);
            Register("PickeSamsaCity", PickeSamsaCity);
            Register("CollectionDate", CollectionDate);
            Register("TxtMob1", TxtMob1);
            Register("ErrorMob1", ErrorMob1);
            Register("SpanTxtMob1", SpanTxtMob1);
            Register("TxtMob2", TxtMob2);
            Register("ErrorMob2", ErrorMob2);
            Register("SpanTxtMob2", SpanTxtMob2);
            Register("FrameListView", FrameListView);
            Register("lDemandView", lDemandView);
            Register("FrameButtonOrder", FrameButtonOrder);
            Register("PlaceOrder", PlaceOrder);
            Register("OrderStatus3", OrderStatus3);
            Register("FrameMedInfo1", FrameMedInfo1);
            Register("FrameHeader3", FrameHeader3);
            Register("lbl1", lbl1);
            Register("FrameHeader2", FrameHeader2);
            Register("SearchRefillOrder", SearchRefillOrder);
            Register("lblListLab", lblListLab);
            Register("lblName", lblName);
            Register("ListviewRefillOrder", ListviewRefillOrder);

            Children.Add(OrderStatus);
            Children.Add(OrderStatus3);
        }
    }
}
