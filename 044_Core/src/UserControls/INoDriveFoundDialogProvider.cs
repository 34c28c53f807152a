/*
 * Declares showing the dialog used when no drive is found.
 */
namespace Core.UserControls
{
    public interface INoDriveFoundDialogProvider
    {
        void Show();
    }
}
