/*
 * Stand-in for the host CMS: access checks on the request's user, URL helpers, localization from
 * the XML files in the folder that the localizationPath app setting names, languages, the module
 * table and paths, and the Web Forms admin plug-in types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Xml.Linq;
using EPiServer.Data;
using EPiServer.Framework.Localization;
using EPiServer.ServiceLocation;
using EPiServer.Shell.Modules;

namespace EPiServer
{
    public static class UriSupport
    {
        public static string Combine(string path1, string path2) => path1.TrimEnd('/') + "/" + path2.TrimStart('/');

        public static string AddQueryString(string url, string name, string value) =>
            url + (url.Contains("?") ? "&" : "?") + HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(value);
    }
}

namespace EPiServer.Core
{
    public class AccessDeniedException : HttpException
    {
        public AccessDeniedException() : base(403, "Access denied.")
        {
        }
    }
}

namespace EPiServer.Security
{
    public class PrincipalInfo
    {
        private IPrincipal _principal;

        public static PrincipalInfo Current => new PrincipalInfo { _principal = HttpContext.Current?.User ?? Thread.CurrentPrincipal };

        public static bool HasEditAccess => Current._principal.IsInRole("WebEditors") || Current._principal.IsInRole("WebAdmins");

        public bool HasPathAccess(string path) => UrlAuthorizationModule.CheckUrlAccessForPrincipal(path, _principal, "GET");
    }
}

namespace EPiServer.Framework.Localization
{
    public class LocalizationService
    {
        private readonly Lazy<XElement[]> _languages = new Lazy<XElement[]>(() =>
            Directory.GetFiles(Host.MapPath(Host.Settings["localizationPath"]), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements("language")).ToArray());

        public static LocalizationService Current { get; } = new LocalizationService();

        // Finds a key such as /optimizely/admin/name below a language, the current UI culture's first.
        public string GetString(string resourceKey, string fallback) => _languages.Value
            .OrderBy(l => (string)l.Attribute("id") == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName ? 0 : 1)
            .Select(l => resourceKey.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Aggregate(l, (e, name) => e?.Element(name)))
            .FirstOrDefault(e => e != null)?.Value ?? fallback;
    }
}

namespace EPiServer.DataAbstraction
{
    public class LanguageBranch
    {
        public string LanguageID { get; set; }
    }

    public interface ILanguageBranchRepository
    {
        LanguageBranch LoadFirstEnabledBranch();
        IList<LanguageBranch> ListEnabled();
    }

    public class LanguageBranchRepository : ILanguageBranchRepository
    {
        private readonly List<LanguageBranch> _enabled;

        public LanguageBranchRepository(IEnumerable<LanguageBranch> enabled) => _enabled = enabled.ToList();
        public LanguageBranch LoadFirstEnabledBranch() => _enabled.FirstOrDefault();
        public IList<LanguageBranch> ListEnabled() => _enabled.ToList();
    }
}

namespace EPiServer.Shell.Modules
{
    public class ShellModule
    {
        public string Name { get; set; }
        public string ResourceBasePath { get; set; }
        public string HelpUrl { get; set; }

        public string GetHelpUrl() => HelpUrl;
    }

    public class ModuleTable : List<ShellModule>
    {
        public ShellModule GetModuleOrDefault(Assembly assembly) => Find(m => m.Name == assembly.GetName().Name);
    }
}

namespace EPiServer.Shell
{
    // Paths inside the folder of the module that owns the type's assembly.
    public static class Paths
    {
        public static string ToResource(Type moduleType, string path) =>
            UriSupport.Combine(ServiceLocator.Current.GetInstance<ModuleTable>().GetModuleOrDefault(moduleType.Assembly).ResourceBasePath, path);

        public static string ToClientResource(Type moduleType, string path) => ToResource(moduleType, path);
    }
}

namespace EPiServer.Shell.WebForms
{
    public class WebFormsBase : Page
    {
        public string Translate(string key) => LocalizationService.Current.GetString(key, key);
    }
}

namespace EPiServer.PlugIn
{
    public enum PlugInArea
    {
        AdminMenu = 1
    }

    /// <summary>
    /// The public GuiPlugInAttribute also carries properties such as DisplayName, Description and
    /// SortIndex. This stub keeps only Area, UrlFromModuleFolder and LanguagePath, and nothing in
    /// it reads them to build a menu.
    /// </summary>
    public class GuiPlugInAttribute : Attribute
    {
        public PlugInArea Area { get; set; }
        public string UrlFromModuleFolder { get; set; }
        public string LanguagePath { get; set; }
    }
}
