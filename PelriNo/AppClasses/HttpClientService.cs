using System;
using System.Net;
using System.Net.Http;

[assembly: Xamarin.Forms.Dependency(typeof(PelriNo.AppClasses.HttpClientService))]

namespace PelriNo.AppClasses
{
    // One HttpClient for the whole app, over a handler that keeps the cookies.
    public class HttpClientService : IHttpClientService
    {
        /// <summary>
        /// These are static, so every resolved instance shares one client and one cookie jar.
        /// Cookies set by one response go out with later requests.
        /// </summary>
        static readonly CookieContainer cookies = new CookieContainer();
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, UseCookies = true })
        {
            // Requests that run longer than 60 seconds are cancelled.
            Timeout = TimeSpan.FromSeconds(60)
        };

        public HttpClient Client => client;
        public CookieContainer Cookies => cookies;
    }
}
