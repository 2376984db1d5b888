using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrixCer : TabbedPage
    {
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
                var label2 = new CheckBox { Color = Color.SeaGreen };
                label2.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked", BindingMode.TwoWay));
                label2.CheckedChanged += CheckBox_CheckedChanged;
                label2.SetBinding(VisualElement.IsEnabledProperty, "ISVALIDREFILL");

                Grid.SetColumn(stackLayout2, 3);
                stackLayout2.Children.Add(label2);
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
    }
}
