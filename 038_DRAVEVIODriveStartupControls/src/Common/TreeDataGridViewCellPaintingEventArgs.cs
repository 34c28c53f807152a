using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Common {
    public class TreeDataGridViewCellPaintingEventArgs : DataGridViewCellPaintingEventArgs
    {
        /// <summary>
        /// Getter reads the base bounds; setter writes them through DrawingExtensions.SetCellBounds
        /// so painting can resize the cell.
        /// </summary>
        public virtual Rectangle CellBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.CellBounds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DrawingExtensions.SetCellBounds(this, value); }
        }

        /// <summary>
        /// Set only inside this class.
        /// </summary>
        public virtual TreeGridViewNode Node { get; private set; }

        public virtual TreeGridView Grid { get; private set; }
    }
}
