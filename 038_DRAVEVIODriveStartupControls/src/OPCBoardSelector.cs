/*
 * Shows an OPC board-selection dialog. Display first runs the channel browser behind a progress
 * dialog to fill the grid's items, then shows this form modally. Afterwards, callers read the
 * chosen path through Url or the chosen rows through GetSelectedBoards. The progress dialog is
 * created on first use, localized together with this form, and disposed with it.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using DRAVEVIO.DriveStartup.Controls.Api.Views;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
    using DRAVEVIO.DriveStartup.Parameters;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.Model.Views;

    /// <summary>
    /// Board selection dialog for OPC board browsing.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Controls.BoardSelectionDialog" />
    /// <seealso cref="DRAVEVIO.DriveStartup.Parameters.IUrlSelector" />
    public class OPCBoardSelector : BoardSelectionDialog, IUrlSelector, IBoardSelectorView, IDisposable
    {
        private ProgressDialog _progressDialog;

        /// <summary>
        /// Gets or sets the channel browser.
        /// </summary>
        /// <value>
        /// The channel browser.
        /// </value>
        public virtual IChannelsBrowser ChannelBrowser { get; set; }

        /// <summary>
        /// Gets the URL based on the selected items.
        /// </summary>
        /// <value></value>
        public virtual string Url => string.Join("/", this.SelectedItems);

        /// <summary>
        /// Created on first access and reused by later calls; Dispose reads the field instead, so
        /// no dialog is built just to be disposed.
        /// </summary>
        private ProgressDialog ProgressDialog => this._progressDialog ?? (this._progressDialog = new ProgressDialog());

        /// <summary>
        /// Displays the board selector form.
        /// </summary>
        /// <returns>The form dialog result</returns>
        public virtual DialogResult Display()
        {
            this.ProgressDialog.State = Translator.Translate("@ConnectionPage_Scanning");

            // ChannelBrowser must be set before Display is called. ToArray runs the whole browse
            // inside the lambda, so the scan happens while the progress dialog is shown.
            this.Items = this.ProgressDialog.ShowDialog(() => this.ChannelBrowser.BrowseChannels().ToArray());

            return this.ShowDialog();
        }

        /// <summary>
        /// Gets the selected boards.
        /// </summary>
        public virtual IEnumerable<OpcBoardSelectorItem> GetSelectedBoards()
        {
            // The array is sized to the selected-row count, so with no selection an empty array is
            // returned.
            var selected = new OpcBoardSelectorItem[this.ChannelsDataGrid.SelectedRows.Count];

            if (this.ChannelsDataGrid.SelectedRows.Count > 0)
            {
                for (var i = 0; i < this.ChannelsDataGrid.SelectedRows.Count; i++)
                {
                    // Each selected row must be bound to an OpcBoardSelectorModel, or this cast
                    // throws.
                    var item = (OpcBoardSelectorModel)this.ChannelsDataGrid.SelectedRows[i].DataBoundItem;

                    selected[i] = new OpcBoardSelectorItem
                    {
                        DriveType = item.DriveType,
                        Name = item.Name,
                        PlatformType = item.PlatformType,
                        ChannelNumber = item.ChannelNumber,
                        NodeNumber = item.NodeNumber
                    };
                }
            }

            return selected;
        }
        
        public override void InitializeComponentText()
        {
            // Stops early on a disposed form, which also keeps the getter from creating a new
            // progress dialog.
            if (this.IsDisposed)
            {
                return;
            }

            base.InitializeComponentText();

            this.ProgressDialog.InitializeComponentText();
        }

        protected override void Dispose(bool disposing)
        {
            this._progressDialog?.Dispose();

            base.Dispose(disposing);
        }
    }
}
