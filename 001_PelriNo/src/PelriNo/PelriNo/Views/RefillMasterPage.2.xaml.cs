using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RefillMasterPage : TabbedPage
    {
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
                ItemTemplate = new DataTemplate(LoadRefillOrderTemplate)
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
                ItemTemplate = new DataTemplate(LoadRefillTemplate)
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
                ItemTemplate = new DataTemplate(LoadDemandTemplate)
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
                ItemTemplate = new DataTemplate(LoadRefillStatusTemplate)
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
    }
}
