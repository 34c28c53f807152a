using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// Empty row header cell
    /// </summary>
    public class EmptyRowHeaderCell : DataGridViewRowHeaderCell
    {
        /// <summary>
        /// Paints the border and background of a row header.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> that represents the graphics surface of the cell.</param>
        /// <param name="clipBounds">A <see cref="Rectangle"/> in which the cell needs to be painted.</param>
        /// <param name="cellBounds">A <see cref="Rectangle"/> that contains the cell bounds. </param>
        /// <param name="rowIndex">The index of the row that contains the cell.</param>
        /// <param name="cellState">A bitwise combination of the DataGridViewElementStates values.</param>
        /// <param name="value">The data of the DataGridViewCell to paint.</param>
        /// <param name="formattedValue">The formatted data of the DataGridViewCell to paint.</param>
        /// <param name="errorText">An error message that is associated with the cell.</param>
        /// <param name="cellStyle">A <see cref="DataGridViewCellStyle"/> that contains formatting and style information about the cell.</param>
        /// <param name="advancedBorderStyle">A <see cref="DataGridViewAdvancedBorderStyle"/> that contains border information for the cell.</param>
        /// <param name="paintParts">A bitwise combination of the <see cref="DataGridViewPaintParts"/> values, which specify which parts of the cell to paint.</param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Only background and a right separator are drawn; base.Paint is never called, so
            // value, selection glyph, error icon and focus are never shown whatever paintParts
            // asks for.
            graphics.FillRectangle(SystemBrushes.Control, cellBounds);
            // Right - 1 keeps the line inside cellBounds, since Right is one pixel past the last
            // column; e.g. X 0, Width 20 draws at x 19.
            graphics.DrawLine(SystemPens.ControlDark, cellBounds.Right - 1, cellBounds.Top, cellBounds.Right - 1, cellBounds.Bottom);
        }
    }
}
