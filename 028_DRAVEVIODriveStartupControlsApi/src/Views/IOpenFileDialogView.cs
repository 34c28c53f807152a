using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views
{
    /// <summary>
    /// Supplies an interface to to facilitate manipulation of open file dialog.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface IOpenFileDialogView : IDisposable
    {
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string FileName { get; }
        /// <summary>
        /// Shows this instance.
        /// </summary>
        /// <returns></returns>
        DialogResult Show();
    }
}
