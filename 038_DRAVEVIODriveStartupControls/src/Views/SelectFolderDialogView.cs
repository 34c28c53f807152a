/*
 * Wraps one FolderBrowserDialog, created in the constructor, so callers can show it modally and
 * then read the chosen folder through ISelectFolderDialogView. Show and SelectedPath both check a
 * shared disposed flag first and throw once Dispose has run, so the expected order is Show, then
 * SelectedPath, then Dispose.
 */
using System;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Views;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// A simple wrapper for the <see cref="FolderBrowserDialog"/> implementation to implement <see cref="ISelectFolderDialogView"/>.
    /// </summary>
    public class SelectFolderDialogView : ISelectFolderDialogView
    {
        /// <summary>
        /// Owned by this view and released only in Dispose.
        /// </summary>
        private readonly FolderBrowserDialog folderBrowserDialog;

        public SelectFolderDialogView()
        {
            this.folderBrowserDialog = new FolderBrowserDialog();
        }

        #region IDisposable Members

        private bool disposed;

        /// <inheritdoc />
        public virtual bool IsDisposed => this.disposed;

        /// <inheritdoc />
        public virtual string SelectedPath
        {
            get
            {
                this.CheckDisposed();

                // Holds whatever the last dialog session left, so callers check Show's
                // DialogResult before using it.
                return this.folderBrowserDialog.SelectedPath;
            }
        }
        #endregion

        #region IDisposable Members

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // Set before the dialog is released, so a later Show or SelectedPath call fails in
            // CheckDisposed rather than touching the disposed dialog.
            this.disposed = true;

            this.folderBrowserDialog.Dispose();
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public virtual DialogResult Show()
        {
            this.CheckDisposed();
                       
            // Blocks until the user closes the modal dialog.
            return this.folderBrowserDialog.ShowDialog();
        }

        #endregion

        #region Helper Methods

        private void CheckDisposed()
        {
            if(this.disposed)
            {
                // The message comes from the translated text key that the file dialog view also
                // uses.
                throw new InvalidOperationException(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(Texts.OpenFileDialog_Message_UsedAfterDisposed));
            }
        }

        #endregion
    }
}
