using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Provides a set of DragDrop mechanisms for any given <see cref="DataGridView"/> instance.
    /// </summary>
    public class DataGridDragDropBehaviour
    {
        private readonly DataGridView _gridView;
        private EventHandler<DragDropEventArgs> _dragDrop;
        private int _rowIndex;
        private Rectangle _dragSurface = Rectangle.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridDragDropBehaviour"/> class.
        /// </summary>
        /// <param name="dagaGridView">The instance of the <see cref="DataGridView"/> for which this <see cref="DataGridDragDropBehaviour"/> provides a DragDrop behaviour.</param>
        public DataGridDragDropBehaviour(DataGridView dagaGridView)
        {
            _gridView = dagaGridView;

            _gridView.CellMouseMove += MyGridView_CellMouseMove;
            _gridView.CellMouseDown += MyGridView_CellMouseDown;

            // Grids accept drops only as moves, matching the effect passed to DoDragDrop.
            _gridView.DragOver += (s, e) => e.Effect = DragDropEffects.Move;
            _gridView.DragEnter += (s, e) => e.Effect = DragDropEffects.Move;
            // A no-op handler keeps _dragDrop non-null, so OnDoDragDrop can invoke it with no
            // subscribers and no null check.
            _dragDrop = (a, e) => { };
        }

        /// <summary>
        /// Occurs when this data set should be dragged.
        /// </summary>
        public virtual event EventHandler<DragDropEventArgs> DoDragDrop
        {
            add { _dragDrop += value; }
            remove { _dragDrop -= value; }
        }

        /// <summary>
        /// Quasi default implementation for the DragDrop behaviour.
        /// </summary>
        /// <param name="e">A <seealso cref="DragDropEventArgs"/> instance. Should not be <see langword="null"/>.</param>
        protected virtual void OnDoDragDrop(DragDropEventArgs e)
        {
            _dragDrop(this, e);

            // Any listener setting Cancel suppresses the drag.
            if (!e.Cancel)
            {
                _gridView.DoDragDrop(e.Data, DragDropEffects.Move);
            }
        }

        private void MyGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            _rowIndex = e.RowIndex;

            if (_rowIndex != -1)
            {
                Size dragSize = SystemInformation.DragSize;
                // The rectangle is centred on the press point and sized to the system drag
                // threshold. For example, a 4x4 DragSize and a press at (10,10) give a rectangle
                // at (8,8) sized 4x4, so only moves leaving it count as a drag.
                _dragSurface = new Rectangle(new Point((e.X - dragSize.Width / 2), (e.Y - dragSize.Height / 2)), dragSize);
            }
            else
            {
                // Empty marks a press outside any row, which the move handler reads as no drag.
                _dragSurface = Rectangle.Empty;
            }
        }

        private void MyGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a held left button can start a drag.
            if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
            {
                return;
            }

            if (_dragSurface == Rectangle.Empty)
            {
                return;
            }

            // Movement still inside the threshold is treated as a click, not a drag.
            if (_dragSurface.Contains(e.X, e.Y))
            {
                return;
            }

            OnDoDragDrop(new DragDropEventArgs(_rowIndex));
        }
    }
}
