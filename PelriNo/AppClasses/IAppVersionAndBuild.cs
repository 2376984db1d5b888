namespace PelriNo
{
    // The phone host's app-version service (DependencyService), read by the sign-on version check.
    public interface IAppVersionAndBuild
    {
        /// <summary>
        /// Returns the installed app's version string as the host platform reports it.
        /// </summary>
        string GetVersionNumber();
    }
}
