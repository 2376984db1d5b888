/*
 * Builds a refill page whose constructor loads its compiled XAML, then checks connectivity and
 * shows an alert when offline.
 */
namespace PelriNo.Views
{
    using PelriNo.AppClasses;
    using PelriNo.Assets;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefillPage : ContentPage
    {
        public RefillPage(string PATNO)
        {
            InitializeComponent();
            if (!NetworkCheckClass.NetworkStatus())
            {
                // The returned task is not awaited, so the constructor finishes before the alert
                // is dismissed.
                DisplayAlert(Messages.AlertMessage, Messages.InternetConnection, Messages.OK);
                return;
            }
        }
    }
}
