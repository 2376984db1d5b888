/*
 * Builds the two-tab refill page entirely in code. The first tab is for placing an order: message
 * frames, pickers, a date, two mobile entries, a medication list and an order button, all in one
 * scroll view. The second tab lists past orders under a search bar. Controls get their lists and
 * date limits by binding to binding-context properties, and user events go to the page's handlers.
 * The two template loaders build each list row on demand.
 */
using PelriNo.Services;
using PelriNo.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrixCer : TabbedPage
    {
        /// <summary>
        /// Every control field is created once in InitializeComponent, so the page's handlers can
        /// show, hide or read these controls later.
        /// </summary>
        private ContentPage OrderStatus, OrderStatus3;
        private StackLayout FrameMedInfo, FrameHeaderRefillOrderContent, FrameListView, FrameButtonOrder, FrameMedInfo1;
        private Label lbl, lbl12, lblNoMedication, ErrorMob1, ErrorMob2, lbl1, lblListLab, lblName;
        private Frame FrameRefillHeaderMsg, FrameRefillHeaderMsg1, FrameNoMedication, FrameRefillHeader, FrameHeader3, FrameHeader2;
        private Picker PickerLocation, PickerPickupLocation, PickerPrimarycare, PickeSamsaCity;
        private DatePicker CollectionDate;
        private Entry TxtMob1, TxtMob2;
        private Span SpanTxtMob1, SpanTxtMob2;
        private ListView lDemandView, ListviewRefillOrder;
        private Button PlaceOrder;
        private SearchBar SearchRefillOrder;

        // Medication row of the order tab (CreateRefillItemTemplate).
        private sealed class DemandItemTemplateLoader
        {
            internal object[] parentValues;
            internal RefillMasterPageMatrixCer root;

            /// <summary>
            /// The ListView calls this through the DataTemplate once per row, so each medication
            /// row gets its own fresh view tree.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.CreateRefillItemTemplate().CreateContent();
            }
        }

        // Order row of the status tab: "View file" button (SEQID), request id, order date, arrow and status.
        private sealed class RefillStatusTemplateLoader
        {
            internal object[] parentValues;
            internal RefillMasterPageMatrixCer root;

            /// <summary>
            /// Lays out a 3×3 grid with Auto-sized outer columns. The button sits in column 0 and
            /// spans all rows. The request id spans columns 1–2 in row 0, the date and arrow share
            /// row 1, and the status spans columns 1–2 in row 2.
            /// </summary>
            internal object LoadDataTemplate()
            {
                double smallLabel = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                var grid = new Grid { Padding = new Thickness(5), RowSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var viewFile = new Button
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 5, 0, 0),
                    Text = Messages.ViewFile,
                    HeightRequest = 35,
                    BackgroundColor = Color.SeaGreen,
                    FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Button)),
                    TextColor = Color.White
                };
                // The row's SEQID rides on the button as CommandParameter, so the single shared
                // Clicked handler can tell which order was pressed.
                viewFile.SetBinding(Button.CommandParameterProperty, "SEQID");
                viewFile.Clicked += root.Button_Clicked;
                Grid.SetRowSpan(viewFile, 3);
                grid.Children.Add(viewFile);

                var requestLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontAttributes = FontAttributes.Bold, FontSize = smallLabel, TextColor = Color.Black };
                requestLabel.SetBinding(Label.TextProperty, "REQUEST_ID");
                Grid.SetColumn(requestLabel, 1);
                Grid.SetColumnSpan(requestLabel, 2);
                grid.Children.Add(requestLabel);

                var dateLabel = new Label { FontSize = smallLabel, TextColor = Color.Black };
                // Shows the order time with the day before the month and a 24-hour clock.
                dateLabel.SetBinding(Label.TextProperty, new Binding("ORDER_DATE_TIME", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 1);
                grid.Children.Add(dateLabel);

                // ARROW_DIR supplies a glyph drawn with Font Awesome. Android names the font as
                // "asset file#family", iOS by family name, and any other platform gets null, the
                // default font.
                var arrowLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.Black,
                    FontFamily = Device.RuntimePlatform == Device.Android ? "Font Awesome 5 Free-Solid-900.otf#Font Awesome 5 Free Solid"
                        : Device.RuntimePlatform == Device.iOS ? "Font Awesome 5 Free" : null
                };
                arrowLabel.SetBinding(Label.TextProperty, "ARROW_DIR");
                Grid.SetRow(arrowLabel, 1);
                Grid.SetColumn(arrowLabel, 2);
                grid.Children.Add(arrowLabel);

                var statusLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = smallLabel, TextColor = Color.Black };
                statusLabel.SetBinding(Label.TextProperty, "STATUS");
                Grid.SetRow(statusLabel, 2);
                Grid.SetColumn(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 2);
                grid.Children.Add(statusLabel);

                // ListView item templates must produce a Cell, so the grid is wrapped in a
                // ViewCell.
                return new ViewCell { View = grid };
            }
        }

        /// <summary>
        /// On the order tab, the no-medication frame and the whole order frame start hidden. Inside
        /// that frame only the location picker is visible; the pickup, primary-care and city
        /// pickers and the date stay hidden. Both mobile entries accept at most 10 numeric
        /// characters; the second starts prefilled with "05". Their error labels start hidden. Tabs
        /// are added in order, so the order tab comes first. The status list disables selection, so
        /// it only reacts to taps.
        /// </summary>
        private void InitializeComponent()
        {
            Color messageBackground = Color.FromHex("#FBF1CA");
            Color messageText = Color.FromHex("#866D0D");
            Color pickerTitle = Color.FromHex("#9E9E9E");
            Color listHeader = Color.FromHex("#43A047");
            double smallLabel = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double smallPicker = Device.GetNamedSize(NamedSize.Small, typeof(Picker));
            double smallDatePicker = Device.GetNamedSize(NamedSize.Small, typeof(DatePicker));

            Visual = VisualMarker.Material;
            Title = Messages.TxtRefill;
            NavigationPage.SetHasNavigationBar(this, true);
            CurrentPageChanged += TabbedPage_CurrentPageChanged;

            // Refill order tab
            OrderStatus = new ContentPage
            {
                Title = Messages.RefillOrder,
                BackgroundImageSource = "bg1.jpg",
                IconImageSource = "Refill32.png"
            };

            FrameMedInfo = new StackLayout { Padding = new Thickness(10) };

            lbl = new Label
            {
                Text = Messages.RefillTime,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = messageText,
                VerticalOptions = LayoutOptions.Center
            };
            FrameRefillHeaderMsg = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = true,
                Padding = new Thickness(5),
                BackgroundColor = messageBackground,
                BorderColor = messageBackground,
                Content = lbl
            };
            FrameMedInfo.Children.Add(FrameRefillHeaderMsg);

            lbl12 = new Label
            {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = messageText,
                VerticalOptions = LayoutOptions.Center
            };
            FrameRefillHeaderMsg1 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = true,
                Padding = new Thickness(5),
                BackgroundColor = messageBackground,
                BorderColor = messageBackground,
                Content = lbl12
            };
            FrameMedInfo.Children.Add(FrameRefillHeaderMsg1);

            lblNoMedication = new Label
            {
                Text = Messages.novalidmed,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = messageText,
                VerticalOptions = LayoutOptions.Center
            };
            FrameNoMedication = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = false,
                Padding = new Thickness(5),
                BackgroundColor = messageBackground,
                BorderColor = messageBackground,
                Content = lblNoMedication
            };
            FrameMedInfo.Children.Add(FrameNoMedication);

            FrameRefillHeader = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = false,
                Padding = new Thickness(5),
                Margin = new Thickness(0, 5, 0, 0),
                BackgroundColor = Color.WhiteSmoke
            };

            var orderContent = new StackLayout();

            FrameHeaderRefillOrderContent = new StackLayout();

            PickerLocation = new Picker
            {
                IsVisible = true,
                Title = Messages.SelectLocation,
                TitleColor = pickerTitle,
                FontSize = smallPicker,
                TextColor = Color.Black,
                ItemDisplayBinding = new Binding("LocationName")
            };
            PickerLocation.SetBinding(Picker.ItemsSourceProperty, "LocationList");
            PickerLocation.SelectedIndexChanged += PickerLocation_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerLocation);

            PickerPickupLocation = new Picker
            {
                IsVisible = false,
                Title = Messages.lblPickUpLocation,
                TextColor = Color.Black,
                TitleColor = pickerTitle,
                FontSize = smallPicker,
                ItemDisplayBinding = new Binding("LOC_DESC")
            };
            PickerPickupLocation.SetBinding(Picker.ItemsSourceProperty, "PickupLocationList");
            PickerPickupLocation.SelectedIndexChanged += PickerPickupLocation_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerPickupLocation);

            PickerPrimarycare = new Picker
            {
                IsVisible = false,
                Title = Messages.SelectPrimarycare,
                TextColor = Color.Black,
                TitleColor = pickerTitle,
                FontSize = smallPicker,
                ItemDisplayBinding = new Binding("LOC_DESC")
            };
            PickerPrimarycare.SetBinding(Picker.ItemsSourceProperty, "PrimarycareList");
            PickerPrimarycare.SelectedIndexChanged += PickerPrimarycare_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickerPrimarycare);

            PickeSamsaCity = new Picker
            {
                IsVisible = false,
                Title = Messages.SelectCityName,
                TextColor = Color.Black,
                TitleColor = pickerTitle,
                FontSize = smallPicker,
                ItemDisplayBinding = new Binding("CITY_ENG")
            };
            PickeSamsaCity.SetBinding(Picker.ItemsSourceProperty, "LookupCityList");
            PickeSamsaCity.SelectedIndexChanged += PickeSamsaCity_SelectedIndexChanged;
            FrameHeaderRefillOrderContent.Children.Add(PickeSamsaCity);

            CollectionDate = new DatePicker
            {
                IsVisible = false,
                TextColor = Color.Black,
                FontSize = smallDatePicker
            };
            CollectionDate.SetBinding(DatePicker.MinimumDateProperty, "MinDate");
            CollectionDate.SetBinding(DatePicker.MaximumDateProperty, "MaxDate");
            CollectionDate.SetBinding(DatePicker.DateProperty, "SelectedDate");
            CollectionDate.DateSelected += CollectionDate_DateSelected;
            FrameHeaderRefillOrderContent.Children.Add(CollectionDate);

            TxtMob1 = new Entry
            {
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

            SpanTxtMob1 = new Span { TextColor = Color.Red, Text = Messages.spanMobile1 };
            var errorMob1Text = new FormattedString();
            errorMob1Text.Spans.Add(SpanTxtMob1);
            ErrorMob1 = new Label { IsVisible = false, FormattedText = errorMob1Text };
            FrameHeaderRefillOrderContent.Children.Add(ErrorMob1);

            TxtMob2 = new Entry
            {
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

            SpanTxtMob2 = new Span { TextColor = Color.Red, Text = Messages.spanMobile1 };
            var errorMob2Text = new FormattedString();
            errorMob2Text.Spans.Add(SpanTxtMob2);
            ErrorMob2 = new Label { IsVisible = false, FormattedText = errorMob2Text };
            FrameHeaderRefillOrderContent.Children.Add(ErrorMob2);

            orderContent.Children.Add(FrameHeaderRefillOrderContent);

            FrameListView = new StackLayout();
            lDemandView = new ListView { HasUnevenRows = true };
            lDemandView.SetBinding(ListView.ItemsSourceProperty, "LifeDemandList");

            var orderScroll = new ScrollView();

            var demandTemplateLoader = new DemandItemTemplateLoader { root = this };
            var demandTemplate = new DataTemplate(demandTemplateLoader.LoadDataTemplate);
            demandTemplateLoader.parentValues = new object[]
            {
                demandTemplate, lDemandView, FrameListView, orderContent, FrameRefillHeader,
                FrameMedInfo, orderScroll, OrderStatus, this
            };
            lDemandView.ItemTemplate = demandTemplate;
            FrameListView.Children.Add(lDemandView);
            orderContent.Children.Add(FrameListView);

            FrameButtonOrder = new StackLayout();
            PlaceOrder = new Button
            {
                Text = Messages.PlaceOrder,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 50,
                IsEnabled = true
            };
            PlaceOrder.Clicked += PlaceOrder_Clicked;
            FrameButtonOrder.Children.Add(PlaceOrder);
            orderContent.Children.Add(FrameButtonOrder);

            FrameRefillHeader.Content = orderContent;
            FrameMedInfo.Children.Add(FrameRefillHeader);

            orderScroll.Content = FrameMedInfo;
            OrderStatus.Content = orderScroll;
            Children.Add(OrderStatus);

            // Refill status tab
            OrderStatus3 = new ContentPage
            {
                Title = Messages.RefillStatus,
                BackgroundImageSource = "bg1.jpg",
                IconImageSource = "RefillOrder30.png"
            };

            FrameMedInfo1 = new StackLayout { Padding = new Thickness(10) };

            var statusContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5),
                Spacing = 5
            };

            lbl1 = new Label
            {
                Text = Messages.RefillHeaderMsg,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = messageText,
                VerticalOptions = LayoutOptions.Center
            };
            FrameHeader3 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = true,
                Padding = new Thickness(10),
                BackgroundColor = messageBackground,
                BorderColor = messageBackground,
                Content = lbl1
            };
            statusContent.Children.Add(FrameHeader3);

            FrameHeader2 = new Frame
            {
                HasShadow = true,
                CornerRadius = 1f,
                IsVisible = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 5, 0, 0),
                BackgroundColor = Color.WhiteSmoke
            };

            var statusList = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

            SearchRefillOrder = new SearchBar
            {
                Placeholder = Messages.SearchRequestByRequestID,
                PlaceholderColor = Color.Green,
                BackgroundColor = Color.FromHex("#D5F4E3")
            };
            SearchRefillOrder.TextChanged += SearchRefillOrder_TextChanged;
            statusList.Children.Add(SearchRefillOrder);

            var listHeaderRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            lblListLab = new Label
            {
                Text = Messages.HeaderRefillList,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = listHeader
            };
            listHeaderRow.Children.Add(lblListLab);
            lblName = new Label
            {
                Text = "",
                FontSize = 12,
                TextColor = listHeader,
                TextDecorations = TextDecorations.Underline
            };
            listHeaderRow.Children.Add(lblName);
            statusList.Children.Add(listHeaderRow);

            ListviewRefillOrder = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = Color.WhiteSmoke,
                VerticalOptions = LayoutOptions.Start,
                Header = "",
                SelectionMode = ListViewSelectionMode.None,
                Footer = ""
            };
            ListviewRefillOrder.SetBinding(ListView.ItemsSourceProperty, "RefillStatusList");
            ListviewRefillOrder.ItemTapped += ListviewRefillOrder_ItemTapped;

            var statusTemplateLoader = new RefillStatusTemplateLoader { root = this };
            var statusTemplate = new DataTemplate(statusTemplateLoader.LoadDataTemplate);
            statusTemplateLoader.parentValues = new object[]
            {
                statusTemplate, ListviewRefillOrder, statusList, FrameHeader2, statusContent,
                FrameMedInfo1, OrderStatus3, this
            };
            ListviewRefillOrder.ItemTemplate = statusTemplate;
            statusList.Children.Add(ListviewRefillOrder);

            FrameHeader2.Content = statusList;
            statusContent.Children.Add(FrameHeader2);
            FrameMedInfo1.Children.Add(statusContent);
            OrderStatus3.Content = FrameMedInfo1;
            Children.Add(OrderStatus3);
        }
    }
}
