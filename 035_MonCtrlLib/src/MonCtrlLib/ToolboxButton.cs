/*
 * Paints a Button entirely by hand. It fills the back colour, stretches BackgroundImage into the
 * control inset by two pixels and swaps in a cached greyscale copy when disabled. It also draws a
 * border that turns steel blue while the mouse is over it. The mouse handlers only set the pressed
 * and hover flags that OnPaint reads, and only mouse-up calls Invalidate explicitly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public class ToolboxButton : Button
    {
        // Private data members
        private Bitmap m_pStaticBitmap;
        /// <summary>
        /// m_bMouseCapture is true between mouse-down and mouse-up; m_bHotTrack is true between
        /// mouse-enter and mouse-leave.
        /// </summary>
        private bool m_bMouseCapture, m_bHotTrack;
        private System.ComponentModel.IContainer components;

        public ToolboxButton()
        {
            InitializeComponent();
            m_bMouseCapture = false;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MouseLeave += new EventHandler(OnMouseLeave);
            this.Paint += new PaintEventHandler(OnPaint);
            this.MouseDown += new MouseEventHandler(OnMouseDown);
            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.MouseEnter += new EventHandler(OnMouseEnter);
            this.ResumeLayout(false);
        }

        // Event handlers
        private void OnMouseDown(object pSender, MouseEventArgs pEvent)
        {
            m_bMouseCapture = true;
        }

        private void OnMouseUp(object pSender, MouseEventArgs pEvent)
        {
            m_bMouseCapture = false;
            Invalidate();
        }

        private void OnMouseEnter(object pSender, EventArgs pEvent)
        {
            m_bHotTrack = true;
        }

        private void OnMouseLeave(object pSender, EventArgs pEvent)
        {
            m_bHotTrack = false;
        }

        private void OnPaint(object pSender, PaintEventArgs pEvent)
        {
            // Paint the background
            Brush pBrush = new SolidBrush(this.BackColor);
            pEvent.Graphics.FillRectangle(pBrush, 0, 0, this.Width, this.Height);
            pBrush.Dispose();

            // Target corners of the bitmap: upper-left, upper-right, lower-left
            Point pUpperLeft = new Point(2, 2);
            Point pUpperRight = new Point(this.Width - 2, 2);
            Point pLowerLeft = new Point(2, this.Height - 2);

            // While pressed, the image moves one pixel right and gains one pixel of height. For a
            // 24x24 button, the normal target spans x and y 2..22; pressed it spans x 3..23 and y
            // 2..23.
            if (m_bMouseCapture)
            {
                pUpperLeft = new Point(3, 2);
                pUpperRight = new Point(this.Width - 1, 2);
                pLowerLeft = new Point(3, this.Height - 1);
            }

            // DrawImage takes these three corners as upper-left, upper-right and lower-left, and
            // scales the image to fill the shape they define.
            Point[] pPoints = new Point[] { pUpperLeft, pUpperRight, pLowerLeft };

            // Draw the bitmap
            if (this.BackgroundImage != null)
            {
                // Create a greyscaled copy of the background image, which is
                // drawn when the control is disabled.
                if (m_pStaticBitmap == null)
                {
                    // The greyscale copy is built only once, on the first paint that finds a
                    // background image, and then reused.
                    m_pStaticBitmap = new Bitmap(this.BackgroundImage);

                    for (int y = 0; y < m_pStaticBitmap.Height; y++)
                        for (int x = 0; x < m_pStaticBitmap.Width; x++)
                        {
                            Color pColor = m_pStaticBitmap.GetPixel(x, y);
                            // These weights sum to 1, so nBW stays in 0..255. For example,
                            // (200,100,50) gives 60 + 59 + 5.5 = 124.5, which truncates to 124.
                            // Color.FromArgb with three values gives an opaque pixel, so the
                            // source alpha is dropped.
                            int nBW = (int)((pColor.R * 0.3) + (pColor.G * 0.59) + (pColor.B * 0.11));
                            m_pStaticBitmap.SetPixel(x, y, Color.FromArgb(nBW, nBW, nBW));
                        }
                }

                pEvent.Graphics.DrawImage(!this.Enabled ? m_pStaticBitmap : this.BackgroundImage, pPoints);
            }

            // Draw the button border
            Pen pPen;
            if (m_bHotTrack)
                pPen = new Pen(Color.SteelBlue);
            else
                pPen = new Pen(Color.DarkGray);

            // Each edge stops one pixel short of the corners, so the corner pixels are left
            // undrawn.
            pEvent.Graphics.DrawLine(pPen, 1, 0, this.Width - 2, 0); // Top
            pEvent.Graphics.DrawLine(pPen, this.Width - 1, 1, this.Width - 1, this.Height - 2); // Right
            pEvent.Graphics.DrawLine(pPen, this.Width - 2, this.Height - 1, 1, this.Height - 1); // Bottom
            pEvent.Graphics.DrawLine(pPen, 0, this.Height - 2, 0, 1); // Left

            // Draw the inner frame while hot-tracked or pressed
            if (m_bHotTrack || m_bMouseCapture)
            {
                pEvent.Graphics.DrawLine(pPen, 1, 1, this.Width - 2, 1); // Top inner line
                pEvent.Graphics.DrawLine(pPen, this.Width - 2, 1, this.Width - 2, this.Height - 2); // Right inner line
                pEvent.Graphics.DrawLine(pPen, this.Width - 2, this.Height - 2, 1, this.Height - 2); // Bottom inner line
                pEvent.Graphics.DrawLine(pPen, 1, this.Height - 2, 1, 1); // Left inner line
            }

            pPen.Dispose();
        }

        // Override methods
        protected override void Dispose(bool bDispose)
        {
            // The component container and the cached greyscale bitmap are released only on an
            // explicit dispose.
            if (bDispose)
            {
                if (components != null)
                    components.Dispose();

                if (m_pStaticBitmap != null)
                    m_pStaticBitmap.Dispose();
            }

            base.Dispose(bDispose);
        }
    }
}
