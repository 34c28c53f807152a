using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.BitStatusControls
{
    /// <summary>
    ///     A control that indicates if a <see cref="Value"/> is TRUE or FALSE using green and gray shades
    ///     respectively.
    /// </summary>
    public class BitIndicator : Control
    {
        private Bitmap _bitmap;
        private int _borderWidth = 3;
        private bool _value;

        /// <summary>
        /// These four colours are taken in order by the rectangular path's four corners, starting
        /// top-left and going clockwise: light on the top edge, grey on the bottom.
        /// </summary>
        private Color[] _surroundColors = new[]
        {
            Color.Gainsboro,
            Color.Gainsboro,

            Color.Gray,
            Color.Gray
        };

        /// <inheritdoc />
        public BitIndicator()
        {
            // This default size matches the example worked out for the inset: 25x25 with a border
            // of 3.
            this.Size = new Size( 25, 25 );
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the indicator should be TRUE or FALSE.
        /// </summary>
        [DefaultValue( false )]
        public virtual bool Value
        {
            get => _value;
            set
            {
                this._value = value;
                UpdateBitmap( false );
                Invalidate();
            }
        }

        /// <summary>
        ///     Gets or sets the width of the border that surrounds the indicator.
        /// </summary>
        [Category( "StateControl" )]
        [Description( "The thickness of the grey border." )]
        [DefaultValue( 3 )]
        public virtual int BorderWidth
        {
            get => _borderWidth;
            set
            {
                this._borderWidth = value;
                UpdateBitmap( false );
                Invalidate();
            }
        }


        private void UpdateBitmap( bool force )
        {
            // Width and height are clamped to at least 1 because a Bitmap cannot be created with a
            // zero size, which a collapsed control would otherwise request.
            var width = Math.Max(1, this.Width);
            var height = Math.Max(1, this.Height);
            // The bitmap is reused across redraws and is only recreated when forced or after
            // OnResize has cleared it, so its size always matches the current control size.
            if (this._bitmap == null || force)
            {
                this._bitmap = new Bitmap(width, height);
            }

            var g = Graphics.FromImage(_bitmap);

            /*
             * Set the colors depending on whether the indicator is on or off. I.e., green shades if value is TRUE, and
             * gray shades if value is FALSE or the control is disabled.
             */
            Color firstColor, secondColor;
            if (Value)
            {
                firstColor = Color.GreenYellow;
                secondColor = Color.ForestGreen;
            }
            else
            {
                firstColor = Color.LightGray;
                secondColor = Color.DimGray;
            }

            // Disabled overrides the value, so a disabled indicator shows grey even when Value is
            // true.
            if (!this.Enabled)
            {
                firstColor = Color.LightGray;
                secondColor = Color.DimGray;
            }

            /*
             * Create a bright 'wash' of the color on the top left of the bitmap
             */
            var gp = new GraphicsPath();
            gp.AddRectangle( new Rectangle( 0, 0, width, height ) );
            using (var washPathBrush = new PathGradientBrush( gp ))
            {
                washPathBrush.CenterColor = Color.White;
                /*
                 * The surround colors give the rims their own shade, which makes the edges of the indicator visible.
                 */
                washPathBrush.SurroundColors = this._surroundColors;
                g.FillRectangle( washPathBrush, 0, 0, this.Width, this.Height );
            }

            /*
             * Draw the color overlay.
             */
            var firstColoredNearlySolidBrush =
                new LinearGradientBrush(
                    new Rectangle(
                        0,
                        0,
                        this.Width - this._borderWidth,
                        this.Height - this._borderWidth ),
                    firstColor,
                    secondColor,
                    45f );
            using (firstColoredNearlySolidBrush)
            {
                // The coloured square is inset by the border width on every side. For example, at
                // 25x25 with a border of 3 it covers 19x19 starting at (3,3), and the wash shows
                // through as the border.
                g.FillRectangle(
                    firstColoredNearlySolidBrush,
                    this._borderWidth,
                    this._borderWidth,
                    this.Width - this._borderWidth * 2,
                    this.Height - this._borderWidth * 2 );
            }

            g.Dispose();
        }

        /// <inheritdoc />
        protected override void OnEnabledChanged( EventArgs e )
        {
            UpdateBitmap( false );
            base.OnEnabledChanged( e );
        }

        /// <inheritdoc />
        protected override void OnPaint( PaintEventArgs e )
        {
            // The bitmap is rebuilt on every paint, so Enabled, Value and size are always current
            // at the moment it is drawn.
            UpdateBitmap( false );
            e.Graphics.DrawImageUnscaled( _bitmap, 0, 0 );
        }

        /// <inheritdoc />
        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );
            // Setting the bitmap to null here makes the next UpdateBitmap allocate one at the new
            // size instead of drawing into the old one.
            _bitmap = null;
            Invalidate();
        }
    }
}
