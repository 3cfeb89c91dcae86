/*
 * Translation helpers built on the CMS localization service, plus a wrapper for adding a query
 * string to a URL. Translate falls back to the key or to a given fallback, and it formats the
 * result only when arguments are passed.
 */
using EPiServer.Framework.Localization;

namespace EPiServer.Optimizely.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Captured once when the type initializes, and then shared by every call.
        /// </summary>
        private static LocalizationService _localizationService = LocalizationService.Current;

        public static string AddQueryString(this string url, string name, string value)
        {
            return UriSupport.AddQueryString(url, name, value);
        }

        public static string Translate(this string resourceKey, params object[] args)
        {
            // The key doubles as the fallback, so a missing translation shows the key itself.
            return Translate(resourceKey, resourceKey, args);
        }

        public static string Translate(this string resourceKey, string fallback, params object[] args)
        {
            // With no arguments the text is returned unformatted, so literal braces survive. With
            // arguments, "Saved {0}" and "x" give "Saved x".
            if (args != null && args.Length > 0)
            {
                return string.Format(_localizationService.GetString(resourceKey, fallback), args);
            }

            return _localizationService.GetString(resourceKey, fallback);
        }
    }
}
