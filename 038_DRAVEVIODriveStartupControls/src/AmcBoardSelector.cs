namespace DRAVEVIO.DriveStartup.Controls
{
    using System.Linq;
    using System.Windows.Forms;

    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
    using DRAVEVIO.DriveStartup.Parameters;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

    /// <summary>
    /// Board selection dialog for AMC board browsing.
    /// </summary>
    public class AmcBoardSelector : BoardSelectionDialog, IUrlSelector
    {
        private ProgressDialog _progressDialog;

        /// <summary>
        /// Gets or sets the channel browser.
        /// </summary>
        public virtual IChannelsBrowser ChannelBrowser { get; set; }

        /// <summary>
        /// Gets the url based on <see cref="DRAVEVIO.DriveStartup.Controls.BoardSelectionDialog.SelectedItems"/>.
        /// </summary>
        public virtual string Url => string.Join("/", this.SelectedItems);

        /// <summary>
        /// Created lazily on first scan and kept for later scans and text refreshes.
        /// </summary>
        private ProgressDialog ProgressDialog => this._progressDialog ?? (this._progressDialog = new ProgressDialog());

        /// <summary>
        /// Trigger view board selector dialog.
        /// </summary>
        /// <returns> The dialog result of selecting node.</returns>
        public virtual DialogResult Display()
        {
            this.ProgressDialog.State = Translator.Translate("@ConnectionPage_Scanning");

            // ToArray forces the complete channel browse to finish while the progress dialog is
            // displayed.
            this.Items = this.ProgressDialog.ShowDialog(() => this.ChannelBrowser.BrowseChannels().ToArray());

            return this.ShowDialog();
        }

        public override void InitializeComponentText()
        {
            // Skips the text refresh once disposed, so no new progress dialog is created for a
            // dead form.
            if (this.IsDisposed)
            {
                return;
            }

            base.InitializeComponentText();

            this.ProgressDialog.InitializeComponentText();
        }

        protected override void Dispose(bool disposing)
        {
            // The field is read directly so a progress dialog is not created just to dispose it.
            this._progressDialog?.Dispose();

            base.Dispose(disposing);
        }
    }
}
