/*
 * Gathers the services that the drive navigation view model calls and exposes each one through a
 * thin member on a single object. The constructor stores seven injected services. Most members
 * then pass their arguments straight to one of those services and return its result unchanged. The
 * menubar member also builds a keyboard binding first. Beyond the service references no state is
 * kept. Two small data classes sit alongside: event data pairing a drive with a signal strength
 * byte, and an export item pairing a module name with its data text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.ParameterBrowser;
using Core.Services;
using Core.UserControls;
using Microsoft.Practices.Prism.Commands;

namespace Core.Modules.DriveNavigation.ViewModel
{
    /// <summary>
    /// Event data that carries a drive together with the signal strength reported for it.
    /// </summary>
    public class ConnectedBluetoothDriveEventArgs : EventArgs
    {
        public byte SignalStrength { get; set; }

        public IDriveNavigationDrive DriveNavigationDrive { get; set; }
    }

    public class DriveNavigationViewModelAux : IDriveNavigationViewModelAux
    {
        private readonly IFb14DriveService _fb14DriveService;

        private readonly IMenuBar _menubar;

        private readonly INoDriveFoundDialogProvider _noDriveFoundDialogProvider;

        private IMessageWindowService _messageWindowService;

        private IParameterBrowserStateFactory _parameterBrowserStateFactory;

        private IUserAuthenticationLogOnUIProcess _userAuthenticationLogOnUIProcess;

        private IWorkSpaceManager _workspaceManager;

        public DriveNavigationViewModelAux(IMenuBar menubar, IParameterBrowserStateFactory parameterBrowserStateFactory, INoDriveFoundDialogProvider noDriveFoundDialogProvider, IWorkSpaceManager workspaceManager, IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess, IMessageWindowService messageWindowService, IFb14DriveService fb14DriveService)
        {
            this._menubar = menubar;
            this._parameterBrowserStateFactory = parameterBrowserStateFactory;
            this._noDriveFoundDialogProvider = noDriveFoundDialogProvider;
            this._workspaceManager = workspaceManager;
            this._userAuthenticationLogOnUIProcess = userAuthenticationLogOnUIProcess;
            this._messageWindowService = messageWindowService;
            this._fb14DriveService = fb14DriveService;
        }

        /// <summary>
        /// Asks the service on every read rather than caching, so callers always see its current
        /// answer.
        /// </summary>
        public bool IsFb14DriveConnected
        {
            get
            {
                return this._fb14DriveService.IsFb14DriveConnected;
            }
        }

        /// <summary>
        /// The same command instance serves as the menu entry's action and as the target of the
        /// Ctrl+R gesture, so both paths run identical refresh logic and share its can-execute
        /// state.
        /// </summary>
        public void AddCommandsToMenubar(DelegateCommand<object> refreshDrivesCommand)
        {
            InputBinding inputbinding = new InputBinding(refreshDrivesCommand, new KeyGesture(Key.R, ModifierKeys.Control));
            this._menubar.Add(DriveNavigationResources.DriveNavObject_File, DriveNavigationResources.DriveNavObject_RefreshDrives, refreshDrivesCommand, inputbinding, MenubarCategory.View, null, DriveNavigationResources.DriveNavObject_RefreshDrivesTtt);
        }

        /// <summary>
        /// When tasks or parent are omitted they are forwarded as null, and the service's boolean
        /// result is returned as is.
        /// </summary>
        public bool MessageWindowServiceShowDialog(DialogType dialogType, DialogConfiguration configuration, IList<TaskResult> tasks = null, Window parent = null)
        {
            return this._messageWindowService.ShowDialog(dialogType, configuration, tasks, parent);
        }

        public void NoDriveFoundDialogProviderShow()
        {
            this._noDriveFoundDialogProvider.Show();
        }

        public ParameterBrowserState ParameterBrowserStateFactoryCreate(string driveName, int channel, int node)
        {
            return this._parameterBrowserStateFactory.Create(driveName, channel, node);
        }

        public void UserAuthenticationLogOnUIProcessAuthenticate(int channel, int driveNode)
        {
            this._userAuthenticationLogOnUIProcess.Authenticate(channel, driveNode);
        }

        public void WorkspaceManagerLaunchModuleView(string modulename, string serializedstate, string windowTitle)
        {
            this._workspaceManager.LaunchModuleView(modulename, serializedstate, windowTitle);
        }
    }

    /// <summary>
    /// Pairs export text with the module it belongs to.
    /// </summary>
    public class DriveNavigationFileExportItem
    {
        public string ExportData { get; set; }

        public string ExportModule { get; set; }
    }
}
