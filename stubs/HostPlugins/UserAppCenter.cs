// Stands in for the outside crash/event-log service (App Center) the app's start writes to (App.xaml.cs: UserAppCenter.AppCenterSecretKey.APPCenterLogError); writes to the debug output.
namespace UserAppCenter
{
    public static class AppCenterSecretKey
    {
        public static void APPCenterLogError(string message)
        {
            System.Diagnostics.Debug.WriteLine("[AppCenter] " + message);
        }
    }
}
