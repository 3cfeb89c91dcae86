/*
 * Lets MVC views translate a resource key, with the key itself shown when no translation is found.
 */
using System.Web;
using System.Web.Mvc;

namespace EPiServer.Optimizely.Helpers
{
    public static class HtmlHelperExtensions
    {
        public static string Translate(this HtmlHelper<object> htmlHelper, string resourceKey, params object[] args)
        {
            return resourceKey.Translate(args);
        }
    }
}
