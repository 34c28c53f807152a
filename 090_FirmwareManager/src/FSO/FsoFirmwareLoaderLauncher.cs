/*
 * Adds a Tools menu command that lets the user pick a connected drive and opens one firmware
 * loader window for it, and turns that command off while a firmware view is reported as loaded.
 * The constructor subscribes to FirmwareViewLoadedEvent. Initialize must then run to store the
 * window activator and register the menu item. Dispose releases the drive selector and
 * unsubscribes. Choosing a drive publishes that same event with IsActive true, so this instance's
 * own handler deactivates the command. The stored window activator is shared by view listing and
 * window opening.
 */
namespace FirmwareManager.FSO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Lib.Events;
    using Core.Lib.Interface;

    using FirmwareManager.Common.Events;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;

    /// <summary>
    /// Launcher for the Firmware Loader Program.
    /// </summary>
    internal class FsoFirmwareLoaderLauncher : IFsoFirmwareLoaderLauncher, IDisposable
    {
        private readonly IDriveService driveService;

        private readonly IEventAggregator eventAggregator;

        private readonly IGlobalInfo globalInfo;

        private readonly ICustomLogger logger;

        private readonly IMenuBar menuBar;

        /// <summary>
        /// Guards Dispose(bool) so its body runs only once.
        /// </summary>
        private bool disposed;

        private IFsoUpdateDriveSelector fsoUpdateDriveSelector;

        /// <summary>
        /// Stays null until Initialize registers the menu item, and stays null for good when the
        /// program type is None.
        /// </summary>
        private DelegateCommand<object> fsoUpdateMenuCommand;

        /// <summary>
        /// Set by Initialize. OpenFsoLoaderView dereferences it, so the menu command must not run
        /// before Initialize.
        /// </summary>
        private IWindowActivator windowActivator;

        /// <summary>
        /// Initializes a new instance of the <see cref="FsoFirmwareLoaderLauncher"/> class.
        /// </summary>
        /// <param name="driveService">
        /// The drive Service.
        /// </param>
        /// <param name="globalInfo">
        /// The global Information.
        /// </param>
        /// <param name="menuBar">
        /// The menu Bar.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="eventAggregator">
        /// The event Aggregator.
        /// </param>
        /// <param name="fsoUpdateDriveSelector">
        /// The fso Update Drive Selector.
        /// </param>
        public FsoFirmwareLoaderLauncher(
            IDriveService driveService, 
            IGlobalInfo globalInfo, 
            IMenuBar menuBar, 
            ICustomLogger logger, 
            IEventAggregator eventAggregator, 
            IFsoUpdateDriveSelector fsoUpdateDriveSelector)
        {
            this.driveService = driveService;
            this.eventAggregator = eventAggregator;

            this.globalInfo = globalInfo;

            this.logger = logger;
            this.menuBar = menuBar;

            this.fsoUpdateDriveSelector = fsoUpdateDriveSelector;

            // Without an aggregator no subscription is made, and Dispose makes the same check
            // before unsubscribing.
            if (this.eventAggregator != null)
            {
                this.logger.Debug("Subscribing FSO Firmware Launcher to firmware view events");
                eventAggregator.GetEvent<FirmwareViewLoadedEvent>().Subscribe(this.OnFirmwareViewLoaded);
            }
        }

        /// <summary>
        /// Disposes any resources held or used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Disposable methods
            this.Dispose(true);
        }

        /// <summary>
        /// Get the collection of Active View Models.
        /// </summary>
        /// <returns>
        /// The <see cref="IList"/> The view models.
        /// </returns>
        public IList<IViewModel> GetActiveViewModels()
        {
            // Before Initialize this returns an empty list rather than null.
            if (this.windowActivator == null)
            {
                return new List<IViewModel>();
            }

            // OfType filters the loader view models and casts them to IViewModel. ToList returns a
            // new list the caller can hold.
            return this.windowActivator.GetViewModels<FsoFirmwareLoaderViewModel>().OfType<IViewModel>().ToList();
        }

        /// <summary>
        /// Initializes the specified module name.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <param name="activator">The activator.</param>
        public void Initialize(string moduleName, IWindowActivator activator)
        {
            this.windowActivator = activator;

            // The activator is stored before this check, so GetActiveViewModels still works when
            // the menu item is skipped.
            if (this.globalInfo.Program == ProgramType.None)
            {
                return;
            }

            // IsActive starts true so the menu item is usable until a view-loaded event turns it
            // off.
            this.fsoUpdateMenuCommand = new DelegateCommand<object>(this.OnFsoUpdateMenu) { IsActive = true };
            this.menuBar.Add(moduleName, "/FirmwareManager/FsoFirmwareLoaderMenuItem", this.fsoUpdateMenuCommand, null, MenubarCategory.Tools, null, "8D7BA1FA-02A1-4FC4-BFA6-D17ABD17F65D");
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The selector is disposed and cleared only on an explicit Dispose, not from a
                    // finalizer path.
                    this.fsoUpdateDriveSelector?.Dispose();
                    this.fsoUpdateDriveSelector = null;

                    if (this.eventAggregator != null)
                    {
                        this.logger.Debug("Dispose Method for FSO Firmware Launcher was called");
                        this.eventAggregator.GetEvent<FirmwareViewLoadedEvent>()
                                            .Unsubscribe(this.OnFirmwareViewLoaded);
                    }
                }

                // This is set even when disposing is false, so later calls do nothing.
                this.disposed = true;
            }
        }

        private void OnFsoUpdateMenu(object obj)
        {
            // The selector chooses among all connected drives. A null result means no drive was
            // picked, so nothing opens and no event is published.
            IUiDrive drive = this.fsoUpdateDriveSelector.SelectDrive(this.driveService.GetAllConnectedDrives());
            if (drive is null)
            {
                return;
            }

            this.OpenFsoLoaderView(drive.Name, drive.Channel, drive.DriveNode);
            this.logger.Debug("Options Dialog was NOT accepted");
            // This event also reaches OnFirmwareViewLoaded on this instance, which sets the menu
            // command's IsActive to false.
            this.eventAggregator.GetEvent<FirmwareViewLoadedEvent>()
                .Publish(new ContentActiveEventArgs { IsActive = true });
        }

        /// <summary>
        /// Handles the <see cref="FirmwareViewLoadedEvent" /> E.
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnFirmwareViewLoaded(ContentActiveEventArgs e)
        {
            // Events with null arguments, or events before Initialize has created the command, are
            // ignored.
            if (e != null && this.fsoUpdateMenuCommand != null)
            {
                // The command mirrors the event inversely: IsActive true in the event gives false
                // on the command, and false gives true.
                this.fsoUpdateMenuCommand.IsActive = !e.IsActive;
            }
        }

        private void OpenFsoLoaderView(string drive, int channel, int driveNumber)
        {
            // A window already registered for the same drive name, channel and drive number is not
            // opened a second time.
            if (this.windowActivator.IsExist<FsoFirmwareLoaderViewModel>(drive, channel, driveNumber))
            {
                return;
            }

            this.windowActivator.ActivateWindow<FsoFirmwareLoaderViewModel>(
                drive, 
                channel, 
                driveNumber, 
                "Base", 
                (IViewModel viewModel, ref string translationKey) =>
                    {
                        var fsoFirmwareLoaderViewModel = viewModel as FsoFirmwareLoaderViewModel;

                        // A view model of any other type makes the callback return false without
                        // trying to log in.
                        if (fsoFirmwareLoaderViewModel == null)
                        {
                            return false;
                        }

                        // The callback hands the activator the boolean result of
                        // InitializeAndLogin.
                        return fsoFirmwareLoaderViewModel.InitializeAndLogin();
                    },
                null);
        }
    }
}
