using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views
{
    /// <summary>
    /// Supplies an interface to to facilitate manipulation of select folder dialog.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface ISelectFolderDialogView : IDisposable
    {
        /// <summary>
        /// Gets the selected folder path.
        /// </summary>
        /// <value>
        /// The selected folder path.
        /// </value>
        string SelectedPath { get; }
        /// <summary>
        /// Shows this instance.
        /// </summary>
        /// <returns></returns>
        DialogResult Show();
    }
}
