/*
 * Draws a label whose background is a two-colour linear gradient and whose text runs either
 * horizontally or rotated to read from bottom to top. Every appearance setter rebuilds an
 * off-screen bitmap that holds both gradient and text, then invalidates. OnPaint only copies that
 * bitmap to the screen, rebuilding it first if a resize has thrown it away. A gradient colour left
 * Empty falls back to the parent's BackColor, or to Transparent when the parent has a background
 * image. The Value property turns any object into Text through an optional format specifier.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    [ToolboxBitmap(typeof(Label))]
    public class GradientLabel : Control
    {
        private Container components;

        private string text;

        private ContentAlignment textAlign = ContentAlignment.MiddleCenter;

        /// <summary>
        /// Cached rendering of gradient plus text at the control's current size; null means it must
        /// be rebuilt before the next paint.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Empty means the label has no colour of its own, so the getter borrows one from the
        /// parent.
        /// </summary>
        private Color colorLeft = Color.Empty;

        private Color colorRight = Color.Empty;

        private Font font;

        /// <summary>
        /// Format specifier used by the Value setter; an empty string means plain ToString.
        /// </summary>
        private string format = string.Empty;

        private EOrientation orientation = EOrientation.Horizontal;

        public override Color BackColor
        {
            get
            {
                // Reports Transparent only when both effective gradient colours are transparent,
                // so a fully transparent gradient looks transparent to callers as well.
                if (this.ColorRight == this.ColorLeft && this.ColorRight == Color.Transparent)
                {
                    return Color.Transparent;
                }
                return base.BackColor;
            }
            set
            {
                // Assigning BackColor gives a flat fill because both gradient ends take the same
                // colour.
                base.BackColor = value;
                this.colorLeft = value;
                this.colorRight = value;
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [AmbientValue(typeof(Color), "Empty")]
        [Description("The left color of the gradient used to drawing background")]
        public virtual Color ColorLeft
        {
            get
            {
                // A stored colour wins when set; with no parent there is nothing to inherit, so
                // Empty is returned as it is.
                if (this.colorLeft != Color.Empty || this.Parent == null)
                {
                    return this.colorLeft;
                }
                // No single colour can match a background image, so the label goes transparent and
                // the parent's image shows through.
                if (this.Parent.BackgroundImage != null)
                {
                    return Color.Transparent;
                }
                return this.Parent.BackColor;
            }
            set
            {
                this.colorLeft = value;
                // When both stored ends match, the base BackColor is synced to that colour to keep
                // it consistent with a flat fill; the test uses the stored fields, not the
                // inherited colours.
                if (this.colorLeft == this.colorRight && base.BackColor != this.colorRight)
                {
                    base.BackColor = this.colorRight;
                }
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Description("The right color of the gradient used to drawing background")]
        [Category("Appearance")]
        [AmbientValue(typeof(Color), "Empty")]
        public virtual Color ColorRight
        {
            get
            {
                if (this.colorRight != Color.Empty || this.Parent == null)
                {
                    return this.colorRight;
                }
                if (this.Parent.BackgroundImage != null)
                {
                    return Color.Transparent;
                }
                return this.Parent.BackColor;
            }
            set
            {
                this.colorRight = value;
                // Same syncing rule as the ColorLeft setter, checked after the right end changes.
                if (this.colorLeft == this.colorRight && base.BackColor != this.colorRight)
                {
                    base.BackColor = this.colorRight;
                }
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        public override Font Font
        {
            get
            {
                // Falls back to Control.DefaultFont and stores it, so ShouldSerializeFont stays
                // false until a different font is assigned.
                if (this.font == null)
                {
                    this.font = Control.DefaultFont;
                }
                return this.font;
            }
            set
            {
                this.font = value;
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue("")]
        public virtual string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                // Only stores the specifier; it affects the text at the next Value assignment and
                // does not redraw by itself.
                this.format = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(EOrientation.Horizontal)]
        [Browsable(true)]
        public virtual EOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Description("Text is displayed vertiaclly in container")]
        [Category("Appearance")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("Text Alignment")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public virtual ContentAlignment TextAlign
        {
            get
            {
                return this.textAlign;
            }
            set
            {
                this.textAlign = value;
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        [Browsable(false)]
        public virtual object Value
        {
            set
            {
                // With a format, wraps the specifier into a composite format such as "{0:N2}" and
                // applies it to the value, so Format "N2" and value 3.5 give "3.50". The result is
                // then passed through string.Format once more with no arguments.
                if (this.Format != string.Empty)
                {
                    this.text = string.Format(string.Format(string.Format("{0}{1}{2}", "{0:", this.Format, "}"), value), new object[0]);
                }
                else if (value == null)
                {
                    // With no format, a null value shows as empty text instead of throwing on
                    // ToString.
                    this.text = string.Empty;
                }
                else
                {
                    this.text = value.ToString();
                }
                // The field is written directly rather than through Text, so the rebuild and
                // repaint have to happen here.
                this.EmptyBitmap(true);
                this.Invalidate();
            }
        }

        public GradientLabel()
        {
            this.InitializeComponent();
            // UserPaint routes all drawing through OnPaint, SupportsTransparentBackColor lets
            // BackColor be Color.Transparent, and OptimizedDoubleBuffer keeps the bitmap copy from
            // flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual bool ShouldSerializeBackColor()
        {
            // Designer serialization hooks: each property is written only when it differs from the
            // platform default, and the colours are compared after the parent fallback has been
            // applied.
            return Control.DefaultBackColor != this.BackColor;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual bool ShouldSerializeColorLeft()
        {
            return Control.DefaultBackColor != this.ColorLeft;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual bool ShouldSerializeColorRight()
        {
            return Control.DefaultBackColor != this.ColorRight;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual bool ShouldSerializeFont()
        {
            return this.Font != Control.DefaultFont;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual bool ShouldSerializeForeColor()
        {
            return Control.DefaultForeColor != this.ForeColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                // Releases the GDI+ bitmap held by the cache; it is set to null so a later paint
                // cannot use the disposed image.
                if (this.bitmap != null)
                {
                    this.bitmap.Dispose();
                    this.bitmap = null;
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Passing false rebuilds only when the cache is null, as after a resize or on the
            // first paint; the setters have already forced a fresh bitmap.
            this.EmptyBitmap(false);
            // Drawn unscaled at the origin because the bitmap was created at exactly the control's
            // size.
            e.Graphics.DrawImageUnscaled(this.bitmap, 0, 0);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // When either gradient colour is not transparent, the bitmap covers the whole client
            // area, so the background is not painted first. When both are transparent, the base
            // class paints the transparent background.
            if (this.ColorLeft == Color.Transparent && this.ColorRight == Color.Transparent)
            {
                base.OnPaintBackground(pevent);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The cached bitmap still has the old size, so it is discarded; the next OnPaint
            // builds one at the new size.
            Bitmap bitmap = this.bitmap;
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            this.bitmap = null;
            this.Invalidate();
        }

        /// <summary>
        /// Gives the X of the text's left edge. Centre columns give (Width - text width) / 2, right
        /// columns give Width - text width, and left columns stay at 0. For a label 100 wide and
        /// text measuring 40, centre gives 30 and right gives 60.
        /// </summary>
        private float CalculateHorizontalX(Graphics gr)
        {
            Size size;
            float x = 0f;
            if (this.textAlign == ContentAlignment.BottomCenter || this.textAlign == ContentAlignment.MiddleCenter || this.textAlign == ContentAlignment.TopCenter)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                x = (size.Width - sizeF.Width) / 2f;
            }
            if (this.textAlign == ContentAlignment.BottomRight || this.textAlign == ContentAlignment.MiddleRight || this.textAlign == ContentAlignment.TopRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                x = size.Width - sizeF.Width;
            }
            return x;
        }

        /// <summary>
        /// Gives the Y of the text's top edge. Middle rows centre on Height, bottom rows give
        /// Height - text height, and top rows stay at 0.
        /// </summary>
        private float CalculateHorizontalY(Graphics gr)
        {
            Size size;
            float y = 0f;
            if (this.textAlign == ContentAlignment.MiddleCenter || this.textAlign == ContentAlignment.MiddleLeft || this.textAlign == ContentAlignment.MiddleRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                y = (size.Height - sizeF.Height) / 2f;
            }
            if (this.textAlign == ContentAlignment.BottomCenter || this.textAlign == ContentAlignment.BottomLeft || this.textAlign == ContentAlignment.BottomRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                y = size.Height - sizeF.Height;
            }
            return y;
        }

        /// <summary>
        /// Works in the rotated space set up by EmptyBitmap, where y points right across the
        /// control. The column part of TextAlign is therefore measured against Width, and it is the
        /// text height that spans it: centre gives (Width - text height) / 2.
        /// </summary>
        private float CalculateVerticalY(Graphics gr)
        {
            Size size;
            float y = 0f;
            if (this.textAlign == ContentAlignment.BottomCenter || this.textAlign == ContentAlignment.MiddleCenter || this.textAlign == ContentAlignment.TopCenter)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                y = (size.Width - sizeF.Height) / 2f;
            }
            if (this.textAlign == ContentAlignment.BottomRight || this.textAlign == ContentAlignment.MiddleRight || this.textAlign == ContentAlignment.TopRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                y = size.Width - sizeF.Height;
            }
            return y;
        }

        /// <summary>
        /// In the rotated space, x runs upward from the bottom edge along the control's Height. Top
        /// alignments push the text to the far end at Height - text width, and bottom alignments
        /// leave it at 0. For a label 120 high and text 60 wide, middle gives 30.
        /// </summary>
        private float CalculateVerticalX(Graphics gr)
        {
            Size size;
            float x = 0f;
            if (this.textAlign == ContentAlignment.MiddleCenter || this.textAlign == ContentAlignment.MiddleLeft || this.textAlign == ContentAlignment.MiddleRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                x = (size.Height - sizeF.Width) / 2f;
            }
            if (this.textAlign == ContentAlignment.TopCenter || this.textAlign == ContentAlignment.TopLeft || this.textAlign == ContentAlignment.TopRight)
            {
                SizeF sizeF = gr.MeasureString(this.text, this.Font);
                size = this.Size;
                x = size.Height - sizeF.Width;
            }
            return x;
        }

        private void EmptyBitmap(bool force)
        {
            // Bitmap needs positive dimensions, so a zero-sized control still gets a 1 by 1 image.
            int width = 1;
            int height = 1;
            if (this.Width != 0)
            {
                width = this.Width;
            }
            if (this.Height != 0)
            {
                height = this.Height;
            }
            // Every setter passes true to force a rebuild; OnPaint passes false so an existing
            // cache is reused.
            if (this.bitmap == null || force)
            {
                if (this.bitmap != null)
                {
                    this.bitmap.Dispose();
                }
                this.bitmap = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(this.bitmap);
                // The gradient is skipped only when both colours are transparent, which leaves the
                // bitmap clear so the parent shows through. Despite the Left and Right names, the
                // vertical orientation blends from top to bottom.
                if (this.ColorLeft != Color.Transparent || this.ColorRight != Color.Transparent)
                {
                    // The brush rectangle matches the bitmap, so the blend spans the full width or
                    // height exactly once.
                    using (LinearGradientBrush gradientBrush = new LinearGradientBrush(new Rectangle(0, 0, width, height), this.ColorLeft, this.ColorRight, this.Orientation == EOrientation.Vertical ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
                    {
                        graphics.FillRectangle(gradientBrush, 0, 0, width, height);
                    }
                }
                // Moving the origin to the bottom edge and rotating by 270 degrees makes local x
                // point up and local y point right, so text starts at the bottom-left corner and
                // reads upward.
                if (this.Orientation == EOrientation.Vertical)
                {
                    graphics.TranslateTransform(0f, height);
                    graphics.RotateTransform(270f);
                    // Both offsets are used as coordinates in the rotated space, which is why the
                    // vertical helpers swap Width and Height.
                    float verticalY = this.CalculateVerticalY(graphics);
                    float verticalX = this.CalculateVerticalX(graphics);
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        graphics.DrawString(this.text, this.Font, brush, verticalX, verticalY);
                    }
                }
                else
                {
                    float horizontalX = this.CalculateHorizontalX(graphics);
                    float horizontalY = this.CalculateHorizontalY(graphics);
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        graphics.DrawString(this.text, this.Font, brush, horizontalX, horizontalY);
                    }
                }
                // Only the Graphics is released here; the bitmap itself stays cached for OnPaint.
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Gives a new label a starting size of 100 by 24.
        /// </summary>
        private void InitializeComponent()
        {
            this.Size = new Size(100, 24);
        }
    }
}
