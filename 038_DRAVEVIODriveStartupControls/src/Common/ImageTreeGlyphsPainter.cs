using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    internal class ImageTreeGlyphsPainter : TreeGlyphsPainter
    {
        /// <summary>
        /// Draws the plus or minus node image
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/></param>
        protected override void DrawPlusMinus(Rectangle rect)
        {
            // A null image for the node state draws nothing, leaving the node with no expand
            // marker.
            Image plusMinusImage = Grid.GetImage(Node.State);

            if (plusMinusImage != null)
                Graphics.DrawImage(plusMinusImage, rect, 0, 0, plusMinusImage.Width, plusMinusImage.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Gets the prefered size of plus minus node image
        /// </summary>
        /// <returns>The prefered size</returns>
        /// <remarks>
        /// This method uses the internal <see cref="TreeGridView.Indent"/> value.
        /// </remarks>
        protected override int GetPlusMinusGlyphPreferedSize() => Grid.Indent;
    }
}
