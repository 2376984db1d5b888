/*
 * Builds the row layouts for the page's two list views in code rather than XAML.
 * DemandItemTemplateLoader builds its row by calling the page's RefillMatrixItemTemplate and
 * creating its content. RefillStatusTemplateLoader instead makes a fresh RequestCellTemplate on
 * every call. RequestCellTemplate builds a ViewCell whose grid shows an icon beside a request ID,
 * date, arrow and status, each bound by property name to the row's item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrix : TabbedPage
    {
        /// <summary>
        /// These controls are declared as fields, so every part of this partial class can reach
        /// them by name.
        /// </summary>
        private ContentPage OrderStatus, OrderStatus3;
        private StackLayout FrameMedInfo, FrameMedInfo1, FrameHeaderRefillOrderContent, FrameListView, FrameButtonOrder;
        private Frame FrameRefillHeaderMsg, FrameNoMedication, FrameRefillHeader, FrameHeader3, FrameHeader2;
        private Label lbl, lblNoMedication, ErrorMob1, ErrorMob2, lbl1, lblListLab, lblName;
        private Picker PickerLocation, PickerPickupLocation, PickerPrimarycare, PickeSamsaCity;
        private DatePicker CollectionDate;
        private Entry TxtMob1, TxtMob2;
        private Span SpanTxtMob1, SpanTxtMob2;
        private ListView lDemandView, ListviewRefillOrder;
        private Button PlaceOrder;
        private SearchBar SearchRefillOrder;

        // Medication row of the order tab (RefillMatrixItemTemplate).
        private sealed class DemandItemTemplateLoader
        {
            internal object[] parentValues;
            internal RefillMasterPageMatrix root;

            /// <summary>
            /// Each call creates new content from the template, so no two rows share view
            /// instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // root has to be assigned before this runs, or the call throws a
                // NullReferenceException.
                return root.RefillMatrixItemTemplate().CreateContent();
            }
        }

        // Order row of the status tab (RequestCellTemplate).
        private sealed class RefillStatusTemplateLoader
        {
            internal object[] parentValues;
            internal RefillMasterPageMatrix root;

            internal object LoadDataTemplate()
            {
                // root and parentValues are not consulted, so the status rows do not depend on the
                // page's state.
                return new RequestCellTemplate().LoadDataTemplate();
            }
        }

        internal sealed partial class RequestCellTemplate
        {
            internal object LoadDataTemplate()
            {
                // A RowSpacing of 0 keeps the three text lines stacked tightly. The 5-unit padding
                // separates neighbouring rows.
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0
                };
                // Row 0 sizes itself to the request ID, and rows 1 and 2 share the remaining
                // height equally. The columns are an auto-width icon, a star-width text column and
                // an auto-width arrow.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var image = new Image
                {
                    Source = "refillMedicationDet.png",
                    HeightRequest = 45,
                    WidthRequest = 45
                };
                Grid.SetColumn(image, 0);
                // The icon spans all three rows, so the text lines stack to its right.
                Grid.SetRowSpan(image, 3);
                grid.Children.Add(image);

                var requestLabel = new Label();
                Grid.SetRow(requestLabel, 0);
                Grid.SetColumn(requestLabel, 1);
                // The label spans columns 1–2 because the arrow column is used only in row 1, so
                // row 0 can use that width.
                Grid.SetColumnSpan(requestLabel, 2);
                requestLabel.SetBinding(Label.TextProperty, "REQUEST_ID");
                requestLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                requestLabel.FontAttributes = FontAttributes.Bold;
                requestLabel.HorizontalTextAlignment = TextAlignment.Start;
                requestLabel.TextColor = Color.Black;
                grid.Children.Add(requestLabel);

                var dateLabel = new Label();
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 1);
                // A DateTime is shown as day/month/year with 24-hour time. A plain string value
                // ignores the format and is shown unchanged.
                dateLabel.SetBinding(Label.TextProperty, new Binding("ORDER_DATE_TIME", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
                dateLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                dateLabel.TextColor = Color.Black;
                grid.Children.Add(dateLabel);

                var arrowLabel = new Label();
                Grid.SetRow(arrowLabel, 1);
                Grid.SetColumn(arrowLabel, 2);
                arrowLabel.SetBinding(Label.TextProperty, "ARROW_DIR");
                arrowLabel.FontAttributes = FontAttributes.Bold;
                arrowLabel.HorizontalOptions = LayoutOptions.End;
                arrowLabel.VerticalOptions = LayoutOptions.Center;
                arrowLabel.HorizontalTextAlignment = TextAlignment.End;
                arrowLabel.TextColor = Color.Black;
                // Android names the font by its asset file plus a family after '#', and iOS by its
                // family name. On other platforms null falls back to the default font.
                arrowLabel.FontFamily = Device.RuntimePlatform == Device.Android
                    ? "Font Awesome 5 Free-Solid-900.otf#Font Awesome 5 Free Solid"
                    : Device.RuntimePlatform == Device.iOS
                        ? "Font Awesome 5 Free"
                        : null;
                grid.Children.Add(arrowLabel);

                var statusLabel = new Label();
                Grid.SetRow(statusLabel, 2);
                Grid.SetColumn(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 2);
                statusLabel.SetBinding(Label.TextProperty, "STATUS");
                statusLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                statusLabel.HorizontalTextAlignment = TextAlignment.Start;
                statusLabel.TextColor = Color.Black;
                grid.Children.Add(statusLabel);

                // The grid is wrapped in a ViewCell because a ListView item template has to
                // produce a cell, not a bare view.
                return new ViewCell { View = grid };
            }
        }
    }
}
