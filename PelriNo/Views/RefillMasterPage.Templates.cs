/*
 * Builds the row layout for the refill list on this tabbed page. A single DataTemplate factory
 * lays out a four-column grid per row: three bound text columns made by the static helper, then a
 * checkbox bound two-way to the row item and wired to the page's CheckBox_CheckedChanged handler,
 * wrapped in a ViewCell.
 */
using PelriNo.Services;
using PelriNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
    public partial class RefillMasterPage : TabbedPage
    {
        // Row template for the refill list: drug, expiry date, refill validity and a selection checkbox.
        private DataTemplate CreateRefillItemTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid,
            // checkbox and handler subscription.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(1)
                };
                // The first column sizes to the drug text, while the other three take fixed widths
                // of 90, 80 and 40 units.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                // The column indexes 0 to 2 must match the definitions above, since column 3 is
                // kept for the checkbox.
                grid.Children.Add(CreateRefillTextColumn("DRUG_DESC", 0));
                grid.Children.Add(CreateRefillTextColumn("EXPIRY_DATE", 1));
                grid.Children.Add(CreateRefillTextColumn("REFILLVALIDITY", 2));

                var checkHolder = new StackLayout
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(checkHolder, 3);

                var checkBox = new CheckBox();
                // The two-way binding writes taps back to the item's IsChecked, and CheckedChanged
                // also fires when a bound item sets that value.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
                // A false IsCheckboxEnabled on the item leaves the box visible but locked.
                checkBox.SetBinding(VisualElement.IsEnabledProperty, "IsCheckboxEnabled");
                checkBox.Color = Color.SeaGreen;
                checkHolder.Children.Add(checkBox);
                grid.Children.Add(checkHolder);

                var container = new StackLayout
                {
                    IsVisible = true,
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Vertical
                };
                container.Children.Add(grid);

                return new ViewCell
                {
                    View = container
                };
            });
        }

        /// <summary>
        /// Wraps one bold, centred label, bound to the given item property, in a white holder
        /// placed in the given grid column.
        /// </summary>
        private static StackLayout CreateRefillTextColumn(string bindingPath, int column)
        {
            var holder = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(holder, column);

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.Black
            };
            label.SetBinding(Label.TextProperty, bindingPath);
            holder.Children.Add(label);

            return holder;
        }
    }
}
