/*
 * Wraps one OpenFileDialog, created in the constructor, so callers can show it modally and then
 * read the chosen file through IOpenFileDialogView. Show and FileName both check the disposed flag
 * first, so the expected order is Show, then FileName, then Dispose.
 */
using System;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Views;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// A simple wrapper for the <see cref="FileDialog"/> implementation to implement <see cref="IOpenFileDialogView"/>.
    /// </summary>
    public class OpenFileDialogView : IOpenFileDialogView
    {
        /// <summary>
        /// Owned by this view for its whole life and released only in Dispose.
        /// </summary>
        private readonly OpenFileDialog openFileDialog;

        #region Constructor

        public OpenFileDialogView()
        {
            this.openFileDialog = new OpenFileDialog();
        }

        #endregion

        #region IOpenFileDialogView Members

        /// <inheritdoc />
        public virtual string FileName
        {
            get
            {
                this.CheckDisposed();

                // Returns whatever the last dialog session left, so callers check Show's
                // DialogResult before trusting it.
                return this.openFileDialog.FileName;
            }
        }

        #endregion

        #region IDisposable Members

        private bool disposed;

        /// <inheritdoc />
        public virtual bool IsDisposed => this.disposed;

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // The flag is set before the dialog is released, so a later Show or FileName call
            // fails in CheckDisposed instead of reaching the disposed dialog.
            this.disposed = true;

            this.openFileDialog.Dispose();
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public virtual DialogResult Show()
        {
            this.CheckDisposed();

            // Blocks until the user closes the modal dialog.
            return this.openFileDialog.ShowDialog();
        }

        #endregion

        #region Helper Methods

        private void CheckDisposed()
        {
            // Throws InvalidOperationException with a translated message, not
            // ObjectDisposedException.
            if (this.disposed)
            {
                throw new InvalidOperationException(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(Texts.OpenFileDialog_Message_UsedAfterDisposed));
            }
        }

        #endregion
    }
}
