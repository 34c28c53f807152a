/*
 * Paints a tree-grid cell's normal content and then, while that cell's node implements
 * IBrowsableTreeNode and is in the Browsing state, draws the image supplied at construction as a
 * loading marker after the node's text in the first column.
 */
using System.Windows.Forms;
using System.Drawing;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// The "Loading..." painter for the TreeGridViewTreeNode.
    /// </summary>
    internal class DataLoadingPainter : TreeGridViewCellPainter
    {
        private Image _Image;

        private Image Image { get { return _Image; } set { _Image = value; } }

        public DataLoadingPainter(TreeGridView grid, Image image) : base(grid)
        {
            Image = image;
        }
    
        protected override void PaintContent()
        {
            base.PaintContent();

            var node = Node as IBrowsableTreeNode;

            if (node != null && node.State == NodeState.Browsing)
            {
                if (ColumnIndex == 0)
                {
                    Size size = TextRenderer.MeasureText(node.Text, PaintEventArgs.CellStyle.Font);
                    // The node text is measured in the cell's font, and that width plus a 5-pixel
                    // gap is passed to TrimLeft on the cell bounds so the image lands after the
                    // text; text measuring 60 pixels gives 65.
                    Rectangle rect = PaintEventArgs.CellBounds.TrimLeft(size.Width + 5);
                    DrawImage(Image, rect);
                }
            }
        }
    }
}
