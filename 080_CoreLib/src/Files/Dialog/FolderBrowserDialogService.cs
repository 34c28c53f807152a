using System.Windows.Forms;

namespace Core.Lib.Files.Dialog;

/// <summary>
/// This service is responsible for showing folder browse dialog.
/// </summary>
public class FolderBrowserDialogService : IFolderBrowserDialogService
{
    public string ShowDialog()
    {
        using var folderBrowserDialog = new FolderBrowserDialog();
        folderBrowserDialog.ShowNewFolderButton = true;
        // Cancelling returns an empty string rather than null, so callers test for empty.
        return folderBrowserDialog.ShowDialog() == DialogResult.OK ? folderBrowserDialog.SelectedPath : string.Empty;
    }
}
