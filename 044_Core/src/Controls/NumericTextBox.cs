using System;

using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Core.Controls
{
    /// <SUMMARY>
    /// Extension of standard TextBox control to work with numeric values. Accepts digits only, or binary/hexadecimal
    /// characters when restricted to those formats. Allows to check whether current input value is valid or not.
    /// </SUMMARY>
    public class NumericTextBox : TextBox
    {
        /// <SUMMARY>
        /// Identifies IsValid dependency property.
        /// </SUMMARY>
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register(
            "IsValid", typeof(bool), typeof(NumericTextBox),
            new FrameworkPropertyMetadata(false, OnIsValidChanged)
        );

        /// <SUMMARY>
        /// IsValid property static changed event handler.
        /// </SUMMARY>
        /// <PARAM name="obj">Sender</PARAM>
        /// <PARAM name="args">Event args</PARAM>
        public static void OnIsValidChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Calling the IsValid setter from here means a change made through binding, a style or
            // SetValue also swaps the background, because WPF never calls the CLR setter itself.
            // It does not loop, since setting an unchanged value raises no second change callback.
            NumericTextBox box = obj as NumericTextBox;
            if (box == null)
            {
                return;
            }

            bool? valid = args.NewValue as bool?;
            if (valid == null)
            {
                return;
            }

            box.IsValid = valid.Value;
        }

        /// <SUMMARY>
        /// Gets/sets whether NumericTextBox accepts only binary input.
        /// </SUMMARY>
        public bool AllowOnlyBinary { get; set; }

        /// <SUMMARY>
        /// Gets/sets whether NumericTextBox accepts only hexadecimal input.
        /// </SUMMARY>
        public bool AllowOnlyHex { get; set; }

        /// <SUMMARY>
        /// Gets/sets the value which indicates whether the input value is in a valid format. This property causes
        /// change in background color, so there is no need to use it to set background color at the same time (style
        /// setter will be overriden).
        /// </SUMMARY>
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set 
            {
                SetValue(IsValidProperty, value); 

                // The background is set as a resource reference, so it follows later theme
                // changes.
                if (IsValid)
                {
                    // set valid background color
                    SetResourceReference(BackgroundProperty, "NUML_VALIDBGR_COLOR");
                }
                else
                {
                    // set invalid background color
                    SetResourceReference(BackgroundProperty, "NUML_INVALIDBGR_COLOR");
                }
            }
        }

        /// <SUMMARY>
        /// Preview text input event handler. Handles whether or not to allow a new input symbol.
        /// </SUMMARY>
        /// <PARAM name="e">Event args</PARAM>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // OnTextChanged reads this flag to tell typed input that was already checked here from
            // text set by other means.
            bHasChange = IsAllowedInput(e.Text);

            // ignore unwanted input
            e.Handled = !bHasChange;

            // let the parent set its behavior
            base.OnPreviewTextInput(e);
        }

        bool bHasChange = false;
        string oldText;
        /// <SUMMARY>
        /// Text changed event handler. Remembers the last accepted text.
        /// </SUMMARY>
        /// <PARAM name="e">Event args</PARAM>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // let the parent set its behavior
            base.OnTextChanged(e);
            // Empty text leaves oldText and the flag as they were.
            if (string.IsNullOrEmpty(this.Text))
            {
                return;
            }

            // The typed characters already passed the check, so the whole text is stored without
            // checking it again.
            if (bHasChange)
            {
                oldText = this.Text;
                bHasChange = false;
                return;
            }

            // Text set by other means, such as pasting or assigning Text, is checked as a whole.
            // It is stored only if allowed, so oldText keeps the last accepted text.
            if (IsAllowedInput(this.Text))
            {
                oldText = this.Text;
            }
            bHasChange = false;
        }

        /// <SUMMARY>
        /// Checks whether the current input string is allowed for NumericTextBox.
        /// </SUMMARY>
        /// <PARAM name="text">Text</PARAM>
        /// <RETURNS>True if input string can be entered, otherwise false.</RETURNS>
        private bool IsAllowedInput(string text)
        {
            // Empty text returns true, since the loop never runs.
            bool allow = true;

            // a single sign or separator is always accepted
            NumberFormatInfo format = NumberFormatInfo.CurrentInfo;
            // This applies only when the whole text is one sign or separator, in any mode. A mixed
            // string such as "-5" goes through the loop, where the sign fails.
            if (text == format.NegativeSign || text == format.NumberDecimalSeparator
                || text == format.NumberGroupSeparator || text == format.PositiveSign)
            {
                return true;
            }

            int len = text.Length;
            for (int i = 0; i < len; ++i)
            {
                char c = text[i];

                // When both flags are set, each character must pass both checks. For example "0b1"
                // is allowed but "0x1" is not, because 'x' fails the binary check.
                if (AllowOnlyBinary || AllowOnlyHex)
                {
                    // 0b1010 for example
                    if (AllowOnlyBinary)
                    {
                        // 'b' and spaces are accepted anywhere, not only as a prefix, so "1b0"
                        // also passes.
                        if (c != '0' && c != '1' && c != 'b' && c != ' ')
                        {
                            allow = false;
                        }
                    }

                    // 0x7fffffff for example
                    if (AllowOnlyHex)
                    {
                        bool isHex = Char.IsDigit(c) || c == 'x' || c == ' '
                            || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
                        if (!isHex)
                        {
                            allow = false;
                        }
                    }
                    continue;
                }

                // is char a digit
                allow &= Char.IsDigit(c);
            }
            return allow;
        }
    }
}
