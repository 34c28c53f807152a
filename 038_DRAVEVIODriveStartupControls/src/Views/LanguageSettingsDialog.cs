/*
 * Shows up to three drop-down lists of languages, each filled from its service and preselected
 * with that service's current default, plus an OK button. Nothing is written while the dialog is
 * open. A FormClosed handler runs only when the dialog closed with OK, and it hands each selected
 * item to the matching service's setter. The shorter constructor passes no application language
 * service, so the application list is neither shown nor filled, and its setter is never reached.
 */
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// The language settings of the designer and the start-up tool: the default drive language, the
    /// default language of the configuration package and (the start-up tool's) the application
    /// language; OK sets them.
    /// </summary>
    public class LanguageSettingsDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        /// <summary>
        /// DropDownList stops the user from typing, so SelectedItem is always one of the listed
        /// items or null. DisplayMember makes each item show its DisplayName property.
        /// </summary>
        private readonly ComboBox driveLanguages = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };
        private readonly ComboBox configpkgLanguages = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };
        private readonly ComboBox applicationLanguages = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };

        /// <summary>
        /// Chains to the full constructor with a null application language service. The application
        /// list then stays empty, so its SelectedItem is null and the closing handler never calls
        /// the missing service.
        /// </summary>
        public LanguageSettingsDialog(IEventAggregator eventAggregator, DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent, IDriveLanguageService driveLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent, IConfigpkgLanguageService configpkgLanguageService, IUIService uiService)
            : this(eventAggregator, driveDefaultLanguageChangedEvent, driveLanguageService, configpkgDefaultLanguageChangedEvent, configpkgLanguageService, null, uiService)
        {
        }

        public LanguageSettingsDialog(IEventAggregator eventAggregator, DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent, IDriveLanguageService driveLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, IUIService uiService)
        {
            // Docked controls are laid out from the last added to the first. The OK button takes
            // the bottom edge, the drive list docks to the top, and the configuration package list
            // goes below it. The application list is added later, so it ends up above both.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(configpkgLanguages);
            Controls.Add(driveLanguages);
            Controls.Add(ok);
            // Pressing Enter clicks OK. OK's DialogResult closes the form with OK, which triggers
            // the apply step.
            AcceptButton = ok;
            driveLanguages.Items.AddRange(driveLanguageService.ListAvailableDriveLanguages().ToArray());
            // Preselects the item whose Name equals the default's Name. With no match,
            // FirstOrDefault gives null and the list shows no selection. The ?. passes a null
            // default on as a null name instead of throwing.
            driveLanguages.SelectedItem = driveLanguages.Items.Cast<IDriveLanguageSourceItem>().FirstOrDefault(x => x.Name == driveLanguageService.GetDriveDefaultLanguage()?.Name);
            configpkgLanguages.Items.AddRange(configpkgLanguageService.ListAvailableConfigpkgLanguages().ToArray());
            // Package languages are matched by LanguageId, not by Name as the other two lists are.
            configpkgLanguages.SelectedItem = configpkgLanguages.Items.Cast<IConfigpkgLanguageSourceItem>().FirstOrDefault(x => x.LanguageId == configpkgLanguageService.GetDefaultConfigpkgLanguage()?.LanguageId);
            if (applicationLanguageService != null)
            {
                Controls.Add(applicationLanguages);
                applicationLanguages.Items.AddRange(applicationLanguageService.ListAvailableApplicationLanguages().ToArray());
                applicationLanguages.SelectedItem = applicationLanguages.Items.Cast<IApplicationLanguageSourceItem>().FirstOrDefault(x => x.Name == applicationLanguageService.GetDefaultApplicationLanguage()?.Name);
            }
            FormClosed += (s, e) =>
            {
                // Closing the form in any other way leaves every default untouched.
                if (DialogResult != DialogResult.OK)
                    return;
                // The services publish the default-language events themselves.
                if (driveLanguages.SelectedItem is IDriveLanguageSourceItem drive)
                    driveLanguageService.SetDriveDefaultLanguage(drive);
                // Each list is applied on its own: a list without a selection skips only its own
                // setter.
                if (configpkgLanguages.SelectedItem is IConfigpkgLanguageSourceItem configpkg)
                    configpkgLanguageService.SetDefaultConfigpkgLanguage(configpkg);
                if (applicationLanguages.SelectedItem is IApplicationLanguageSourceItem application)
                    applicationLanguageService.SetDefaultApplicationLanguage(application);
            };
        }
    }
}
