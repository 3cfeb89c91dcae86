/*
 * The add-on's start, its tracking script rule and its settings page, run through the host stand-in.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Framework.Initialization;
using EPiServer.Framework.Web.Resources;
using EPiServer.Optimizely.Configuration;
using EPiServer.Optimizely.Helpers;
using EPiServer.Optimizely.Web;
using Xunit;

namespace EPiServer.Optimizely.Tests
{
    public class SiteTests
    {
        public SiteTests()
        {
            // Running the other test class's constructor resets the store the same way before each
            // case here.
            new OptimizelySettingsTests();
        }

        [Fact]
        public void StartupRegistersTheModuleAndLogs()
        {
            // The stub logger writes to the console, so capturing standard output lets the test
            // read back the startup message.
            var log = new StringWriter();
            Console.SetOut(log);
            // The engine initializes every [InitializableModule] type it finds, including the
            // host's InitializationModule, which fills the module table and language list from the
            // app settings. The expected path and language below therefore depend on those
            // settings.
            new InitializationEngine().Initialize();

            Assert.Contains("INFO Initialize Optimizely", log.ToString());
            Assert.Equal("/m/Web/Settings.aspx", ModuleHelper.ToResource("Web/Settings.aspx"));
            Assert.Equal("en", ModuleHelper.DefaultLanguageID);
        }

        /// <summary>
        /// A null projectId leaves the store untouched. Otherwise the existing record is reused, so
        /// the store still holds a single record. The request is faked for the given path and
        /// query, and the head is rendered from every [ClientResourceRegister] type.
        /// </summary>
        private static string Head(string projectId, string path = "/", string query = "")
        {
            if (projectId != null)
            {
                var settings = OptimizelySettings.Current ?? new OptimizelySettings();
                settings.ProjectId = projectId;
                settings.Save();
            }
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(null));
            return RequiredClientResourceList.RenderHeader(new HttpContextWrapper(HttpContext.Current));
        }

        [Fact]
        public void ScriptOnlyForAValidStoredIdentifierOnPublicPages()
        {
            // Touching the type makes sure its assembly is loaded, because outside a web host the
            // stub searches only the assemblies that AppDomain.GetAssemblies lists.
            typeof(OptimizelyScriptRegister).ToString();
            // No record is stored yet, so nothing is rendered.
            Assert.Equal("", Head(null));
            Assert.Equal("<script src=\"//cdn.optimizely.com/js/abc_1.js\"></script>", Head("abc_1"));
            // The identifier "abc_1" stays stored from the previous call. It gives no script on a
            // path under the system directory or in edit mode, and the outcome depends on the
            // uiPath setting.
            Assert.Equal("", Head(null, "/episerver/Admin.aspx"));
            Assert.Equal("", Head(null, "/", "epieditmode=true"));
            // A blank identifier and one containing a slash are both rejected, even though they
            // are stored.
            Assert.Equal("", Head(" "));
            Assert.Equal("", Head("abc/1"));
            // Clearing the request keeps later tests off this fake context, so PrincipalInfo falls
            // back to Thread.CurrentPrincipal.
            HttpContext.Current = null;
        }

        private class Page : Settings
        {
            /// <summary>
            /// The roles become the thread principal, which is what the stub's edit access check
            /// reads when there is no request. The padded text is there to test trimming on save.
            /// </summary>
            public Page(params string[] roles)
            {
                Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("u"), roles);
                MessagePanel = new Panel();
                txtProjectId = new TextBox { Text = "  abc_1 " };
            }

            /// <summary>
            /// The message is read from the first Panel that the page adds to MessagePanel and from
            /// that panel's first Literal.
            /// </summary>
            public Panel Box => (Panel)MessagePanel.Controls[0];
            public string Message => ((Literal)Box.Controls[0]).Text;
            public void Init() => OnInit(EventArgs.Empty);
            /// <summary>
            /// Validators run before the click handler, as they would on a real postback.
            /// </summary>
            public void Click() { Validate(); Save_Click(this, EventArgs.Empty); }
        }

        [Fact]
        public void SaveStoresTheTrimmedValueInTheOneRecord()
        {
            // A record already exists, so the page must update it rather than add a second one.
            new OptimizelySettings { ProjectId = "old" }.Save();
            var page = new Page("WebEditors");
            page.Click();

            Assert.Equal("abc_1", OptimizelySettings.Current.ProjectId);
            Assert.Equal("The settings were saved.", page.Message);
        }

        [Fact]
        public void PageRefusesUsersWithoutEditAccessAndReportsConfigurationErrors()
        {
            // A principal with no roles fails the edit access check as the page initializes.
            Assert.Throws<AccessDeniedException>(() => new Page().Init());

            // A file named App_Data blocks creation of the store folder. The stub turns the
            // resulting IOException into a ConfigurationErrorsException, which the page shows as a
            // warning. The next test's constructor deletes the file.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data"), "");
            var page = new Page("WebAdmins");
            page.Click();
            Assert.StartsWith("The settings could not be saved: The data store cannot be written", page.Message);
            Assert.Contains("Warning", page.Box.CssClass);
        }
    }
}
