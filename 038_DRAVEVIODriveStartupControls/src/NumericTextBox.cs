using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using Core.Lib.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TextBox = DRAVEVIO.DriveStartup.Forms.TextBox;
using ToolTip = DRAVEVIO.DriveStartup.Forms.ToolTip;


namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Textbox for returning numeric values. Non numeric characters are not permitted.
    /// </summary>
    public class NumericTextBox : TextBox, ITooltipControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
         public NumericTextBox()
            : base()
        {
            // NaN matches the empty text the box starts with, so Value and Text agree before
            // anything is typed.
            _value = double.NaN;
InitializeComponent();
            LimitWarningColor = Color.DarkOrange;

        }


        /// <summary>
        /// Gets or sets the TextBox background color to warn about value out of limits.
        /// </summary>
        [DefaultValue("DarkOrange")]
         public virtual Color LimitWarningColor { get; set; }

        /// <summary>
        /// Gets or sets max value for this TextBox. 
        /// How the value greater than Max will be handled is left to the caller.
        /// </summary>
         public virtual double Max
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets min value for this TextBox.
        /// How the value smaller than Min will be handled is left to the caller.
        /// </summary>
         public virtual double Min { get; set; }

        /// <summary>
        /// Gets or sets tooltip for this Control.
        /// </summary>
         public virtual string Tooltip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _toolTip.SetToolTip(this, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _toolTip.GetToolTip(this); }
        }

        private double _value;

        /// <summary>
        /// Unlike the built in <see cref="Text"/> property, this property returns a type safe double value
        /// </summary>
         public virtual double Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                string newText;
                if (double.IsNaN(value))
                {
                    newText = string.Empty;
                }
                else
                {
                    // For example, 1.23456 becomes whatever ValueUtils.Round returns, formatted
                    // with the current culture.
                    newText = ValueUtils.Round(value).ToString();
                }

                // The comparison runs after the text is built, so setting the same value again
                // leaves Text untouched; Equals also treats NaN as equal to NaN, so clearing an
                // already empty box does nothing.
                if (Equals(_value, value)) return;

                _value = value;
                Text = newText;
            }
        }

        /// <summary>
        /// Overridden to validate numeric-only characters
        /// </summary>
        /// <param name="e">Key pressed event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
         protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Backspace, Ctrl+C, Ctrl+V and similar keys skip the numeric check; pasted text is
            // only checked later in OnTextChanged.
            if (char.IsControl(e.KeyChar))
            {
                // control keys are valid
                return;
            }

            // The keystroke is not yet in Text, so the candidate text is built by hand from the
            // caret position and the current selection.
            int index = SelectionStart;
            string candidateText = Text;

            // Any selected text, even a single character, is removed before the insert, so the
            // checked string matches what the keystroke will produce.
            if (SelectionLength > 0)
            {
                // remove the selection that will be replaced
                candidateText = candidateText.Remove(index, SelectionLength);
            }

            // insert the character and check that the entire thing will be a valid numeric
            candidateText = candidateText.Insert(index, e.KeyChar.ToString());

            // if the result is not valid, don't let this keystroke through
            if (!candidateText.IsNumber()) {
                // Marking the key handled stops the character from reaching the text.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Overridden for checking range and empty string input.
        /// </summary>
        /// <param name="e">Event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
         protected override void OnTextChanged(EventArgs e)
        {
            double value;
            string text = Text;

            if (StringUtils.TryParseDouble(text, out value))
            {
                // even if the value is out of Max or Min set it still
                _value = value;

                if (value < Min)
                {
                    // Min and Max both default to 0, so until they are set every nonzero value
                    // gets the warning colour.
                    BackColor = LimitWarningColor;
                }
                else if (value > Max)
                {
                    BackColor = LimitWarningColor;
                }
                else
                {
                    BackColor = GetBackColor();
                }
            }
            else
            {
                // not a valid double so convert it to a neutral background color
                BackColor = GetBackColor();
                // NaN marks "no value", which is what Value reports for empty or unparsable text.
                _value = double.NaN;

                // text that is not a valid number is cleared
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // Setting Text here re-enters OnTextChanged once; the empty string then fails
                    // to parse and leaves Text alone, so the recursion stops there.
                    Text = string.Empty;
                }
            }

            // do the default handling last
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Cleans up used resources
        /// </summary>
        /// <param name="disposing">flag</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
 protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_components != null)
                {
                    // The tooltip is created inside _components, so both are disposed only when
                    // that container exists.
                    _toolTip.Dispose();
                    _components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer _components;
        private ToolTip _toolTip;
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Design", "CA1122:DoNotHardcodeLocaleSpecificValues")]
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            _toolTip = new ToolTip(_components);
        }

        #endregion
    }
}
