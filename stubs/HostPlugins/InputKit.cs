// Stands in for Xamarin.Forms.InputKit (Plugin.InputKit.Shared.Controls): RadioButton and RadioButtonGroupView.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), "");
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, propertyChanged: OnIsCheckedChanged);
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(RadioButton), 14.0);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }

        // Raised by a tap only (not by setting IsChecked), after the tap has checked the button.
        public event EventHandler Clicked;

        // Host hook: a tap on the button. Checks it (unchecking the others of its group) and raises Clicked; a disabled button ignores it.
        public void SendClicked()
        {
            if (!IsEnabled) return;
            IsChecked = true;
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (RadioButton)bindable;
            if ((bool)newValue && button.Parent is RadioButtonGroupView group)
                group.OnChecked(button);
        }
    }

    // A StackLayout whose RadioButtons are mutually exclusive.
    public class RadioButtonGroupView : StackLayout
    {
        internal void OnChecked(RadioButton checkedButton)
        {
            foreach (var other in Children.OfType<RadioButton>().Where(b => b != checkedButton && b.IsChecked).ToList())
                other.IsChecked = false;
        }
    }
}
