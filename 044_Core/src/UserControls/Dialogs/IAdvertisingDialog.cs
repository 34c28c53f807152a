/*
 * Declares one method that creates a custom window.
 */
namespace Core.UserControls.Dialogs
{
    public interface IAdvertisingDialog
    {
        void CreateCustomWindow();
    }
}
