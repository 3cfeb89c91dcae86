/*
 * Admin menu page where an editor enters and saves the project identifier. OnInit checks edit
 * access and data-binds the markup, which reads ProjectId and ModuleHelpUrl. On postback,
 * Save_Click trims the text box value and writes it to the single settings record. It then shows a
 * translated success or error message in MessagePanel.
 */
using System;
using System.Configuration;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.Security;
using EPiServer.Shell.Modules;
using EPiServer.Shell.WebForms;
using EPiServer.Optimizely.Configuration;
using EPiServer.Optimizely.Helpers;

namespace EPiServer.Optimizely.Web
{
    [GuiPlugIn(Area = PlugInArea.AdminMenu, UrlFromModuleFolder = "Web/Settings.aspx", LanguagePath = "/optimizely/admin")]
    public class Settings : WebFormsBase
    {
        protected Panel MessagePanel;
        protected TextBox txtProjectId;
        protected Button Save;

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        /// <summary>
        /// Edit access is checked before binding, so a user without it gets an exception and sees
        /// no stored value.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Checking our access right again here as optimizely settings view is not part of admin UI tree.
            if (!PrincipalInfo.HasEditAccess)
            {
                throw new AccessDeniedException();
            }

            // Binding takes place on every request, postbacks included, and it happens before base
            // initialization.
            DataBind();

            base.OnInit(e);
        }

        /// <summary>
        /// Handles the Click event of the save button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Save_Click(object sender, EventArgs e)
        {
            // Clears any earlier message. Only a message added during this click shows the panel
            // again.
            MessagePanel.Visible = false;

            // If a validator fails, nothing is saved and no message is shown.
            if (!Page.IsValid)
            {
                return;
            }

            try
            {
                // Reuses the first stored record when one exists, so saving updates it rather than
                // adding a record beside it.
                var settings = OptimizelySettings.Current ?? new OptimizelySettings();

                // The value is only trimmed here. Characters that break the script register's
                // pattern can still be stored, but then no script is rendered.
                settings.ProjectId = txtProjectId.Text.Trim();
                settings.Save();

                ShowMessage(Translate("/optimizely/admin/message/savesuccess"), false);
            }
            catch (ConfigurationErrorsException ex)
            {
                // Only configuration errors are caught, and their text fills the first placeholder
                // of the translated error message. Any other exception propagates to the page.
                ShowMessage(string.Format(Translate("/optimizely/admin/message/saveerror"), ex.Message), true);
            }
        }

        protected string ModuleHelpUrl
        {
            get
            {
                // The lookup returns no module when the assembly is not registered as a shell
                // module. In that case the link target is empty.
                var shellModule = ModuleHelper.GetShellModule();
                if (shellModule == null)
                {
                    return string.Empty;
                }

                return shellModule.GetHelpUrl();
            }
        }

        protected string ProjectId
        {
            get
            {
                // With no stored record the text box starts empty instead of failing.
                var settings = OptimizelySettings.Current;
                if (settings == null)
                {
                    return string.Empty;
                }

                return settings.ProjectId;
            }
        }

        #region Help

        private void ShowMessage(string msg, bool isWarning)
        {
            ShowMessage(msg, null, isWarning);
        }

        private void ShowMessage(string msg, string tooltip, bool isWarning)
        {
            // Every call adds a new container, so several messages raised in one request are
            // stacked in the panel.
            var container = new Panel();

            if (!String.IsNullOrEmpty(tooltip))
            {
                // The tooltip goes on the outer panel, not on the single message.
                MessagePanel.ToolTip = tooltip;
            }

            // Warnings get an extra CSS class on top of the base system message class.
            container.CssClass = isWarning ? "EP-systemMessage EP-systemMessage-Warning" : "EP-systemMessage";
            container.Controls.Add(new Literal { Text = msg });
            MessagePanel.Controls.Add(container);
            MessagePanel.Visible = true;
        }

        #endregion
    }
}
