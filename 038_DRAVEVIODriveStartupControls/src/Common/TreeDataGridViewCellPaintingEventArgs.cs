/*
 * Carries a DataGridView cell-painting event together with the tree node and tree grid that the
 * cell belongs to, so paint handlers get tree context. The copying constructor passes each value
 * of an existing event to the full constructor, which also hands the grid to the base as the
 * event's source control.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Common {
    public class TreeDataGridViewCellPaintingEventArgs : DataGridViewCellPaintingEventArgs
    {
        /// <summary>
        /// Handlers can wrap an incoming event without re-reading its values; the result describes
        /// the same paint request.
        /// </summary>
        public TreeDataGridViewCellPaintingEventArgs(DataGridViewCellPaintingEventArgs e, TreeGridViewNode node, TreeGridView grid)
            : this(e.Graphics, e.ClipBounds, e.CellBounds, e.RowIndex, e.ColumnIndex, e.State, e.Value, e.FormattedValue,
                e.ErrorText, e.CellStyle, e.AdvancedBorderStyle, e.PaintParts, node, grid)
        {
        }

        public TreeDataGridViewCellPaintingEventArgs(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, int columnIndex, DataGridViewElementStates cellState, object value, object formattedValue,
            string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts, TreeGridViewNode node, TreeGridView grid)
            : base(grid, graphics, clipBounds, cellBounds, rowIndex, columnIndex, cellState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts)
        {
            // Node and Grid are assigned only here because their setters are private.
            Node = node;
            Grid = grid;
        }

        /// <summary>
        /// Hides the base CellBounds, which has no public setter; reads return the base value and
        /// writes go through DrawingExtensions.SetCellBounds.
        /// </summary>
        public virtual Rectangle CellBounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return base.CellBounds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DrawingExtensions.SetCellBounds(this, value); }
        }

        public virtual TreeGridViewNode Node { get; private set; }

        public virtual TreeGridView Grid { get; private set; }
    }
}
