using Xamarin.Forms;

namespace PelriNo.Views {
    public partial class RefillMasterPage : TabbedPage {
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
