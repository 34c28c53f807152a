using System;
using System.Drawing;
using System.Windows.Forms;


namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// Define the rendering tools when a tree grid view node is focused.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class TreeGridViewSelectionAppearance
    {
        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        public virtual Color BorderColor
        {
            get { return mBorderColor; }
            set
            {
                mBorderColor = value;
                UpdateBorderPen();
            }
        }

        private Color mBorderColor;

        /// <summary>
        /// Gets or sets the width of the border.
        /// </summary>
        /// <value>The width of the border.</value>
        public virtual int BorderWidth
        {
            get { return mBorderWidth; }
            set
            {
                mBorderWidth = value;
                UpdateBorderPen();
            }
        }

        private int mBorderWidth;

        /// <summary>
        /// Gets the border pen (based on <see cref="BorderColor"/> and <see cref="BorderWidth"/>
        /// </summary>
        /// <developernote>private set (CF ctor limitation)</developernote>
        public virtual Pen BorderPen
        {
            get { return mBorderPen; }
            private set { mBorderPen = value; }
        }

        private Pen mBorderPen;

        private void UpdateBorderPen()
        {
            // A new Pen is created each time the colour or the width changes, and the previous pen
            // is replaced without being disposed.
            BorderPen = new Pen(BorderColor, BorderWidth);
        }

        /// <summary>
        /// Gets or sets the color of the focus overlay.
        /// </summary>
        /// <value>The color of the focus overlay.</value>
        public virtual Color FocusOverlayColor
        {
            get { return mFocusOverlayColor; }
            set 
            {
                mFocusOverlayColor = value;
                // The brush is rebuilt every time this colour is set, so FocusBrush always matches
                // FocusOverlayColor.
                FocusBrush = new System.Drawing.SolidBrush( value );
            }
        }

        private Color mFocusOverlayColor;

        /// <summary>
        /// Gets the focus brush (based on <see cref="FocusOverlayColor" />
        /// </summary>
        /// <developernote>private set (CF ctor limitation)</developernote>
        public virtual Brush FocusBrush
        {
            get { return mFocusBrush; }
            private set { mFocusBrush = value; }
        }

        private Brush mFocusBrush;

        /// <summary>
        /// Gets a value indicating the parts of the cell that are painted.
        /// </summary>
        /// <value>A bitwise combination of the <see cref="T:System.Windows.Forms.DataGridViewPaintParts" /> values.The default value depends on the type of object deriving from the <see cref="T:System.Windows.Forms.DataGridViewCell" /> and on whether a derived class overrides the value of this property.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$(CommonProgramFiles)" />
        /// </PermissionSet>
        public virtual DataGridViewPaintParts PaintedParts
        {
            // Always Focus, whatever the other settings are.
            get { return DataGridViewPaintParts.Focus; }
        }

        /// <summary>
        /// Gets or sets the back color of the selection.
        /// </summary>
        /// <value>The color of the back.</value>
        public virtual Color BackColor
        {
            get { return mBackColor; }
            set { mBackColor = value; }
        }

        private Color mBackColor;

        /// <summary>
        /// Gets or sets the color of the fore.
        /// </summary>
        /// <value>The color of the fore.</value>
        public virtual Color ForeColor
        {
            get { return mForeColor; }
            set { mForeColor = value; }
        }

        private Color mForeColor;

        /// <summary>
        /// Applies the selection colors into a <see cref="System.Windows.Forms.DataGridViewCellStyle"/>.
        /// </summary>
        /// <param name="cellStyle">The cell style.</param>
        public virtual void ApplyIntoStyle(DataGridViewCellStyle cellStyle)
        {
            // Color.Empty means "not set", and in that case the selection keeps the style's normal
            // colours, so selected rows look the same as unselected ones.
            cellStyle.SelectionBackColor = (BackColor != Color.Empty) ? BackColor : cellStyle.BackColor;
            cellStyle.SelectionForeColor = (ForeColor != Color.Empty) ? ForeColor : cellStyle.ForeColor;
        }

        public TreeGridViewSelectionAppearance()
        {
            // Runs before any colour has been set, so the first pen uses the default colour
            // (Color.Empty) and a width of 0.
            UpdateBorderPen();
            // Outside the designer, an alpha of 20 out of 255 gives a faint white overlay on top
            // of the focused row; in design mode the overlay is plain opaque white.
            FocusOverlayColor = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime ? Color.White : Color.FromArgb(20, Color.White);
        }
    }
}
