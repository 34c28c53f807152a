/*
 * Factory contract that creates open file dialog views on request.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Views;

namespace DRAVEVIO.DriveStartup.Controls.Api
{
    public interface IOpenFileDialogViewFactory
    {
        IOpenFileDialogView Create();
    }
}
