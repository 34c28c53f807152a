using Microsoft.Win32;

namespace Core.Lib.Files.Dialog
{
    /// <summary>
    /// Model for the Open File Dialog.
    /// </summary>
    public class OpenFileDialogService : IOpenFileDialogService
    {
        /// <summary>
        /// Opens the file dialog using the provided configuration parameters
        /// such as checkfileExists, multiselet and filter.
        /// </summary>
        /// <param name="checkFileExists"></param>
        /// <param name="multiselect"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string Show(bool checkFileExists, bool multiselect, string filter)
        {
            // The filter string must use the "Text|*.txt" pattern form, or the dialog throws on
            // assignment.
            OpenFileDialog openFileDialog = new OpenFileDialog {
                                                                   CheckFileExists = checkFileExists,
                                                                   Multiselect = multiselect,
                                                                   Filter = filter
                                                               };
            
            // Only FileName is returned, so with multiselect on the caller gets just the first
            // chosen file. A cancelled or closed dialog (null or false) yields an empty string,
            // never null.
            return openFileDialog.ShowDialog() == true ? openFileDialog.FileName : string.Empty;
        }
    }
}
