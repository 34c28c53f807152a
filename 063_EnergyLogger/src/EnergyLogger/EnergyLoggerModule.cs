using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using EnergyLogger.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace EnergyLogger
{
    /// <summary>
    /// Represents the Energy Logger module.
    /// </summary>
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [Module(ModuleName = "EnergyLoggerModule")]
    [ModuleDependency("RepositoryModule")]
    public partial class EnergyLoggerModule : BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Initializes the Energy Logger module.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The navigation entry is stored in _navigationItem by ref so that OnLanguageChanging
            // can rename the same item later.
            AddDriveNavigationItem(ModuleName, ref _navigationItem, MainNavigationItemSeleted);
        }

        /// <summary>
        /// Shuts down the Energy Logger module.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();

            this.Dispose();
        }


        /// <summary>
        /// Called when the window is started up.
        /// </summary>
        /// <param name="serializedState">The serialized state of the window.</param>
        /// <param name="serialize">The serialization function.</param>
        /// <returns>The started-up window.</returns>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            IUiDrive ui;

            StatusDriveDTO GetAccessState = null;

            try
            {
                // Any exception from ClassSerializer.Deserialize, or from the cast when the result
                // is not a StatusDriveDTO, lands in the catch below. It is logged once, and
                // startup yields no view instead of failing module loading.
                GetAccessState = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }

            catch
            {
                CustomLogger?.Error($"Failed to deserialize state for {ModuleName}");

                return null;
            }

            // A null result means there is no saved drive to restore, so no window is reopened.
            if (GetAccessState is null)
                return null;

            // The drive is looked up again by channel and node. If it no longer exists, ui is null
            // and nothing is activated.
            ui = DriveService.GetDrive(GetAccessState.Channel, GetAccessState.DriveNode);

            if (ui != null)
            {
                // The window is opened through WindowActivator rather than returned. StartUp
                // therefore returns null on every path, including success.
                WindowActivator.ActivateWindow<EnergyLoggerViewModel>(ui.Name, ui.Channel, ui.DriveNode, ModuleName);
            }

            return null;
        }

        /// <summary>
        /// Disposes resources used by the Energy Logger module.
        /// </summary>
        /// <param name="disposing">Indicates whether the method is called from the Dispose method.</param>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Only the flag is set here. All real cleanup is left to base.Dispose, which runs
                // on every call.
                _disposedValue = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when the language of the module is changed.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The item name is refreshed before the base handler runs, so the entry shows the new
            // language.
            UpdateDriveNavigationItemName(ModuleName, ref _navigationItem);

            base.OnLanguageChanging(sender, e);

        }

        /// <summary>
        /// Method to activate energy logger window
        /// </summary>
        /// <param name="driveName">the drive name</param>
        /// <param name="channel">the channel number</param>
        /// <param name="driveNode">the drive node number</param>
        private void MainNavigationItemSeleted(string driveName, int channel, int driveNode)
        {
            WindowActivator.ActivateWindow<EnergyLoggerViewModel>(driveName, channel, driveNode, ModuleName);
        }

    }
}
