/*
 * Creates, or shows modally, the application parameter selection dialog for a given OPC server and
 * drive service.
 */
using Core.Lib.Interface;
using Core.UserControls.Dialogs;

namespace Core.Modules.ApplicationParameter
{
  public interface IAppParameterSelectionDialogFactory
  {
    AppParameterSelectionDialog Create(IOpcServer server, IDriveService driveService);

    bool ShowModal(IOpcServer server, IDriveService driveService);
  }
}
