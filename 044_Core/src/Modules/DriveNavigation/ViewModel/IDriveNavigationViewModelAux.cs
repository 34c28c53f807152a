/*
 * Gathers the services the drive navigation view model calls: menu commands, message dialogs, the
 * no-drive-found dialog, parameter browser state, user authentication and module views.
 */
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.ParameterBrowser;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Windows;

namespace Core.Modules.DriveNavigation.ViewModel
{
  public interface IDriveNavigationViewModelAux
  {
    bool IsFb14DriveConnected { get; }

    void AddCommandsToMenubar(DelegateCommand<object> refreshDrivesCommand);

    /// <summary>
    /// The tasks list and the parent window are optional and default to null.
    /// </summary>
    bool MessageWindowServiceShowDialog(DialogType dialogType, DialogConfiguration configuration,
        IList<TaskResult> tasks = null, Window parent = null);

    void NoDriveFoundDialogProviderShow();

    ParameterBrowserState ParameterBrowserStateFactoryCreate(string driveName, int channel, int node);

    void UserAuthenticationLogOnUIProcessAuthenticate(int channel, int driveNode);

    void WorkspaceManagerLaunchModuleView(string modulename, string serializedstate, string windowTitle);
  }
}
