/*
 * Window logic for editing application settings, with a separate launcher for an external
 * configuration tool. The constructor applies translated texts from a localization resource and
 * shows or hides controls depending on the application mode. Window_Loaded records the view
 * model's drive language so that the save handler can tell whether it changed. Saving writes the
 * shared-communication flag and the temporary file location, shows at most one information
 * message, sets the DIB server location from the selected region, and then asks the view model to
 * save. The configuration button runs the tool, waits for it to exit and offers a drive refresh if
 * a watched file changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.HelpAbout.ViewModel;
using Core.Services;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.HelpAbout.View
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow
    {
        private readonly IDibSettingsProvider dibSettingsProvider;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ISharedCommunicationProvider sharedCommunicationProvider;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        /// <summary>
        /// Holds the drive language as it was when the window loaded. It keeps its default value if
        /// the DataContext was not a SettingsViewModel at that time.
        /// </summary>
        private DriveLanguage driveOldSelectedLanguage;

        public SettingsWindow(IEventAggregator eventAggregator, IDibSettingsProvider dibSettingsProvider,
            ISharedCommunicationProvider sharedCommunicationProvider, IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            this.sharedCommunicationProvider = sharedCommunicationProvider;
            this.dibSettingsProvider = dibSettingsProvider;
            this.usageAnalyticsCollector = usageAnalyticsCollector;

            // This must run before the resource lookup and before any named control is touched,
            // because it creates those controls.
            this.InitializeComponent();

            // If the resource is missing, localizationProvider stays null and the XAML default
            // texts remain. The message boxes in the handlers below rely on the provider being
            // set.
            ILocalizationProvider localization = TryFindResource("LocalizationProvider") as ILocalizationProvider;

            if (localization != null)
            {
                this.localizationProvider = localization;
                this.localizationProvider.Initialize(eventAggregator, this);

                this.PortName.Text      = localization.GetTranslation(this, "SerialPortLabel");
                this.SaveButton.Content = localization.GetTranslation(this, "SaveButton");
                this.CancelButton.Content = localization.GetTranslation(this, "CancelButton");
                this.Title              = localization.GetTranslation(this, "Title");
                this.DriveLanguageLabel.Text     = localization.GetTranslation(this, "DriveLanguageLabel");
                this.DriveUserLanguageLabel.Text = localization.GetTranslation(this, "DriveUserLanguageLabel");
                // The qualification translation is passed as the argument to the format
                // placeholders in the label's translated text.
                this.DibRegionLabel.Text         = String.Format(localization.GetTranslation(this, "DibRegionLabelText"),
                    localization.GetTranslation(this, "DibRegionLabelQualification"));
            }

            // In Commissioning mode the serial controls are hidden and the share checkbox starts
            // from the provider, or false when there is no provider. In other modes the checkbox
            // and the configuration button are hidden instead.
            if (FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Commissioning)
            {
                this.PortName.Visibility     = Visibility.Hidden;
                this.SerialStackPanel.Visibility = Visibility.Hidden;
                this.ShareCommunication.IsChecked = this.sharedCommunicationProvider?.IsShared ?? false;
            }
            else
            {
                this.ShareCommunication.Visibility = Visibility.Hidden;
                this.ConfigButton.Visibility = Visibility.Hidden;
            }
        }

        // Event handlers
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using var b = new System.Windows.Forms.FolderBrowserDialog();
            b.ShowNewFolderButton = true;

            // The && short-circuits, so no dialog opens unless a SettingsViewModel is bound. The
            // chosen path only fills the text box; it is persisted later by the save handler.
            if ((DataContext is SettingsViewModel) && (b.ShowDialog() == System.Windows.Forms.DialogResult.OK))
            {
                this.TmpFileLocationBox.Text = b.SelectedPath;
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ConfigButton_OnClick(object sender, RoutedEventArgs e)
        {
            string configurationToolPath = Path.Combine(ApplicationFoldersProvider.Instance.PublicDocumentsDriveWare, @"Content\ConfigurationTool\DriveConfigurationToolUI.exe");
            Process process = new Process();
            process.StartInfo.UseShellExecute = false;

            // The tool path comes from this assembly's location with the executable name replaced.
            // If the file is not there, the path is shown in an error box and the window stays
            // open.
            string fullPath = Assembly.GetExecutingAssembly().Location;
            string path = fullPath.Replace("DriveComposer.exe", "DriveConfigurationTool.exe");

            if (!File.Exists(path))
            {
                MessageBox.Show(path, this.localizationProvider.GetTranslation(this, "ConfigurationToolNotFoundTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The window is hidden and closed before the tool starts, but this handler keeps
            // running until the end.
            this.Visibility = Visibility.Hidden;
            this.Close();

            // A byte snapshot of the file is taken before the tool runs. A read error leaves the
            // snapshot null, which is treated the same as a missing file.
            byte[] contentBefore = null;
            try
            {
                if (File.Exists(configurationToolPath))
                {
                    contentBefore = File.ReadAllBytes(configurationToolPath);
                }
            }
            catch
            {
                // Absorb any IO exception
            }

            usageAnalyticsCollector.PublishFormData("Sending telemetry data for starting Configuration Tool UI", null);

            process.StartInfo.FileName = path;
            process.StartInfo.CreateNoWindow = false;
            process.Start();

            // Checks HasExited every 100 ms on the thread that raised the click, so the handler
            // does not return until the tool has exited.
            while (process.HasExited == false)
            {
                Thread.Sleep(100);
            }

            byte[] contentAfter = null;
            try
            {
                if (File.Exists(configurationToolPath))
                {
                    contentAfter = File.ReadAllBytes(configurationToolPath);
                }
            }
            catch
            {
                // Absorb any IO exception
            }

            // A file that appears counts as a change, and so does one whose length or any byte
            // differs. A file that disappears, or is absent both times, does not count. Example:
            // 10 bytes growing to 12 is caught by the length test, while equal lengths that differ
            // at index 3 stop the loop there.
            bool contentChanged = false;

            if (contentAfter != null && contentBefore == null)
            {
                contentChanged = true;
            }

            if (contentBefore != null && contentAfter != null)
            {
                if (contentAfter.Length != contentBefore.Length)
                {
                    contentChanged = true;
                }
                else
                {
                    for (int index = 0; index < contentBefore.Length; index++)
                    {
                        if (contentBefore[index] != contentAfter[index])
                        {
                            contentChanged = true;
                            break;
                        }
                    }
                }
            }

            // The question is asked only when a change was detected, and answering Yes triggers
            // the drive refresh.
            if (contentChanged
                && MessageBox.Show(this.localizationProvider.GetTranslation(this, "RefreshDrivesQuestion"), this.localizationProvider.GetTranslation(this, "RefreshDrivesTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Utils.RefreshDrivesHelper.RefreshDrives();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SettingsViewModel viewModel = this.DataContext as SettingsViewModel;

            if (viewModel != null)
            {
                // This snapshot is compared against the view model's value when saving.
                this.driveOldSelectedLanguage = (DriveLanguage)viewModel.DriveDefaultSelectedLanguage;
            }
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            SettingsViewModel viewModel = this.DataContext as SettingsViewModel;

            if (viewModel is null)
            {
                return;
            }

            bool sharedCommunicationChanged = false;
            bool changedTemporaryFileLocation = false;

            // A change to shared communication can only be detected in Commissioning mode. The
            // comparison is between a bool and the checkbox's nullable IsChecked.
            if (FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Commissioning
                && this.sharedCommunicationProvider.IsShared != this.ShareCommunication.IsChecked)
            {
                sharedCommunicationChanged = true;
            }

            try
            {
                if (FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Commissioning)
                {
                    // An exception thrown here or by the registry write is caught below, and the
                    // temporary-file error message is shown.
                    this.sharedCommunicationProvider.IsShared = this.ShareCommunication.IsChecked.Value;
                }

                // If shared communication changed in the same save, a new temporary location is
                // not written.
                if (this.TmpFileLocationBox.Text != viewModel.TemporaryFileLocation && !sharedCommunicationChanged)
                {
                    RegistryUtils.WriteToRegister("TemporaryFileLocation", this.TmpFileLocationBox.Text);
                    changedTemporaryFileLocation = true;
                }
            }
            catch
            {
                MessageBox.Show(this.localizationProvider.GetTranslation(this, "ErrorWritingTemporaryFileLocation"), this.localizationProvider.GetTranslation(this, "ErrorWritingTmpFileLocationTitle"));
            }

            // Only one information message is shown per save, in this order of priority: shared
            // communication, then temporary location, then drive language.
            if (sharedCommunicationChanged)
            {
                MessageBox.Show(this.localizationProvider.GetTranslation(this, "SharedCommunicationChanged"), this.localizationProvider.GetTranslation(this, "Information"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (changedTemporaryFileLocation)
            {
                MessageBox.Show(this.localizationProvider.GetTranslation(this, "ErrorWritingTemporaryFileLocationTitle"), this.localizationProvider.GetTranslation(this, "Information"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (this.driveOldSelectedLanguage != viewModel.DriveDefaultSelectedLanguage)
            {
                // Literal backslash-n sequences in the translation are turned into real line
                // breaks.
                MessageBox.Show(this.localizationProvider.GetTranslation(this, "DriveLanguageChanged").Replace("\\n", Environment.NewLine), this.localizationProvider.GetTranslation(this, "Information"), MessageBoxButton.OK, MessageBoxImage.Information);
            }

            // This runs on every save, whatever happened above, and before the view model saves
            // its own settings.
            this.dibSettingsProvider.DibServerLocation = viewModel.LocalizationDibRegionSelected.Value;

            viewModel.SaveSettings();

            this.Close();
        }
    }
}
