/*
 * Wraps an OpenFileDialog that allows multiple files by default. Display shows the dialog, and Url
 * then reports the chosen file names joined by question marks.
 */
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Parameters
{
    #region using directives

    #endregion

    /// <summary>
    /// Source file selector
    /// </summary>
    public class FileUrlSelector : IUrlSelector
    {
        private OpenFileDialog fd;

        public FileUrlSelector()
        {
            FileDialog = new OpenFileDialog();
            FileDialog.Multiselect = true;
        }

        public bool MultiSelect
        {
            get { return FileDialog.Multiselect; }
            set { FileDialog.Multiselect = value; }
        }

        public string Url
        {
            // Before any selection FileNames is empty and Url is an empty string; picking files a
            // and b gives "a?b".
            get { return String.Join("?", FileDialog.FileNames); }
        }

        protected OpenFileDialog FileDialog
        {
            get { return fd; }
            set { fd = value; }
        }

        public DialogResult Display()
        {
            return FileDialog.ShowDialog();
        }
    }
}
