using Microsoft.Win32;

namespace Core.Lib.Files.Dialog;

/// <summary>
/// This service is responsible for showing open file dialog.
/// It's also checks has file been selected or not.
/// </summary>
public class OpenFileDialogService : IOpenFileDialogService
{
    public string Show(bool checkFileExists, bool multiselect, string filter)
    {
        bool? show = null;
        var openFileDialog = new OpenFileDialog
        {
            CheckFileExists = checkFileExists,
            Multiselect = multiselect,
            Filter = filter
        };
        show = openFileDialog.ShowDialog();
        // ShowDialog returns a nullable bool; only an explicit true counts as a choice. With
        // multiselect only FileName, the first selection, is returned.
        return show == true ? openFileDialog.FileName : string.Empty;
    }
}
