/*
 * A settings page with two buttons that switch the app's language. The choice is saved under
 * SelectedLang and applied to the Messages resources and the current thread's cultures. The shell
 * is then rebuilt so its pages are created again with the new texts.
 */
using System.Globalization;
using Plugin.Settings;
using Xamarin.Forms;

namespace PelriNo.Views
{
    // Menu "Setting": choose the app language, then go back to the shell in that language.
    public class LanguagePage : ContentPage
    {
        public LanguagePage()
        {
            Title = Messages.TxtSettings;
            BackgroundImageSource = "bg1.jpg";
            FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;

            var BtnEnglish = new Button { Text = "English", TextColor = Color.White, BackgroundColor = Color.FromHex("#088da5") };
            var BtnArabic = new Button { Text = "Arabic", TextColor = Color.White, BackgroundColor = Color.FromHex("#088da5") };
            BtnEnglish.Clicked += (sender, e) => SetLanguage("en");
            BtnArabic.Clicked += (sender, e) => SetLanguage("ar");

            Content = new StackLayout
            {
                Padding = new Thickness(20),
                Spacing = 10,
                Children =
                {
                    new Label { Text = Messages.TxtPreferedLanguage, FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Color.Black },
                    BtnEnglish,
                    BtnArabic
                }
            };
        }

        void SetLanguage(string lang)
        {
            // The order matters: Messages.Culture must be set before MasterPage is constructed,
            // since texts such as this page's Title are read from Messages in constructors.
            CrossSettings.Current.AddOrUpdateValue("SelectedLang", lang);
            Messages.Culture = new CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            // Replacing MainPage drops the whole current navigation stack, this page included.
            Application.Current.MainPage = new MasterPage();
        }
    }
}
