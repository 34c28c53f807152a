/*
 * Wraps a NumericTextBox as a parameter control and exposes its limits and value as strings. Text
 * changes in the inner box are raised again as this control's ValueChanged. Max and Min keep the
 * string in the base class and give the inner box a parsed double. Value turns the inner box's NaN
 * into an empty string, and an empty string back into NaN.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    [LocalizedDisplayName("SD.Toolbox.Controls.NumericTextBox.DisplayName")]
    [ToolboxBitmap(typeof(NumericParameterControl), "Resources.NumericParameterControl.bmp")]
    public class NumericParameterControl : Parameters.ParameterControl<NumericTextBox>
    {
        private IContainer components;

        public NumericParameterControl()
        {
            InitializeComponent();

            // Passes each text change of the inner box on as ValueChanged, so listeners need not
            // subscribe to the inner control.
            InnerControl.TextChanged += (sender, e) => OnValueChanged(e);

            InnerControl.BackColor = Color.White;
            InnerControl.BorderStyle = BorderStyle.FixedSingle;
            InnerControl.LimitWarningColor = Color.DarkOrange;

            // Both limits stay at zero until the Max and Min setters replace them.
            InnerControl.Max = 0d;
            InnerControl.Min = 0d;

            InnerControl.ReadOnlyBackColor = Color.WhiteSmoke;

            // NaN marks "no value" and makes the Value getter return an empty string.
            InnerControl.Value = double.NaN;
        }

        public virtual event EventHandler ValueChanged;

        public override string Max
        {
            get => base.Max;
            set
            {
                base.Max = value;
                // Text that IsNumber rejects leaves the upper limit at double.MaxValue, so no
                // maximum applies.
                InnerControl.Max = global::Core.Lib.Extensions.StringExtensions.IsNumber(value)
                    ? global::Core.Lib.Utils.StringUtils.ParseDouble(value)
                    : double.MaxValue;
            }
        }

        public override string Min
        {
            get => base.Min;
            set
            {
                base.Min = value;
                // Likewise, text that IsNumber rejects sets the lower limit to double.MinValue.
                InnerControl.Min = global::Core.Lib.Extensions.StringExtensions.IsNumber(value)
                    ? global::Core.Lib.Utils.StringUtils.ParseDouble(value)
                    : double.MinValue;
            }
        }


        public virtual bool ReadOnly
        {
            get => InnerControl.ReadOnly;
            set => InnerControl.ReadOnly = value;
        }

        public virtual string Value
        {
            // InvariantCulture always formats 2.5 as "2.5", whatever the UI culture.
            get => double.IsNaN(InnerControl.Value) ? string.Empty : InnerControl.Value.ToString(CultureInfo.InvariantCulture);
            set
            {
                // Null or empty input clears the value to NaN, while unparsable text is ignored
                // and keeps the previous value.
                if (string.IsNullOrEmpty(value))
                    InnerControl.Value = double.NaN;
                else if (global::Core.Lib.Utils.StringUtils.TryParseDouble(value, out var result))
                    InnerControl.Value = result;
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "NumericParameterControl";
            this.Size = new Size(337, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
