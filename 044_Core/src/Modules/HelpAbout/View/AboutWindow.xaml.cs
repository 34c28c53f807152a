using System.Collections.Generic;
using Core.Lib.Localization;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils.Interfaces;

namespace Core.Modules.HelpAbout.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// AboutWindow
    /// </summary>
    public partial class AboutWindow : Window
    {
        private readonly IGlobalInfo globalInfo;
        private readonly ILicenseProvider licenseProvider;
        private readonly LocalizationProvider localizationProvider;

        public AboutWindow(LocalizationProvider localizationProvider, ILicenseProvider licenseProvider, IGlobalInfo globalInfo)
        {
            this.globalInfo = globalInfo;
            this.localizationProvider = localizationProvider;
            this.licenseProvider = licenseProvider;
            this.InitializeComponent();

            this.Title = localizationProvider.GetTranslation("HelpAbout_Label_AboutTitle");
            this.CloseWnd.Content = localizationProvider.GetTranslation("HelpAbout_Action_Close");
            this.ApplicationName.Text = Helpers.ApplicationTitle;
            this.copyrightDescription.Text = localizationProvider.GetTranslation("HelpAbout_Label_CopyrightDescription");

            PopulateVersionsList();
        }

        private void CloseWnd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The application version always comes first, followed by the optional lines. For example,
        /// with both components licensed and named, and a program type other than
        /// ProgramAutomation, the list has four entries.
        /// </summary>
        private void PopulateVersionsList()
        {
            List<string> versions = new List<string> { GetVersionString() };

            // A component name is listed only when it is licensed and its name is non-empty.
            if (licenseProvider.IsControlStartupLicensed && !string.IsNullOrEmpty(licenseProvider.ControlStartupName))
            {
                versions.Add(licenseProvider.ControlStartupName);
            }

            if (licenseProvider.IsStepDesignerLicensed && !string.IsNullOrEmpty(licenseProvider.StepDesignerName))
            {
                versions.Add(licenseProvider.StepDesignerName);
            }

            // The license key is left out only when the program type is ProgramAutomation.
            if (globalInfo.Program != ProgramType.ProgramAutomation)
            {
                versions.Add(licenseProvider.LicenseKey);
            }

            // Setting ItemsSource shows the list as built here; later license changes do not
            // update it.
            this.installedVersions.ItemsSource = versions;
        }

        private string GetVersionString()
        {
            // The version text comes from Helpers, in the About-box deploy-type format, with the
            // informational text appended.
            return Helpers.ApplicationTitleWithVersion(Helpers.ApplicationDeployTypeDisplayFormat.AboutBox, Helpers.GetInformationalText());
        }
    }
}
