using Microsoft.Win32;

namespace Dravevio.DriveUser.GraphHost.Core.Services
{
    /// <summary>
    /// Service for open file dialog.
    /// </summary>
    public class OpenFileDialogService : IOpenFileDialogService
    {
        /// <summary>
        /// Show the file dialog.
        /// </summary>
        /// <param name="checkFileExists">
        /// Ensure that the file exists or not.
        /// </param>
        /// <param name="multiselect">
        /// Allow to multi select or not.
        /// </param>
        /// <param name="filter">
        /// The filter setting.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string Show(bool checkFileExists, bool multiselect, string filter)
        {
            // Setting Filter throws ArgumentException when the text is not in the "label|pattern"
            // pair form.
            var openFileDialog = new OpenFileDialog
                                     {
                                         CheckFileExists = checkFileExists, 
                                         Multiselect = multiselect, 
                                         Filter = filter
                                     };

            var dialogResult = openFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool here, and both null and false count as a cancel,
            // so every case but an explicit true yields an empty string.
            if (dialogResult == null || !(bool)dialogResult)
            {
                return string.Empty;
            }

            // With multiselect on, FileName holds only the first selected file; the other picks
            // are dropped, so callers get one path at most.
            return openFileDialog.FileName;
        }
    }
}
