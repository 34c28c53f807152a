/*
 * Wraps a HexTextBox in a ParameterControl host, keeping the host's Min and Max in step with the
 * inner box and passing ReadOnly and Value straight through to it. The constructor first runs the
 * designer layout. It then subscribes to the inner box's TextChanged, so each text edit raises
 * this control's ValueChanged. Last, it sets the colours, the border and empty limits and value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    [ToolboxBitmap(typeof(HexParameterControl), "Resources.NumericParameterControl.bmp")]
    [LocalizedDisplayName("SD.Toolbox.Controls.HexTextBox.DisplayName")]
    public class HexParameterControl : ParameterControl<HexTextBox>
    {
        private IContainer components;

        /// <summary>
        /// Raised on every TextChanged of the inner box, not only when a parsed value changes, so
        /// handlers may see partial text while the user types.
        /// </summary>
        public virtual event EventHandler ValueChanged;
        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public override string Max
        {
            get { return base.Max; }
            set
            {
                // Both copies are written because the getter reads only the base value; setting
                // InnerControl.Max alone would leave Max reporting a stale limit.
                base.Max = value;
                InnerControl.Max = value;

            }
        }
        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public override string Min
        {
            get { return base.Min; }
            set
            {
                // Same pairing as Max: the base keeps the value the getter returns, and the inner
                // box gets the limit.
                base.Min = value;
                InnerControl.Min = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the inner control is read-only.
        /// </summary>
        /// <value><c>true</c> if inner control is read-only; otherwise, <c>false</c>.</value>
        public virtual bool ReadOnly
        {
            get { return InnerControl.ReadOnly; }
            set
            {
                InnerControl.ReadOnly = value;
            }
        }
        /// <summary>
        /// Gets or sets the hexadecimal value.
        /// </summary>
        /// <value>The hexadecimal value.</value>
        public virtual string Value
        {
            get { return InnerControl.Value; }
            set { InnerControl.Value = value; }
        }
        /// <summary>
        /// initializes a new instance of the <see cref="HexParameterControl" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HexParameterControl()
        {
            InitializeComponent();
            InnerControl.TextChanged += delegate(object sender, EventArgs e) { OnValueChanged(e); };
            InnerControl.BackColor = Color.White;
            InnerControl.BorderStyle = BorderStyle.FixedSingle;
            InnerControl.LimitWarningColor = Color.DarkOrange;
            // These limits go to the inner box directly, so the base's Min and Max keep whatever
            // the base class starts them with.
            InnerControl.Max = string.Empty;
            InnerControl.Min = string.Empty;
            InnerControl.ReadOnlyBackColor = Color.WhiteSmoke;
            InnerControl.Value = string.Empty;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnValueChanged(EventArgs e)
        {
            // With no subscribers the null-conditional call does nothing.
            ValueChanged?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs whether or not components is set, so the base always disposes its own
            // resources.
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HexTextBoxControl";
            this.Size = new System.Drawing.Size(337, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
