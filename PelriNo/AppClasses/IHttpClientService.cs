/*
 * Exposes the shared HttpClient and its cookie store to pages.
 */
using System.Net;
using System.Net.Http;

namespace PelriNo
{
    public interface IHttpClientService
    {
        HttpClient Client { get; }
        CookieContainer Cookies { get; }
    }
}
