/*
 * Prism module that exposes the Help/About features through a HelpAboutViewModel it owns. The
 * constructor builds that view model from the services it is given plus others it resolves from
 * the Unity container. Prism then calls Initialize, which hands the view model a SettingsViewModel
 * taken from the container. Dispose releases the view model and drops the module's references.
 */
using System;
using System.IO.Abstractions;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Modules.HelpAbout.ViewModel;
using Core.Modules.UpdateCheck;
using Core.UserAuthentication;
using Core.Utils;
using Core.Utils.Interfaces;
using log4net;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using PdfControlLibrary;

namespace Core.Modules.HelpAbout
{
    /// <summary>
    /// The ModuleName set here is the name under which Prism's module catalog refers to this
    /// module.
    /// </summary>
    [Module(ModuleName = "HelpAboutModule")]
    public class HelpAboutModule : IModule, IDisposable
    {
        /// <summary>
        /// Set once the first Dispose has run, so any later call returns at once.
        /// </summary>
        private bool isDisposed;
        private IUnityContainer unityContainer;
        private HelpAboutViewModel helpAboutViewModel;

        public HelpAboutModule(
            IUnityContainer unityContainer,
            IMenuBar menuBar,
            IShell shell,
            IPdfManual pdfManual,
            ICustomLogger logger,
            PdfLaunchManager pdfLaunchManager,
            ISupportPackageCreator supportPackageCreator)
        {
            this.unityContainer = unityContainer;
            // The view model is created in the constructor, before Initialize gives it its
            // settings view model. Each interface resolved here must already be registered in the
            // container when the module is constructed.
            this.helpAboutViewModel = new HelpAboutViewModel(
                menuBar,
                shell,
                unityContainer.Resolve<ILicenseManager>(),
                unityContainer.Resolve<ILicenseProvider>(),
                logger,
                pdfManual,
                pdfLaunchManager,
                supportPackageCreator,
                unityContainer,
                unityContainer.Resolve<ISupportPackageCreationPrivilegeResolver>(),
                unityContainer.Resolve<IDispatcherProxy>(),
                unityContainer.Resolve<IGlobalInfo>(),
                unityContainer.Resolve<IFileSystem>(),
                unityContainer.Resolve<IProcessExecutor>(),
                unityContainer.Resolve<IUsageAnalyticsCollector>(),
                unityContainer.Resolve<IUpdateHandler>());
        }

        public void Initialize()
        {
            // SettingsViewModel is resolved only at this point, after construction, and is passed
            // into the view model built earlier.
            this.helpAboutViewModel.Initialize(this.unityContainer.Resolve<SettingsViewModel>());
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The view model is disposed and the fields are cleared only when disposing is true; in
        /// every case the flag is then set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.helpAboutViewModel.Dispose();

                // Clearing the fields releases this module's hold on the container and on the
                // disposed view model.
                this.unityContainer = null;
                this.helpAboutViewModel = null;
            }

            this.isDisposed = true;
        }
    }
}
