/*
 * Paints a grid cell whose value is a Color as a filled, black-outlined swatch, and builds
 * per-index colour column names ("Color" plus the index) with a mid-width constant for such
 * columns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Grid cell that shows its Color value as a filled swatch inside the cell.
    /// </summary>
    public class DataGridViewColorCell : DataGridViewTextBoxCell
    {
        public override System.Type ValueType => typeof(Color);

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base draws background, border and selection, but the formatted value is passed
            // as null and content foreground is masked out, so no text is drawn under the swatch.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, null, errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // A null or non-Color value leaves only the background.
            if (!(value is Color color))
                return;
            // The swatch is inset 3 pixels on each side, so a 20×10 cell gives a 14×4 swatch.
            var swatch = Rectangle.Inflate(cellBounds, -3, -3);
            using (var brush = new SolidBrush(color))
                graphics.FillRectangle(brush, swatch);
            graphics.DrawRectangle(Pens.Black, swatch);
        }
    }

    // The column of a data item's colour and the width it keeps.
    internal static class ColorDataItem
    {
        /// <summary>
        /// Index 2 gives "Color2".
        /// </summary>
        public static string ColumnName(int index) => nameof(Api.Plotting.DataItem.Color) + index;
    }

    internal static class CommonDefaults
    {
        public const int ColorColumnMidWidth = 20;
    }
}
