/*
 * Fills the shell's reports drop-down from package report configurations and clears it again.
 * Configure checks whether several package versions carry reports; if so, one export item bound to
 * CustomizerCommand replaces the primary package's per-report items. Daily reports of each
 * distinct package version are then appended, after a separator when items already precede them.
 * All menu changes go through the shell's BeginInvokeOnGui, and Unconfigure unbinds and clears the
 * same drop-down.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    public class ReportMenuBuilder : IPackageConfigurable<PackageInformation>
    {
        private readonly ServiceFactory<ICommandRepository> _commandServiceFactory;
        private readonly DriveStartupShellBase _shell;
        public ReportMenuBuilder(DriveStartupShellBase shell, ServiceFactory<ICommandRepository> commandServiceFactory)
        {
            _shell = shell;
            _commandServiceFactory = commandServiceFactory;
        }

        /// <summary>
        /// Besides the null check, AddExportedReportsMenu throws when no entry is primary, so a
        /// single primary entry is required unless several versions have reports.
        /// </summary>
        public void Configure(IEnumerable<PackageInformation> packageInformations)
        {
            if (packageInformations == null)
                throw new ArgumentNullException("packageInformations");

            int numOfReports = 0;

            if (ShouldGenerateExportedReports(packageInformations))
            {
                var exportReportMenu = new ToolStripMenuItem(Translator.Translate("TOOLBAR@EXPORT_REPORT_ID"))
                {
                    Image = Properties.Resources.ServiceReport
                };

                // The export item is bound to the whole package list, while per-report items are
                // bound to one ConfigurationFile each.
                exportReportMenu.BindTo(_commandServiceFactory().GetCommand<CustomizerCommand>(), packageInformations);
                AddReportMenuItemClicked(exportReportMenu);

                numOfReports += 1;                
            }
            else
            {
                numOfReports = AddExportedReportsMenu(packageInformations);
            }

            // A separator is requested only when at least one item was added above, so the daily
            // section never begins with a separator.
            numOfReports = AddGeneratedReports(packageInformations, numOfReports > 0);
        }

        public void Unconfigure()
        {
            // Each item is unbound before the collection is cleared, since cleared items can no
            // longer be reached for unbinding.
            _shell.BeginInvokeOnGui(a =>
                                          {
                                              foreach (var item in a.reportsToolStripMenuItem.DropDownItems.OfType<ToolStripItem>())
                                                  item.UnBind();

                                              a.reportsToolStripMenuItem.DropDownItems.Clear();
                                          });
        }        

        private void AddReportMenuItemClicked(ToolStripItem item)
        {
            Action act = () => _shell.reportsToolStripMenuItem.DropDownItems.Add(item);
            _shell.BeginInvokeOnGui(act);
        }

        private int AddGeneratedReports(IEnumerable<PackageInformation> packageInformations, bool addSeperator)
        {
            int numOfReports = 0;
            foreach (var config in GetReportsFromPackages(packageInformations))
            {
                if (config != null)
                {
                    // Clearing the flag keeps it to at most one separator, and none is added when
                    // no non-null daily report exists.
                    if (addSeperator)
                    {
                        AddReportMenuItemClicked(new ToolStripSeparator());
                        addSeperator = false;
                    }

                    CreateToolStripMenuItem<OpenDailyReportCommand>(config);
                    numOfReports++;
                }
            }

            return numOfReports;
        }

        private int AddExportedReportsMenu(IEnumerable<PackageInformation> packageInformations)
        {
            var numOfReports = 0;
            // Returns null when no entry is primary, handled below, but throws
            // InvalidOperationException when more than one is.
            var main = packageInformations.SingleOrDefault(info => info.IsPrimary);

            if (main == null)
                throw new ArgumentException("No primary package information was found.", "packageInformations");

            var package = main.Package as DriveStartupPackage;

            // A missing package, configuration or report list yields zero items rather than an
            // error.
            if (package == null || package.ApplicationConfiguration == null || package.ApplicationConfiguration.Reports == null)
                return numOfReports;

            foreach (var config in package.ApplicationConfiguration.Reports)
            {
                // Daily reports are left to AddGeneratedReports, so each report lands in only one
                // section.
                if(config != null && config.ReportType != ReportType.Daily)
                {
                    CreateToolStripMenuItem<CreateReportCommand>(config);
                    numOfReports++;
                }
            }

            return numOfReports;
        }

        private void CreateToolStripMenuItem<TCommand>(ConfigurationFile config) where TCommand : ICommand
        {
            // Path is used only when Alias is null; an empty alias still gives an empty caption.
            var item = new ToolStripMenuItem(config.Alias ?? config.Path);

            // A missing icon resource leaves the item without an image instead of failing.
            var image = Properties.Resources.ResourceManager.GetIfExist<Bitmap>(config.Icon, Properties.Resources.Culture);

            if (image != null)
                item.Image = image;
            
            item.BindTo(_commandServiceFactory().GetCommand<TCommand>(), config);
            AddReportMenuItemClicked(item);           
        }

        private IEnumerable<ConfigurationFile> GetReportsFromPackages(IEnumerable<PackageInformation> packageInformations)
        {
            if (packageInformations == null)
                return Enumerable.Empty<ConfigurationFile>();

            // Packages sharing a Version contribute their reports once: two entries at version A
            // and one at version B yield the daily reports of two packages.
            return packageInformations
                .Where(info => info != null) 
                .Select(info => info.Package)
                .OfType<DriveStartupPackage>()
                .Distinct(p => p.Version)
                .Where(p => p.ApplicationConfiguration != null && p.ApplicationConfiguration.Reports != null) 
                .SelectMany(p => p.ApplicationConfiguration.Reports) 
                .Where(c => c.ReportType == ReportType.Daily);
        }

        private bool ShouldGenerateExportedReports(IEnumerable<PackageInformation> packageInformations)
        {
            if(packageInformations == null)
                return false;

            // True only when at least two distinct versions have a non-empty report list; one
            // version, or several entries of the same version, gives false.
            return packageInformations
                .Where(info => info != null)
                .Select(info => info.Package)
                .OfType<DriveStartupPackage>()
                .Distinct(p => p.Version)
                .Where(p => p.ApplicationConfiguration != null && p.ApplicationConfiguration.Reports != null && p.ApplicationConfiguration.Reports.Length != 0)
                .Count() > 1;
        }
    }
}
