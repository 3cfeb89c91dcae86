/*
 * Hooks the add-on into the CMS initialization engine so that it runs after the core web module.
 * On startup it logs a message and subscribes an empty handler to the page setup event of Web
 * Forms pages. Uninitialize and Preload do nothing.
 */
using EPiServer.Core;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.Logging;
using EPiServer.Security;
using EPiServer.Web;

namespace EPiServer.Optimizely
{
    [InitializableModule]
    [ModuleDependency(typeof(EPiServer.Web.InitializationModule))]
    public class InitializationModule : IInitializableModule
    {
        /// <summary>
        /// One logger, shared by every instance of the module and created when the type loads.
        /// </summary>
        private static readonly ILogger _logger = LogManager.GetLogger();

        public void Initialize(InitializationEngine context)
        {
            _logger.Information("Initialize Optimizely");

            PageBase.PageSetup += PageBase_PageSetup;
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }

        protected void PageBase_PageSetup(PageBase sender, PageSetupEventArgs e)
        {

        }
    }
}
