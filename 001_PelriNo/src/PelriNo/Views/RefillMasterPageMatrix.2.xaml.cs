using Xamarin.Forms;

namespace PelriNo.Views
{
    public partial class RefillMasterPageMatrix : TabbedPage
    {
        #region matrix table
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

                StackLayout stackLayout1 = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                stackLayout1.SetValue(Grid.ColumnProperty, 0);
                Label label1 = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
                label1.SetBinding(Label.TextProperty, "DRUG_DESC");
                stackLayout1.Children.Add(label1);
                RowGrid.Children.Add(stackLayout1);

                StackLayout stackLayout2 = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                stackLayout2.SetValue(Grid.ColumnProperty, 1);
                Label label2 = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Black };
                label2.SetBinding(Label.TextProperty, "EXPIRY_DATE_2");
                stackLayout2.Children.Add(label2);
                RowGrid.Children.Add(stackLayout2);

                StackLayout stackLayout3 = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                stackLayout3.SetValue(Grid.ColumnProperty, 2);
                Label label3 = new Label() { HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.FillAndExpand };
                label3.SetBinding(Label.TextColorProperty, "Color");
                label3.SetBinding(Label.TextProperty, "REFILLVALIDITY");
                stackLayout3.Children.Add(label3);
                RowGrid.Children.Add(stackLayout3);

                StackLayout stackLayout4 = new StackLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                stackLayout4.SetValue(Grid.ColumnProperty, 3);

                CheckBox chkbox = new CheckBox();
                chkbox.SetBinding(CheckBox.IsCheckedProperty, new Binding() { Mode = BindingMode.TwoWay, Path = "IsChecked" });
                chkbox.CheckedChanged += CheckBox_CheckedChanged;
                chkbox.SetBinding(CheckBox.IsEnabledProperty, new Binding() { Path = "IsCheckboxEnabled" });

                chkbox.Color = Color.SeaGreen;

                stackLayout4.Children.Add(chkbox);
                RowGrid.Children.Add(stackLayout4);

                StackLayout st = new StackLayout { IsVisible = true, BackgroundColor = Color.White, Orientation = StackOrientation.Vertical };
                st.Children.Add(RowGrid);

                var cellDataTemplate = new ViewCell { View = st };

                return cellDataTemplate;
            });
        }
        #endregion
    }
}
