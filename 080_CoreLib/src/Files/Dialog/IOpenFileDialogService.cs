/*
 * Shows an open-file dialog set by existence check, multiselect and filter, and returns one
 * string.
 */
namespace Core.Lib.Files.Dialog
{
    public interface IOpenFileDialogService
    {
        string Show(bool checkFileExists, bool multiselect, string filter);
    }
}
