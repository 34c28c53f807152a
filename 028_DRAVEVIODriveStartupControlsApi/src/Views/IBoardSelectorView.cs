using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.Model.Views;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views
{
    /// <summary>
    /// Supplies an interface to to facilitate manipulation of board selector dialog.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface IBoardSelectorView : IDisposable
    {
        /// <summary>
        /// Displays this instance.
        /// </summary>
        /// <returns></returns>
        DialogResult Display();
        /// <summary>
        /// Gets the selected boards.
        /// </summary>
        /// <returns>The selected boards.</returns>
        IEnumerable<OpcBoardSelectorItem> GetSelectedBoards();
    }
}
