/*
 * Returns a new SelectFolderDialogView on each Create call, so callers depend only on the view
 * interface.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
  using DRAVEVIO.DriveStartup.Controls.Api;
  using DRAVEVIO.DriveStartup.Controls.Api.Views;
  using DRAVEVIO.DriveStartup.Controls.Views;

  public class SelectFolderDialogViewFactory : ISelectFolderDialogViewFactory
  {
    public ISelectFolderDialogView Create()
    {
      return new SelectFolderDialogView();
    }
  }
}
