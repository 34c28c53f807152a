/*
 * Shows an open-file dialog with existence-check, multiselect and filter options, returning one
 * string.
 */
namespace Core.Lib.Files.Dialog
{
    public interface IOpenFileDialogService
    {
        string Show(bool checkFileExists, bool multiselect, string filter);
    }
}
