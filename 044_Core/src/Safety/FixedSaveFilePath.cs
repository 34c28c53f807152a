/*
 * Lets code written against ISaveFileDialogProxy get a file path without any user interaction: the
 * path is set at construction, and ShowDialog reports OK without showing a window. The other
 * properties are only stored.
 */
using Core.Lib.Files.Dialog;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Core.Safety
{
    public class FixedSaveFilePath : ISaveFileDialogProxy
    {
        private bool isDisposed;
        public bool CheckFileExists { get; set; }
        public string FileName { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public bool OverwritePrompt { get; set; }
        public bool RestoreDirectory { get; set; }

        public FixedSaveFilePath(string fileName)
        {
            FileName = fileName;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns OK at once, so callers go on to read FileName as if the user had confirmed it.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return DialogResult.OK;
        }
        
        /// <summary>
        /// Only sets the flag because nothing is held that needs releasing; a repeated call returns
        /// early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            isDisposed = true;
        }
        
    }
}
