/*
 * Exposes one package's identifier, primary flag and version to a report-customizer view, with a
 * bindable list of its data-report templates and the currently selected one. The constructor
 * copies the package fields, creates the collection and sets the selection to the Empty
 * placeholder before calling LoadTemplates, which fills the list and picks the first template.
 * Every property setter raises change notification, even when the value is unchanged.
 */
using Core.Lib.ViewModel;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using System.Collections.ObjectModel;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels.ReportCustomizer
{
    public class PackageReportViewModel : BaseViewModel
    {
        public PackageReportViewModel(PackageInformation package)
        {
            Identyfier = package.Identyfier;
            IsMaster = package.IsPrimary;
            Version = package.PackageVersion;
            // The collection and the Empty selection must exist before LoadTemplates runs, because
            // it adds to the list and compares the selection against Empty.
            ReportsTemplate = new ObservableCollection<ReportTemplateViewModel>();
            SelectedTemplate = ReportTemplateViewModel.Empty;
            LoadTemplates(package);
        }

        private string identyfier;

        public string Identyfier
        {
            get { return identyfier; }
            set
            {
                identyfier = value;
                NotifyPropertyChanged(nameof(Identyfier));
            }
        }

        private bool isMaster;

        public bool IsMaster
        {
            get { return isMaster; }
            set
            {
                isMaster = value;
                NotifyPropertyChanged(nameof(IsMaster));
            }
        }

        private ObservableCollection<ReportTemplateViewModel> reportsTemplate;

        public ObservableCollection<ReportTemplateViewModel> ReportsTemplate
        {
            get { return reportsTemplate; }
            set
            {
                reportsTemplate = value;
                NotifyPropertyChanged(nameof(ReportsTemplate));
            }
        }

        private ReportTemplateViewModel selectedTemplate;

        public ReportTemplateViewModel SelectedTemplate
        {
            get { return selectedTemplate; }
            set
            {
                selectedTemplate = value;
                NotifyPropertyChanged(nameof(SelectedTemplate));
            }
        }

        private string version;

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                NotifyPropertyChanged(nameof(Version));
            }
        }

        /// <summary>
        /// Returns with the list left empty if the package is not a DriveStartupPackage or has no
        /// configuration or report array. An empty report array instead yields a single Empty
        /// entry. Otherwise only Data reports become templates, so if none are Data the list stays
        /// empty and the selection stays Empty.
        /// </summary>
        private void LoadTemplates(PackageInformation package)
        {
            DriveStartupPackage driveStartupPackage = package.Package as DriveStartupPackage;

            if (driveStartupPackage == null)
            {
                return;
            }

            if (driveStartupPackage.ApplicationConfiguration == null)
            {
                return;
            }

            if (driveStartupPackage.ApplicationConfiguration.Reports == null)
            {
                return;
            }

            if (driveStartupPackage.ApplicationConfiguration.Reports.Length == 0)
            {
                ReportsTemplate.Add(ReportTemplateViewModel.Empty);
                SelectedTemplate = ReportTemplateViewModel.Empty;
                return;
            }

            ConfigurationFile[] configurationFiles = driveStartupPackage.ApplicationConfiguration.Reports;

            foreach (ConfigurationFile config in configurationFiles)
            {
                if (config.ReportType != ReportType.Data)
                {
                    continue;
                }

                // Builds the missing full path from the package path; this changes the shared
                // ConfigurationFile object itself.
                if (string.IsNullOrEmpty(config.FullPath))
                {
                    config.InitializeFullPath(driveStartupPackage.Path);
                }

                ReportTemplateViewModel reportTemplate = new ReportTemplateViewModel(config, package.Identyfier);

                ReportsTemplate.Add(reportTemplate);

                // Only the first Data template is selected: for reports [non-Data, A, B], the list
                // becomes [A, B] and A is selected.
                if (SelectedTemplate == ReportTemplateViewModel.Empty)
                {
                    SelectedTemplate = reportTemplate;
                }
            }
        }
    }
}
