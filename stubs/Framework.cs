/*
 * Stand-in for the host CMS: its initialization engine and core web module, service locator,
 * PageBase with its setup event, client resources, and the system directory and edit mode checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;
using EPiServer.Data;
using EPiServer.DataAbstraction;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.Framework.Web.Resources;
using EPiServer.ServiceLocation;
using EPiServer.Shell.Modules;

namespace EPiServer.Framework
{
    public class InitializableModuleAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(Type dependency) => Dependency = dependency;
        public Type Dependency { get; }
    }

    internal static class HostTypes
    {
        // The classes with the attribute in the site's assemblies (its bin folder when hosted).
        public static IEnumerable<Type> With<TAttribute>() =>
            (HostingEnvironment.IsHosted ? BuildManager.GetReferencedAssemblies().Cast<Assembly>() : AppDomain.CurrentDomain.GetAssemblies())
            .Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes()).Where(t => t.IsDefined(typeof(TAttribute), false));
    }
}

namespace EPiServer.Framework.Initialization
{
    /// <summary>
    /// The public IInitializableModule also declares Uninitialize, which the initialization engine
    /// calls on shutdown. This stub has only Initialize, and its engine never uninitializes a
    /// module.
    /// </summary>
    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);
    }

    public class InitializationEngine
    {
        private readonly HashSet<Type> _done = new HashSet<Type>();

        // Initializes every [InitializableModule] class once, after the modules that it depends on.
        public void Initialize()
        {
            foreach (var type in HostTypes.With<InitializableModuleAttribute>())
            {
                Initialize(type);
            }
        }

        private void Initialize(Type type)
        {
            if (_done.Add(type))
            {
                foreach (ModuleDependencyAttribute dependency in type.GetCustomAttributes(typeof(ModuleDependencyAttribute), true))
                {
                    Initialize(dependency.Dependency);
                }
                ((IInitializableModule)Activator.CreateInstance(type)).Initialize(this);
            }
        }
    }
}

namespace EPiServer.Web
{
    [InitializableModule]
    public class InitializationModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
            var settings = Host.Settings;
            var modules = new ModuleTable();
            foreach (var name in settings.AllKeys.Where(k => k.StartsWith("module:")).Select(k => k.Substring(7)))
            {
                modules.Add(new ShellModule { Name = name, ResourceBasePath = settings["module:" + name], HelpUrl = settings["moduleHelp:" + name] });
            }
            ServiceLocator.Current.Register(modules);
            ServiceLocator.Current.Register<ILanguageBranchRepository>(new LanguageBranchRepository((settings["enabledLanguages"] ?? "")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(l => new LanguageBranch { LanguageID = l.Trim() })));
        }
    }

    public static class HttpRequestSupport
    {
        public static bool IsRequestSystemDirectory => HttpContext.Current != null && !string.IsNullOrEmpty(Host.Settings["uiPath"])
            && HttpContext.Current.Request.Path.StartsWith(Host.Settings["uiPath"], StringComparison.OrdinalIgnoreCase);
    }
}

namespace EPiServer.Editor
{
    public static class PageEditing
    {
        public static bool PageIsInEditMode => HttpContext.Current?.Request.QueryString["epieditmode"] == "true";
    }
}

namespace EPiServer.ServiceLocation
{
    public class ServiceLocator
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static ServiceLocator Current { get; } = new ServiceLocator();

        public void Register<T>(T service) => _services[typeof(T)] = service;
        public T GetInstance<T>() => (T)_services[typeof(T)];
    }

    public struct Injected<T>
    {
        public T Service => ServiceLocator.Current.GetInstance<T>();
    }
}

namespace EPiServer
{
    public class PageSetupEventArgs : EventArgs
    {
    }

    // Raises PageSetup as the page sets up and renders the required header scripts into its head.
    public class PageBase : Page
    {
        public static event Action<PageBase, PageSetupEventArgs> PageSetup;

        protected override void OnPreInit(EventArgs e)
        {
            PageSetup?.Invoke(this, new PageSetupEventArgs());
            base.OnPreInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Header.Controls.Add(new LiteralControl(RequiredClientResourceList.RenderHeader(new HttpContextWrapper(Context))));
        }
    }
}

namespace EPiServer.Framework.Web.Resources
{
    public class ClientResourceRegisterAttribute : Attribute
    {
    }

    public interface IClientResourceRegister
    {
        void RegisterResources(IRequiredClientResourceList requiredResources, HttpContextBase context);
    }

    public interface IRequiredClientResourceList
    {
        ClientResourceSettings RequireScript(string url, string name, IEnumerable<string> dependencies);
    }

    public class ClientResourceSettings
    {
        internal string Url;
        internal bool Header;

        public ClientResourceSettings AtHeader()
        {
            Header = true;
            return this;
        }
    }

    public class RequiredClientResourceList : IRequiredClientResourceList
    {
        private readonly Dictionary<string, ClientResourceSettings> _scripts = new Dictionary<string, ClientResourceSettings>();

        public ClientResourceSettings RequireScript(string url, string name, IEnumerable<string> dependencies) =>
            _scripts[name] = new ClientResourceSettings { Url = url };

        // Asks every [ClientResourceRegister] class for the request's scripts; renders those at the header.
        public static string RenderHeader(HttpContextBase context)
        {
            var list = new RequiredClientResourceList();
            foreach (var type in HostTypes.With<ClientResourceRegisterAttribute>())
            {
                ((IClientResourceRegister)Activator.CreateInstance(type)).RegisterResources(list, context);
            }
            return string.Concat(list._scripts.Values.Where(s => s.Header).Select(s => "<script src=\"" + HttpUtility.HtmlAttributeEncode(s.Url) + "\"></script>"));
        }
    }
}
