/*
 * Shows the label's text turned to read bottom-to-top by drawing it into a bitmap and setting that
 * bitmap as the control's background image. Setting Text or resizing the control redraws it, and a
 * control with no area is skipped.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public class VerticalLabel : UserControl
    {
        private string text;

        public VerticalLabel()
        {
            SizeChanged += VerticalLabel_SizeChanged;
        }

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
                RenderText();
            }
        }

        private void RenderText()
        {
            // Skip drawing while either side is zero or negative, since a Bitmap cannot be created
            // with such a size.
            if (Height <= 0 || Width <= 0)
            {
                return;
            }

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;

            // The bitmap's width and height are swapped so that it matches the control after the
            // 270-degree turn; a 24x150 control draws into a 150x24 bitmap.
            Bitmap bitmap = new Bitmap(Height, Width);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(BackColor);
            SolidBrush brush = new SolidBrush(ForeColor);
            graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            graphics.DrawString(Text ?? "", Font, brush, new RectangleF(0, 0, bitmap.Width, bitmap.Height), stringFormat);
            brush.Dispose();

            bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
            BackgroundImage = bitmap;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "";
            Size = new Size(24, 150);
            ResumeLayout(false);
        }

        private void VerticalLabel_SizeChanged(object sender, EventArgs e)
        {
            RenderText();
        }
    }
}
