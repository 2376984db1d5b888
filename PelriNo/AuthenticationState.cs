using Xamarin.Auth;

namespace PelriNo
{
    // Helper class to store the authenticator object
    public class AuthenticationState
    {
        /// <summary>
        /// Static, so one instance is shared process-wide; null until assigned.
        /// </summary>
        public static OAuth2Authenticator Authenticator;
    }

}
