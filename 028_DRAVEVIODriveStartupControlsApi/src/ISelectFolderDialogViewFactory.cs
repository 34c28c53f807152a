/*
 * Factory contract that creates select folder dialog views on request.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Views;

namespace DRAVEVIO.DriveStartup.Controls.Api
{
    public interface ISelectFolderDialogViewFactory
    {
        ISelectFolderDialogView Create();
    }
}
