/*
 * Implements a grid image cell that toggles the pinned state of the parameter item in its row and,
 * while hovered, draws an outline plus an unpinned icon. It reaches the dialog view by casting the
 * grid's parent, and the view's ParameterItems list is indexed by grid row, so both must stay in
 * the same order. Mouse enter and leave repaint the cell so the hover drawing appears and
 * disappears.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Views.ActualParameters
{
    public class DataGridViewPinCell : DataGridViewImageCell
    {
        /// <summary>
        /// The cast throws if the grid is hosted in any other parent.
        /// </summary>
        private IActualParametersDialogView view => (IActualParametersDialogView)DataGridView.Parent;

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            BaseParameterItem parameterItem;

            base.OnClick(e);

            // Header clicks report row -1, and rows past the item list are rejected too.
            if (EditedRowIndexIsValid(e.RowIndex))
            {
                parameterItem = view.ParameterItems[e.RowIndex];

                if (parameterItem.IsPinned)
                {
                    view.Unpin(parameterItem);
                }
                else
                {
                    view.Pin(parameterItem);
                }

                // Repaint at once so the new pin state shows.
                DataGridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
        }

        protected override void OnMouseEnter(int rowIndex)
        {
            DataGridView.InvalidateCell(ColumnIndex, rowIndex);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            DataGridView.InvalidateCell(ColumnIndex, rowIndex);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value,
            object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            Point cursor;
            Rectangle imageRectangle;

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            cursor = DataGridView.PointToClient(Cursor.Position);

            // The cursor is converted to grid coordinates to compare with cellBounds, so only the
            // hovered cell gets the extra drawing.
            if (!cellBounds.Contains(cursor))
            {
                return;
            }

            if (!EditedRowIndexIsValid(rowIndex))
            {
                return;
            }

            var parameterItem = view.ParameterItems[rowIndex];
            // The box is the image plus 5 by 6: a 16x16 image gives 21x22 at offset (2,3),
            // enclosing the image drawn at (5,6).
            var iconBound = new Rectangle(cellBounds.X + 2, cellBounds.Y + 3, Properties.Resources.PinOff.Width + 5,
                Properties.Resources.PinOff.Height + 6);

            graphics.DrawRectangle(Pens.Black, iconBound);

            // Pinned items keep only the outline.
            if (parameterItem.IsPinned)
            {
                return;
            }

            imageRectangle = new Rectangle(cellBounds.X + 5, cellBounds.Y + 6, Properties.Resources.PinOff.Width, Properties.Resources.PinOff.Height);

            graphics.DrawImage(Properties.Resources.PinOff, imageRectangle);
        }

        private bool EditedRowIndexIsValid(int rowIndex)
        {
            return
                rowIndex > -1
                &&
                rowIndex < view.ParameterItems.Count;
        }
    }
}
