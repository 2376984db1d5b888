/*
 * A full-screen spinner popup that cannot be dismissed by the back button or by a tap outside, so
 * only LoderClass.closeloader removes it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PelriNo
{
    // The loading popup: a running ActivityIndicator, shown through LoderClass.showloader.
    public class MyPopupPage : PopupPage
    {
        public MyPopupPage()
        {
            Content = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Returning true swallows the hardware back press while loading.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
