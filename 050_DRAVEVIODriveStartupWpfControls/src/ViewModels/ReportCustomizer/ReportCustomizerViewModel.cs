/*
 * Backs a WPF dialog for choosing a report template per package. The constructor builds one
 * PackageReportViewModel per non-null PackageInformation and subscribes to each entry's
 * PropertyChanged. OnPackageReportChanged responds to IsMaster changes by clearing IsMaster on
 * every entry except one chosen entry. The isSaving flag stops that handler reacting to its own
 * writes. Once the dialog closes, callers read the master entry's template through the GetMain
 * methods and the remaining entries through the GetAdditional methods. Dispose detaches the
 * handlers and empties the collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels.ReportCustomizer
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Reporting;
    using global::Core.Lib.Extensions;
    using global::Core.Lib.ViewModel;
    using DRAVEVIO.DriveStartup.WpfControls.Commands;

    public class ReportCustomizerViewModel : BaseViewModel, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportCustomizerViewModel(IEnumerable<PackageInformation> packageInformations)
        {
            // Must exist before FillPackagesList, which adds to it through the property, and
            // before CanExecuteApply is queried.
            this.reportsPerPackage = new ObservableCollection<PackageReportViewModel>();
            // Apply is enabled only while CanExecuteApply finds a master entry with a real
            // template; Cancel is given no condition.
            this.ApplyCommand = new RelayCommand(this.OnApplyCommand, this.CanExecuteApply);
            this.CancelCommand = new RelayCommand(this.OnCancelCommand);
            this.FillPackagesList(packageInformations);
        }

        public ICommand ApplyCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public ICommand CancelCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// True only while OnPackageReportChanged is writing IsMaster on other entries.
        /// </summary>
        private bool isSaving;

        private ObservableCollection<PackageReportViewModel> reportsPerPackage;

        public ObservableCollection<PackageReportViewModel> ReportsPerPackage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.reportsPerPackage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.reportsPerPackage = value;
                this.NotifyPropertyChanged(nameof(this.ReportsPerPackage));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ReportMergerModel> GetAdditionalReportsMergerModel()
        {
            // The query is deferred, so it reflects the collection at enumeration time. An entry
            // with no selected template yields a null path and drops out. Path and config id must
            // both be non-blank, so a template with a path but a whitespace-only config id is
            // excluded.
            var mergerModels = this.ReportsPerPackage == null ? null : (from report in this.ReportsPerPackage
                        where report != null && !report.IsMaster
                        select new ReportMergerModel(report.SelectedTemplate?.Path, report.SelectedTemplate?.ConfigId, null)).Where(x => !string.IsNullOrWhiteSpace(x.TemplateFilePath)).Where(x => !string.IsNullOrWhiteSpace(x.ConfigId));
            return mergerModels ?? Enumerable.Empty<ReportMergerModel>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetAdditionalReportsPaths()
        {
            // Unlike GetAdditionalReportsMergerModel, this filters with IsNullOrEmpty and ignores
            // ConfigId, so a whitespace-only path, or a template without a config id, still
            // appears here.
            var reportPaths = this.ReportsPerPackage == null ? null : (from report in this.ReportsPerPackage
                        where report != null && !report.IsMaster
                        select report.SelectedTemplate?.Path).Where(x => !string.IsNullOrEmpty(x));
            return reportPaths ?? Enumerable.Empty<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMainReportConfigId()
        {
            string reportConfigId = null;

            // Only the first master counts; with no master or no selected template the result is
            // an empty string, never null.
            var reportPackage = this.ReportsPerPackage?.FirstOrDefault(x => x.IsMaster);
            if (reportPackage?.SelectedTemplate != null)
            {
                reportConfigId = reportPackage.SelectedTemplate.ConfigId;
            }

            return reportConfigId ?? string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportMergerModel GetMainReportMergerModel()
        {
            // Both values come from the first master entry, each empty when there is none.
            return new ReportMergerModel(
                                         this.GetMainReportPath(),
                                         this.GetMainReportConfigId(),
                                         null
                                        );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMainReportPath()
        {
            string reportPath = null;

            var reportPackage = this.ReportsPerPackage?.FirstOrDefault(x => x.IsMaster);
            if (reportPackage?.SelectedTemplate != null)
            {
                reportPath = reportPackage.SelectedTemplate.Path;
            }

            return reportPath ?? string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteApply(object arg)
        {
            // Needs at least one master whose selected template is not the Empty placeholder; an
            // empty list disables Apply.
            return this.ReportsPerPackage.Any(x => x.SelectedTemplate != ReportTemplateViewModel.Empty && x.IsMaster);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPackagesList(IEnumerable<PackageInformation> packageInformations)
        {
            // A null source leaves the list empty, so Apply stays disabled.
            if (packageInformations == null)
            {
                return;
            }
            
            // Null entries are skipped, and the Distinct call is keyed on PackageVersion.
            foreach (var packageInformation in packageInformations.Where(x => x != null).Distinct(x => x.PackageVersion))
            {
                var packageReport = new PackageReportViewModel(packageInformation);
                // Lets an IsMaster change on one entry update the others; Dispose removes this
                // handler again.
                packageReport.PropertyChanged += this.OnPackageReportChanged;
                this.ReportsPerPackage.Add(packageReport);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnApplyCommand(object w)
        {
            // The command parameter is expected to be the dialog window; any other value makes the
            // command do nothing.
            if (w is Window window)
            {
                window.DialogResult = true;
                window.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelCommand(object w)
        {
            if (w is Window window)
            {
                window.DialogResult = false;
                window.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPackageReportChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any property other than IsMaster are ignored.
            if (e.PropertyName != nameof(PackageReportViewModel.IsMaster))
            {
                return;
            }

            if (this.isSaving)
            {
                return;
            }

            var changed = sender as PackageReportViewModel;
            if (changed == null)
            {
                return;
            }

            try
            {
                this.isSaving = true;

                // If the sender became master, it is kept; if it stopped being master, the first
                // other entry is chosen. For A, B, C with A master: setting B master keeps B and
                // clears A and C. Clearing A picks B but never sets B true, so B keeps its current
                // flag.
                var main = changed.IsMaster ? changed : this.ReportsPerPackage.FirstOrDefault(x => x != changed);

                // Null only when the sender is the sole entry and has just been cleared.
                if(main == null)
                    return;
                
                // Each write below re-enters this handler if the entry raises PropertyChanged;
                // isSaving makes those calls return at once.
                foreach (var package in this.ReportsPerPackage)
                {
                    if (package == main)
                        continue;
                    
                    package.IsMaster = false;
                }
            }
            finally
            {
                // Reset in finally, so an early return or an exception cannot leave later IsMaster
                // changes ignored.
                this.isSaving = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
        }

        private bool isDisposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing.
            if (this.isDisposed)
                return;
            
            if (disposing && this.reportsPerPackage != null)
            {
                foreach (PackageReportViewModel t in this.reportsPerPackage)
                {
                    if (t == null)
                    {
                        continue;
                    }

                    // The handler is detached before the collection is cleared. Afterwards the
                    // getters return empty results and Apply is disabled.
                    t.PropertyChanged -= this.OnPackageReportChanged;
                }

                this.reportsPerPackage.Clear();
            }

            this.isDisposed = true;
        }
    }
}
