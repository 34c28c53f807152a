/*
 * Registers a Tools menu entry that opens the PSL2 data viewer through a PSL2DataViewerManager
 * built in the constructor, and records a usage event each time the entry runs. A second launch
 * path asks for a drive in a selection dialog and opens a viewer bound to that drive. ShutDown,
 * Dispose and the finalizer all route to Dispose(bool), which tears down the manager and drops the
 * module's references.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.UsageAnalytics;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using Core.UserControls.MessageWindowServices;
using PSL2DataViewerModule.ViewModels;
using PSL2DataViewerModule.Views;

namespace PSL2DataViewerModule
{
    /// <summary>
    /// Prism loads the named modules before this one.
    /// </summary>
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [Module(ModuleName = "PSL2DataViewerModule")]
    public class PSL2DataViewerModule : ModuleBase, IDisposable
    {
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        private IDriveService driveService;
        private DelegateCommand<object> launchPsl2DataViewer;
        private ILicenseProvider licenseProvider;
        private LocalizationProvider localizationProvider;
        private PSL2DataViewerManager psl2DataViewManager;
        private ISelectDriveWindowProvider selectDriveWindowProvider;

        public PSL2DataViewerModule(IUnityContainer unityContainer, IMenuBar menuBar, ILicenseProvider licenseProvider, LocalizationProvider localizationProvider,
            IWindowManager windowsManager, IWindowMetadataCollector windowHelper, IDriveService driveService,
            ISelectDriveWindowProvider selectDriveWindowProvider, IUsageAnalyticsCollector usageAnalyticsCollector) : base(unityContainer, "PSL2DataViewerModule")
        {
            this.selectDriveWindowProvider = selectDriveWindowProvider;
            this.licenseProvider = licenseProvider;
            this.driveService = driveService;
            this.localizationProvider = localizationProvider;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            // The manager receives ModuleName, which goes into every window id and every window
            // manager call it makes.
            psl2DataViewManager = new PSL2DataViewerManager(unityContainer, windowsManager, localizationProvider, windowHelper, ModuleName);
            launchPsl2DataViewer = new DelegateCommand<object>(LaunchPsl2DataViewer) { IsActive = true };
            // Without a menu bar the command is created but nothing exposes it.
            if (menuBar != null)
                menuBar.Add(ModuleName, "/Localization/PSL2DataViewerModule/LaunchPsl2DataViewer", launchPsl2DataViewer, null, MenubarCategory.Tools, null, "588108DF-CDFA-41E5-BB55-6D00736442B5");
        }

        ~PSL2DataViewerModule()
        {
            Dispose(false);
        }

        /// <summary>
        /// Base shutdown runs first, then this module's own teardown.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();
            Dispose(true);
        }

        /// <summary>
        /// Performs the same teardown whatever disposing is, so the finalizer also disposes the
        /// manager and the drive selection provider; because the fields are nulled, a second call
        /// only reaches the null checks.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (psl2DataViewManager != null)
            {
                psl2DataViewManager.Dispose();
            }
            psl2DataViewManager = null;
            selectDriveWindowProvider?.Dispose();
            selectDriveWindowProvider = null;
            driveService = null;
            launchPsl2DataViewer = null;
            licenseProvider = null;
            localizationProvider = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Opens or re-shows the viewer that is not tied to a drive, then publishes a usage record
        /// under the module name.
        /// </summary>
        private void LaunchPsl2DataViewer(object obj)
        {
            psl2DataViewManager.ActivateWindow();
            usageAnalyticsCollector.PublishFormData(ModuleName, null);
        }

        private void LaunchPsl2DataViewerWithDrive(object obj)
        {
            // Nothing opens when the dialog returns false or leaves no drive selected; otherwise
            // the selection's name, channel and node pick the window.
            bool settactive = selectDriveWindowProvider.ShowDialog();
            if (!settactive) return;

            if (selectDriveWindowProvider.Selected == null) return;
            psl2DataViewManager.ActivateWindow(selectDriveWindowProvider.Selected.Name,
                selectDriveWindowProvider.Selected.Channel, selectDriveWindowProvider.Selected.DriveNode);
            usageAnalyticsCollector.PublishFormData(ModuleName, null);
        }
    }
}
