/*
 * Builds and opens the parameter selection dialog at a fixed 550 by 500 size. It hands the dialog
 * the server and the list of connected drives before CreateCustomWindow is called. The object
 * overload lets the same action serve where a one-argument callback is expected.
 */
using Core.Lib.BaseClass;
using Core.Lib.Exceptions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Core.Modules.ApplicationParameter
{
    [Module(ModuleName = "ApplicationParameterModule")]
    public partial class ApplicationParameterModule : ModuleBase
    {
        private void ShowParameterAdjustmentDialog()
        {
            var dialogWindow = new AppParameterSelectionDialog();
            dialogWindow.DialogWidth = 550;
            dialogWindow.DialogHeight = 500;
            // The as-cast yields null when Server is not this wrapper type, so the dialog may
            // receive no server.
            dialogWindow.Server = Server as Modules.OpcServer.Wrapper.OpcServer;
            dialogWindow.Drives = DriveService.GetAllConnectedDrives();
            dialogWindow.CreateCustomWindow();
        }
        /// <summary>
        /// The argument is ignored; it exists only to match the callback shape.
        /// </summary>
        private void ShowParameterAdjustmentDialog(object obj)
        {
            ShowParameterAdjustmentDialog();

        }
    }
}
