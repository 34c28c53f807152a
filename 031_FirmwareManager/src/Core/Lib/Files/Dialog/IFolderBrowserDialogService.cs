/*
 * Shows a folder picker and returns the chosen folder as a string.
 */
namespace Core.Lib.Files.Dialog
{
    public interface IFolderBrowserDialogService
    {
        string ShowDialog();
    }
}
