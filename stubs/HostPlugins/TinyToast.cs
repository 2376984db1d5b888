// Stands in for the TinyToast toast-notification plug-in the app's start initialises (App.xaml.cs: TinyToast.Init()); shows nothing.
namespace PelriNo.Helpers
{
    public static class TinyToast
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
