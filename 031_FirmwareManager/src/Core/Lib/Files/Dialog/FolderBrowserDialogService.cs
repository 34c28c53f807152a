/*
 * Opens a folder picker that allows creating new folders, and returns the chosen path, or an empty
 * string when the dialog ends with any result other than OK.
 */
using System.Windows.Forms;

namespace Core.Lib.Files.Dialog
{
    public class FolderBrowserDialogService : IFolderBrowserDialogService
    {
        public string ShowDialog()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.ShowNewFolderButton = true;
                return folderBrowserDialog.ShowDialog() == DialogResult.OK
                    ? folderBrowserDialog.SelectedPath
                    : string.Empty;
            }
        }
    }
}
