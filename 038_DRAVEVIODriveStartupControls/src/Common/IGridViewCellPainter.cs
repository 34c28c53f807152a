/*
 * Contract for painting tree grid cells with a shared, settable glyph painter.
 */
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public interface IGridViewCellPainter
    {
        TreeGlyphsPainter TreeGlyphsPainter { get; set; }

        void Paint(TreeDataGridViewCellPaintingEventArgs e);
    }
}
