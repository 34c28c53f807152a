/*
 * Adds a drop-down menu whose two items are bound to the host's release and sign-file commands,
 * and a settings page that edits a private key file path. Load builds the menu items first and
 * then attaches to whichever menu and settings extension sites the host offers; Unload detaches
 * from the same sites, and Dispose frees the controls. The key path moves between the application
 * settings and the settings control through the Shown and SettingsModified handlers. The release
 * command is enabled only while the host's loaded target is a steps definition source.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.ParameterComparer.Commands;

namespace DRAVEVIO.ParameterComparer.Plugins
{
    public class StepDefinitionPlugin : IParameterComparerPlugIn, IDisposable
    {
        private IParameterComparerHost _pcHost;
        private DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem releaseToolStripMenuItem;
        private StepDefinitionPluginSettingsControl _settingsControl;
        private DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem _menuItem;

        #region IPlugin
        /// <summary>
        /// Each item is unbound from its command before being disposed. Fields are nulled so that a
        /// second Dispose call does nothing; _menuItem has no UnBind call because it is never
        /// bound.
        /// </summary>
        public void Dispose()
        {
            if (_settingsControl != null)
            {
                _settingsControl.Dispose();
                _settingsControl = null;
            }

            if (releaseToolStripMenuItem != null)
            {
                releaseToolStripMenuItem.UnBind();
                releaseToolStripMenuItem.Dispose();
                releaseToolStripMenuItem = null;
            }

            if (exportToolStripMenuItem != null)
            {
                exportToolStripMenuItem.UnBind();
                exportToolStripMenuItem.Dispose();
                exportToolStripMenuItem = null;
            }

            if (_menuItem != null)
            {
                _menuItem.Dispose();
                _menuItem = null;
            }
        }

        public void Load(IParameterComparerHost host)
        {
            _pcHost = host;
            // Removing the handler before adding it keeps a repeated Load from attaching it twice.
            _pcHost.ParametersLoaded -= host_ParametersLoaded;
            _pcHost.ParametersLoaded += host_ParametersLoaded;

            // This must run before the menu site block, which adds and binds the items created
            // here.
            InitializeComponent();

            // SingleOrDefault throws if the host has more than one site of this type. With none,
            // the items are created but never shown or bound.
            var menuExtensionSite = _pcHost.UIExtensionSites.OfType<MenuExtensionSite>().SingleOrDefault();
            if (menuExtensionSite != null)
            {
                menuExtensionSite.AddExtension(_menuItem);
                releaseToolStripMenuItem.BindTo(_pcHost.Commands.GetCommand<MakeReleaseCommand>());
                exportToolStripMenuItem.BindTo(_pcHost.Commands.GetCommand<SignFileCommand>());
            }

            var settingsSite = _pcHost.UIExtensionSites.OfType<ISettingsExtensionSite>().SingleOrDefault();
            if (settingsSite != null)
            {
                // As with ParametersLoaded, each handler is removed before being added so a
                // repeated Load attaches it once.
                settingsSite.SettingsModified -= settingsSite_SettingsModified;
                settingsSite.Shown -= settingsSite_Shown;
                settingsSite.ValidateSettingsEvent -= settingsSite_ValidateSettings;
                settingsSite.SettingsModified += settingsSite_SettingsModified;
                settingsSite.Shown += settingsSite_Shown;
                settingsSite.ValidateSettingsEvent += settingsSite_ValidateSettings;

                _settingsControl = new StepDefinitionPluginSettingsControl();
                settingsSite.AddExtension(_settingsControl);
            }
        }

        public void Unload()
        {
            _pcHost.ParametersLoaded -= host_ParametersLoaded;

            var menuExtensionSite = _pcHost.UIExtensionSites.OfType<MenuExtensionSite>().SingleOrDefault();
            if (menuExtensionSite != null)
            {
                menuExtensionSite.RemoveExtension(_menuItem);
            }

            var settingsSite = _pcHost.UIExtensionSites.OfType<ISettingsExtensionSite>().SingleOrDefault();
            if (settingsSite != null)
            {
                settingsSite.SettingsModified -= settingsSite_SettingsModified;
                settingsSite.Shown -= settingsSite_Shown;
                settingsSite.ValidateSettingsEvent -= settingsSite_ValidateSettings;
                // The control is null when no settings site existed at Load.
                if (_settingsControl != null)
                {
                    settingsSite.RemoveExtension(_settingsControl);
                }
            }
        }
        #endregion

        private void settingsSite_SettingsModified(object sender, EventArgs e)
        {
            // The value is copied into the settings object here; it is not saved to disk in this
            // method.
            Properties.Settings.Default.PrivateKeyFile = _settingsControl.PrivateKeyFile;
        }

        private void settingsSite_Shown(object sender, EventArgs e)
        {
            _settingsControl.PrivateKeyFile = Properties.Settings.Default.PrivateKeyFile;
        }

        /// <summary>
        /// Checks the stored setting, not the control's current text, so it passes only if a file
        /// exists at the path last copied into the settings.
        /// </summary>
        private bool settingsSite_ValidateSettings()
        {
            return File.Exists(Properties.Settings.Default.PrivateKeyFile);
        }

        private void InitializeComponent()
        {
            _menuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            _menuItem.Size = new System.Drawing.Size(89, 20);
            _menuItem.Text = DRAVEVIO.ParameterComparer.Properties.Resources.DRAVEVIODriveStartupMenu;

            releaseToolStripMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            releaseToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            releaseToolStripMenuItem.Text = DRAVEVIO.ParameterComparer.Properties.Resources.MenuItemLabelMakeRelease;

            exportToolStripMenuItem = new DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            exportToolStripMenuItem.Image = global::DRAVEVIO.ParameterComparer.Properties.Resources.GetImage7();
            exportToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            exportToolStripMenuItem.Text = DRAVEVIO.ParameterComparer.Properties.Resources.MenuItemLabelExportSingFile;

            _menuItem.DropDownItems.AddRange(new ToolStripItem[] {
            releaseToolStripMenuItem,
            exportToolStripMenuItem
            });
        }

        private void host_ParametersLoaded(object sender, EventArgs e)
        {
            // Recomputed on every parameter load. A null target or any other source type disables
            // the command.
            _pcHost.Commands.GetCommand<MakeReleaseCommand>().CanExecute = _pcHost.Target is StepsDefinitionParametersSource;
        }
    }
}
