// Stands in for CefSharp.Cef, CefSettings, Cookie and the global cookie manager of CefSharp (not
// served here). No browser process starts: Initialize only records that it ran, and the cookie
// manager keeps the cookies it is given in memory.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        private static readonly ICookieManager GlobalCookieManager = new CookieManager();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Unlike CefSharp, which starts the browser process and applies the settings, this stub
        /// ignores settings and performDependencyCheck and only records that it ran.
        /// </summary>
        public static bool Initialize(CefSettings settings, bool performDependencyCheck)
        {
            if (IsInitialized)
                return false;
            IsInitialized = true;
            return true;
        }

        public static ICookieManager GetGlobalCookieManager()
        {
            return GlobalCookieManager;
        }
    }

    public class CefSettings
    {
        public string Locale { get; set; }

        public string AcceptLanguageList { get; set; }

        public string CachePath { get; set; }

        public bool PersistSessionCookies { get; set; }

        public bool PersistUserPreferences { get; set; }
    }

    public class Cookie
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string Domain { get; set; }

        public bool Secure { get; set; }

        public DateTime? Expires { get; set; }
    }

    public interface ICookieManager
    {
        Task<bool> SetCookieAsync(string url, Cookie cookie);
    }

    internal sealed class CookieManager : ICookieManager
    {
        private readonly ConcurrentDictionary<string, Cookie> _cookies = new ConcurrentDictionary<string, Cookie>();

        public Task<bool> SetCookieAsync(string url, Cookie cookie)
        {
            if (string.IsNullOrEmpty(url) || cookie == null || string.IsNullOrEmpty(cookie.Name))
                return Task.FromResult(false);
            _cookies[(cookie.Domain ?? new Uri(url).Host) + "|" + cookie.Name] = cookie;
            return Task.FromResult(true);
        }
    }
}
