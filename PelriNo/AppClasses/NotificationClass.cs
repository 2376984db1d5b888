/*
 * Registers this memberless class with the Xamarin.Forms dependency service for resolution.
 */
[assembly: Xamarin.Forms.Dependency(typeof(PelriNo.AppClasses.NotificationClass))]

namespace PelriNo.AppClasses
{
    using Xamarin.Essentials;
    using Xamarin.Forms;

    class NotificationClass
    {

    }
}
