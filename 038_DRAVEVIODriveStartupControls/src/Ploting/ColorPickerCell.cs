/*
 * DataGridView cell that shows a Color as a small outlined swatch and lets the user change it by
 * double-clicking. Paint draws the swatch in the box computed by GetDisplayLayout. OnDoubleClick
 * opens one ColorDialog that every cell of this type shares.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class ColorPickerCell : DataGridViewCell
    {
        private static readonly ColorDialog colorDialog;

        /// <summary>
        /// The box is 25 pixels wide, inset 2 from the left and 1 from the top, with height
        /// cellHeight - 4. The text area starts 5 pixels to its right. For a cell at (0,0) sized
        /// 100x20, the box is (2,1,25,16) and the text area runs from (32,3) to (98,17).
        /// </summary>
        protected virtual void GetDisplayLayout(Rectangle cellRect, ref Rectangle colorBoxRect, ref RectangleF textBoxRect)
        {
            colorBoxRect.X = cellRect.X + 2;
            colorBoxRect.Y = cellRect.Y + 1;
            colorBoxRect.Size = new Size(25, cellRect.Height - 4);
            textBoxRect = RectangleF.FromLTRB(colorBoxRect.X + colorBoxRect.Width + 5, colorBoxRect.Y + 2, cellRect.X + cellRect.Width - 2, colorBoxRect.Y + colorBoxRect.Height);
        }

        protected override void OnDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnDoubleClick(e);
            object currentValue = GetValue(e.RowIndex);
            if (currentValue is Color)
            {
                // Preselects the current color. A value that is not a Color leaves the shared
                // dialog on its last choice.
                colorDialog.Color = (Color)currentValue;
            }
            // Cancelling keeps the cell value unchanged.
            if (colorDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            SetValue(e.RowIndex, colorDialog.Color);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            // Without the Background part nothing more is drawn. With it, the whole cell is
            // refilled with the style's back color, covering what base.Paint drew.
            if ((paintParts & DataGridViewPaintParts.Background) != DataGridViewPaintParts.Background)
            {
                return;
            }

            using (SolidBrush backBrush = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(backBrush, cellBounds);
            }

            if (value == null)
            {
                return;
            }

            // Only a value that is exactly a Color gets a swatch.
            if (value.GetType() != typeof(Color))
            {
                return;
            }

            using (SolidBrush colorBrush = new SolidBrush((Color)value))
            {
                Rectangle rect = default(Rectangle);
                RectangleF textBoxRect = default(RectangleF);
                GetDisplayLayout(cellBounds, ref rect, ref textBoxRect);
                graphics.FillRectangle(colorBrush, rect);
                graphics.DrawRectangle(Pens.Black, rect);
            }
        }

        public ColorPickerCell()
        {
        }

        static ColorPickerCell()
        {
            colorDialog = new ColorDialog();
        }
    }
}
