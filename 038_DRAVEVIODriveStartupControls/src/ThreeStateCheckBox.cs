using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    [LocalizedDisplayName("SD.Toolbox.Controls.ThreeStateCheckBox.DisplayName")]
    [ToolboxBitmap(typeof(Forms.Button), "Resources.DRAVEVIO.DriveStartup.Forms.ThreeStateCheckBox.bmp")]
    public class ThreeStateCheckBox : Control, ITooltipControl
    {

        #region Private members
        private CheckBoxThreeState _state; //backing field for State
        private event EventHandler StateChangedInternal; //backing event for StateChanged.

        private Forms.ToolTip tooltip;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This is static, so all instances share one formatter, and each new instance's
        /// constructor replaces it.
        /// </summary>
        private static StringFormat stringFormatter;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ThreeStateCheckBox" /> control for displaying
        /// a 3 state checkbox in winforms.
        /// </summary>
        public ThreeStateCheckBox()
        {
            //adding a do-nothing eventhandler to remove warning
            StateChangedInternal = delegate { };

            //Initialise Component
            InitializeComponent();

            //Set control styles
            this.SetStyle(ControlStyles.UserPaint, true);

            // Setting the minimum and maximum to the same DefaultSize fixes the control at 20x20,
            // so setFont always yields the same 12-point font.
            this.MinimumSize = this.DefaultSize;
            this.MaximumSize = this.DefaultSize;

            // Assigning No first and then Unknown at the end makes the final
            // assignment a real change, so StateChanged fires and the control repaints once, as
            // long as the two members have different values.
            this.State = CheckBoxThreeState.No;

            //Set string formatter for checkbox
            stringFormatter = new StringFormat();
            stringFormatter.Alignment = StringAlignment.Center;

            // The font has to be sized before the first paint, because OnResize may not run while
            // the size stays fixed.
            this.setFont();

            this.State = CheckBoxThreeState.Unknown;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><see langword="true" /> if managed resources should be disposed; otherwise, <see langword="false" />.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip belongs to components, so it is disposed only when components
                // exists.
                if (components != null)
                {
                    tooltip.Dispose();
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets or sets the <see cref="string" /> value displayed as a tool-tip.
        /// </summary>
        /// <value>
        /// The tool-tip.
        /// </value>
        public virtual string Tooltip
        {
            get => tooltip.GetToolTip(this);
            // The tooltip text is registered for this control only, on this control's own ToolTip.
            set => tooltip.SetToolTip(this, value);
        }

        #endregion

        #region Override Methods

        /// <summary>Sets the size of the <see cref="ThreeStateCheckBox" /> to its default size.</summary>
        protected override Size DefaultSize => new Size(20, 20);

        /// <summary>
        /// Overriden OnResize method for fitting the font and redrawing the checkbox when the control resizes
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.setFont();
            this.Invalidate();
        }

        /// <summary>Moves the control to its next state when a mouse-down event occurs.</summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            //When clicked, the state goes to the next state, wrapping around after the last one.
            this.State = (CheckBoxThreeState)(((int)(this.State) + 1) % 3);
            
        }

        /// <summary>Raises the <see cref="System.Windows.Forms.Control.Paint" /> event.</summary>
        /// <param name="pe">A <see cref="System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            
            var newRect = new Rectangle(0, 0, this.Width, this.Height);

            // A zero-width or zero-height control has nothing to draw.
            if (newRect.IsEmpty)
            {
                return;
            }

            //Based on the state, render the checkbox of the particular type.
            switch (this.State)
            {
                //Empty checkbox is displayed.
                case CheckBoxThreeState.No:
                    ControlPaint.DrawCheckBox(pe.Graphics, newRect, ButtonState.Flat);
                    break;
                //Checked checkbox is displayed.
                case CheckBoxThreeState.Yes:
                    ControlPaint.DrawCheckBox(pe.Graphics, newRect, ButtonState.Checked | ButtonState.Flat);
                    break;
                //Checkbox with a drawn mark is displayed.
                case CheckBoxThreeState.Unknown:
                    // Antialiasing is set only in this case because it is the only state that
                    // draws text.
                    pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    ControlPaint.DrawCheckBox(pe.Graphics, newRect, ButtonState.Flat);
                    // The string is centred horizontally in the full rectangle by the shared
                    // formatter.
                    pe.Graphics.DrawString("3", this.Font, Brushes.Black, newRect, stringFormatter);                    
                    break;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Raises the <see cref="StateChanged" /> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnStateChanged(EventArgs e)
        {
            // Invalidating before the handlers run means a repaint is queued even if a handler
            // throws.
            Invalidate();
            // StateChangedInternal starts with a do-nothing delegate, so the null check only
            // matters if that delegate is ever removed.
            this.StateChangedInternal?.Invoke(this, e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Set the font according to the size of the cell.
        /// </summary>
        private void setFont()
        {
            // The font size is 60% of the height, so a height of 20 gives 12 points. A height of 0
            // would give a size of 0, which the Font constructor rejects with an
            // ArgumentException.
            this.Font = new Font(this.Font.FontFamily, this.Height * 0.6f);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tooltip = new Forms.ToolTip(this.components);
        }


        #endregion

        #region Events
        /// <summary>Occurs when the state of the control has changed.</summary>
        public virtual event EventHandler StateChanged
        {
            add
            {
                this.StateChangedInternal += value;
            }
            remove
            {
                this.StateChangedInternal -= value;
            }
        }

        /// <summary>Gets or sets the state of the control.</summary>
        /// <returns><see cref="CheckBoxThreeState.Unknown" /> unless the <see cref="ThreeStateCheckBox.State" /> value is overridden in
        /// a derived class.</returns>
        public virtual CheckBoxThreeState State
        {
            get { return this._state; }
            set
            {
                // Assigning the current value again does not raise StateChanged or repaint.
                if (this._state != value)
                {
                    this._state = value;
                    this.OnStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
