// Stands in for Xamarin.Essentials (FileSystem, Share, Launcher, WebAuthenticator, Connectivity): device services that record what was asked and complete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static readonly Lazy<string> cache = new Lazy<string>(() =>
        {
            string dir = Path.Combine(Path.GetTempPath(), "PelriNo-cache-" + Environment.ProcessId);
            Directory.CreateDirectory(dir);
            return dir;
        });

        // A real, writable folder of this process (created on first use).
        public static string CacheDirectory => cache.Value;
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        // Host hook: every request handed to the share sheet, oldest first.
        public static readonly List<ShareFileRequest> Requests = new List<ShareFileRequest>();

        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            lock (Requests) Requests.Add(request);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        // Host hook: every address the app asked the device to open, oldest first.
        public static readonly List<string> Opened = new List<string>();

        public static Task<bool> TryOpenAsync(string uri)
        {
            lock (Opened) Opened.Add(uri);
            return Task.FromResult(true);
        }
    }

    public class WebAuthenticatorOptions
    {
        public Uri Url { get; set; }
        public Uri CallbackUrl { get; set; }
        public bool PrefersEphemeralWebBrowserSession { get; set; }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult() { }
        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            foreach (var p in properties) Properties[p.Key] = p.Value;
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public static class WebAuthenticator
    {
        // Host hook: every sign-in the app started, oldest first. The stand-in signs nobody in: the task ends cancelled (no token),
        // as Xamarin.Essentials' does when the user closes the sign-in page (await throws TaskCanceledException).
        public static readonly List<WebAuthenticatorOptions> Requests = new List<WebAuthenticatorOptions>();

        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl) =>
            AuthenticateAsync(new WebAuthenticatorOptions { Url = url, CallbackUrl = callbackUrl });

        public static Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions)
        {
            if (webAuthenticatorOptions == null) throw new ArgumentNullException(nameof(webAuthenticatorOptions));
            lock (Requests) Requests.Add(webAuthenticatorOptions);
            return Task.FromCanceled<WebAuthenticatorResult>(new System.Threading.CancellationToken(true));
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4,
    }

    public static class Connectivity
    {
        static volatile int access = (int)NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => (NetworkAccess)access;

        // Host hook (not in Xamarin.Essentials): what NetworkAccess reports from now on; Internet until set.
        public static void SetNetworkAccess(NetworkAccess value) => access = (int)value;
    }
}
