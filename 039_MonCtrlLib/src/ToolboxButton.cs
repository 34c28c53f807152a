/*
 * Draws a flat button entirely by hand. Mouse event handlers keep two flags, one for whether the
 * pointer is over the button and one for whether a mouse button is held. The paint handler reads
 * both flags to choose the border colour, whether the border is one or two pixels thick, and
 * whether the image is shifted. When the button is enabled, the background image is drawn as it
 * is. When disabled, a grey copy is drawn; that copy is built on the first paint that has an image
 * and kept in a field until Dispose.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
    public class ToolboxButton : Button
    {
        /// <summary>
        /// Grey copy of BackgroundImage, created lazily in OnPaint and reused on every later paint.
        /// </summary>
        private Bitmap bitmap;
        private bool m_isMouseOn;
        private bool m_isMouseDown;
        private IContainer components = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ToolboxButton()
        {
            InitializeComponent();
            m_isMouseDown = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDown(object c, MouseEventArgs e)
        {
            m_isMouseDown = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseEnter(object c, System.EventArgs e)
        {
            m_isMouseOn = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseLeave(object c, System.EventArgs e)
        {
            m_isMouseOn = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseUp(object c, MouseEventArgs e)
        {
            m_isMouseDown = false;
            // Repainting here returns the image to its resting position and drops the inner ring
            // once the press ends and the pointer is outside.
            Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaint(object c, PaintEventArgs e)
        {
            // The whole client area is filled first because the handler draws the image and
            // borders itself.
            SolidBrush brush = new SolidBrush(BackColor);
            e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
            brush.Dispose();

            // These are the upper-left, upper-right and lower-left corners of the image's target.
            // With Width 40 and Height 30 they are (2,2), (38,2) and (2,28). While pressed they
            // become (3,2), (39,2) and (3,29), so the image moves one pixel right and stretches
            // one pixel down.
            Point upperLeft = new Point(2, 2);
            Point upperRight = new Point(Width - 2, 2);
            Point lowerLeft = new Point(2, Height - 2);
            if (m_isMouseDown)
            {
                upperLeft = new Point(3, 2);
                upperRight = new Point(Width - 1, 2);
                lowerLeft = new Point(3, Height - 1);
            }
            Point[] points = new Point[] { upperLeft, upperRight, lowerLeft };

            if (BackgroundImage != null)
            {
                if (bitmap == null)
                {
                    bitmap = new Bitmap(BackgroundImage);
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            Color pixel = bitmap.GetPixel(x, y);
                            // Weighted luminance: a pixel (200,100,50) gives 60+59+5.5=124.5,
                            // which the cast truncates to 124.
                            int grey = (int)(pixel.R * 0.3 + pixel.G * 0.59 + pixel.B * 0.11);
                            bitmap.SetPixel(x, y, Color.FromArgb(grey, grey, grey));
                        }
                    }
                }

                if (Enabled)
                {
                    e.Graphics.DrawImage(BackgroundImage, points);
                }
                else
                {
                    e.Graphics.DrawImage(bitmap, points);
                }
            }

            Pen pen = null;
            if (m_isMouseOn)
            {
                pen = new Pen(Color.SteelBlue);
            }
            else
            {
                pen = new Pen(Color.DarkGray);
            }

            // Each outer edge stops one pixel short of the corners, so the four corner pixels keep
            // the background colour.
            e.Graphics.DrawLine(pen, 1, 0, Width - 2, 0);
            e.Graphics.DrawLine(pen, Width - 1, 1, Width - 1, Height - 2);
            e.Graphics.DrawLine(pen, Width - 2, Height - 1, 1, Height - 1);
            e.Graphics.DrawLine(pen, 0, Height - 2, 0, 1);

            // A second ring just inside the first doubles the border width while the button is
            // hovered or pressed.
            if (m_isMouseOn || m_isMouseDown)
            {
                e.Graphics.DrawLine(pen, 1, 1, Width - 2, 1);
                e.Graphics.DrawLine(pen, Width - 2, 1, Width - 2, Height - 2);
                e.Graphics.DrawLine(pen, Width - 2, Height - 2, 1, Height - 2);
                e.Graphics.DrawLine(pen, 1, Height - 2, 1, 1);
            }

            pen.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Managed resources such as the grey bitmap are released only on an explicit Dispose
            // call.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Attaches the private handlers to the control's own events; the constructor calls it so
        /// the flags are tracked from the start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            SuspendLayout();
            MouseLeave += new System.EventHandler(OnMouseLeave);
            Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);
            MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
            MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);
            MouseEnter += new System.EventHandler(OnMouseEnter);
            ResumeLayout(false);
        }
    }
}
