/*
 * Static shortcuts that resolve this add-on's resource paths, enabled language branches and shell
 * module registration. Every path is resolved against the module that owns this assembly's
 * ModuleHelper type. Language lookups use a repository that is injected from the service locator
 * on first use. GetShellModule looks the executing assembly up in the module table and returns
 * null when it is not registered.
 */
using System.Collections.Generic;
using System.Reflection;
using EPiServer.DataAbstraction;
using EPiServer.Framework;
using EPiServer.ServiceLocation;
using EPiServer.Shell;
using EPiServer.Shell.Modules;

namespace EPiServer.Optimizely.Helpers
{
    public static class ModuleHelper
    {
        /// <summary>
        /// The repository is resolved through the service locator when the field is used, not when
        /// the type loads.
        /// </summary>
        private static Injected<ILanguageBranchRepository> _languageBranchRepository;

        public const string PublicVirtualPath = "/util/Optimizely/";

        public static string MyModulePath
        {
            // An empty relative path gives the root resource path of the module.
            get { return Paths.ToResource(typeof(ModuleHelper), string.Empty); }
        }

        public static string DefaultLanguageID
        {
            // Takes the language of the first enabled branch that the repository returns.
            get { return _languageBranchRepository.Service.LoadFirstEnabledBranch().LanguageID; }
        }

        public static string ToClientResource(string virtualPath)
        {
            return Paths.ToClientResource(typeof(ModuleHelper), virtualPath);
        }

        public static string ToResource(string virtualPath)
        {
            return Paths.ToResource(typeof(ModuleHelper), virtualPath);
        }

        public static IList<LanguageBranch> GetEnabledLanguages()
        {
            return _languageBranchRepository.Service.ListEnabled();
        }

        public static ShellModule GetShellModule()
        {
            // The settings page relies on the null result to show an empty help link.
            return ServiceLocator.Current.GetInstance<ModuleTable>().GetModuleOrDefault(Assembly.GetExecutingAssembly());
        }
    }
}
