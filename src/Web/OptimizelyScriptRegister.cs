/*
 * Adds the project's tracking script to the page header for public page requests. Requests to
 * system directories and pages in edit mode get no script. No script is added either when no
 * settings record exists or when the stored identifier is blank or has characters outside the
 * allowed set.
 */
using System.Text.RegularExpressions;
using EPiServer.Framework.Web.Resources;
using EPiServer.Optimizely.Configuration;
using EPiServer.Web;
using EPiServer.Editor;

namespace EPiServer.Optimizely.Web
{
    [ClientResourceRegister]
    public class OptimizelyScriptRegister : IClientResourceRegister
    {
        /// <summary>
        /// The pattern matches an empty string too, but the whitespace check before it rejects
        /// empty values. Limiting the identifier to letters, digits, hyphen and underscore keeps it
        /// a single plain segment of the script path.
        /// </summary>
        private static readonly Regex _regexAllowedCharacters = new Regex(@"^[0-9a-zA-Z\-_]*$", RegexOptions.Compiled);

        public void RegisterResources(IRequiredClientResourceList requiredResources, System.Web.HttpContextBase context)
        {
            if (HttpRequestSupport.IsRequestSystemDirectory || PageEditing.PageIsInEditMode)
            {
                return;
            }

            var settings = OptimizelySettings.Current;
            if (settings == null || string.IsNullOrWhiteSpace(settings.ProjectId) || !_regexAllowedCharacters.IsMatch(settings.ProjectId))
            {
                return;
            }

            // The URL has no scheme, so the browser uses the page's own protocol; an identifier of
            // abc_1 gives //cdn.optimizely.com/js/abc_1.js.
            var url = $"//cdn.optimizely.com/js/{settings.ProjectId}.js";
            // The script is registered under one fixed name for the add-on and rendered in the
            // header rather than the footer.
            requiredResources.RequireScript(url, "EPiServer.Optimizely", null).AtHeader();
        }
    }
}
