using Xamarin.Essentials;

namespace PelriNo
{
    public class NetworkCheckClass
    {
        // True when the device has internet access.
        public static bool NetworkStatus()
        {
            // Limited or local-only connections count as offline here.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
