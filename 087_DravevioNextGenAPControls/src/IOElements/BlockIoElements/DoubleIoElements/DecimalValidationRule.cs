/*
 * Checks text typed into the element's value TextBox and returns a WPF ValidationResult for it. It
 * first converts a typed '.' or ',' to the current culture's decimal separator. It then rejects a
 * lone minus sign and fractions that are unfinished or zero when written with a "-" or "0" integer
 * part. Finally it splits the text into integer and fractional parts, allows at most three decimal
 * digits, and limits the integer part to 21 bits.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements
{
    public partial class ConstantNumericIoElement
    {
        /// <summary>
        /// Validation rule for a Double value
        /// </summary>
        /// <seealso cref="System.Windows.Controls.ValidationRule" />
        public class DecimalValidationRule : ValidationRule
        {
            #region public methods

            /// <summary>
            /// When overridden in a derived class, performs validation checks on a value.
            /// </summary>
            /// <param name="value">The value from the binding target to check.</param>
            /// <param name="cultureInfo">The culture to use in this rule.</param>
            /// <returns>
            /// A <see cref="T:System.Windows.Controls.ValidationResult" /> object.
            /// </returns>
            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                // The separator comes from CultureInfo.CurrentCulture, not from the cultureInfo
                // argument, so both stay in step with the binding's ConverterCulture.
                string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                #region Validation on empty value.
                if (value == null)
                {
                    value = string.Empty;
                }

                // A null value becomes empty text here. Empty text then fails int.TryParse below
                // and is reported as "only numbers".
                string text = value.ToString();

                // use the decimal separator of the current culture
                if (decimalSeparator == ",")
                {
                    // For example, "1.5" typed in a comma culture becomes "1,5", so either key
                    // works as the separator.
                    text = text.Replace(".", ",");
                }
                else if (decimalSeparator == ".")
                {
                    text = text.Replace(",", ".");
                }

                if (text.Equals("-"))
                {
                    return new System.Windows.Controls.ValidationResult(false, Dravevio.NextGenAP.Localization.Localization.GetString("STR_VALIDATION_TEXTBOX_EMPTY"));
                }

                if (text.StartsWith("-" + decimalSeparator))
                {
                    // Replace removes every "-." occurrence, not just the prefix. For example,
                    // "-.000" leaves "000", which is rejected as zero, and "-." leaves nothing.
                    string decimals = text.Replace("-" + decimalSeparator, string.Empty);
                    if (string.IsNullOrWhiteSpace(decimals))
                    {
                        return new System.Windows.Controls.ValidationResult(false, "A negative value needs digits after the decimal separator.");
                    }
                    if (decimals.ToCharArray().All(digit => digit == '0'))
                    {
                        return new System.Windows.Controls.ValidationResult(false, "A negative value must not be zero.");
                    }
                }
                else if (text.StartsWith("0" + decimalSeparator))
                {
                    // Same check for a zero integer part. For example, "0." and "0.00" fail and
                    // "0.25" passes, while plain "0" never reaches this branch.
                    string decimals = text.Replace("0" + decimalSeparator, string.Empty);
                    if (string.IsNullOrWhiteSpace(decimals))
                    {
                        return new System.Windows.Controls.ValidationResult(false, "Please enter digits after the decimal separator.");
                    }
                    if (decimals.ToCharArray().All(digit => digit == '0'))
                    {
                        return new System.Windows.Controls.ValidationResult(false, "The value must not be zero.");
                    }
                }

                char[] pruefungsChar = decimalSeparator.ToCharArray();
                if (pruefungsChar.Length == 0)
                {
                    return null;
                }
                #endregion

                #region validation of the number parts.
                string[] splittedtext = text.Split(pruefungsChar);
                // Leading and trailing minus signs are trimmed, so the sign does not count toward
                // the size limit below. Only the text between the first and second separator is
                // checked as the fractional part.
                string firstpart = splittedtext[0].Trim('-');
                string secondpart = splittedtext.Length > 1 ? splittedtext[1] : string.Empty;

                if (secondpart.Length > 3)
                {
                    return new System.Windows.Controls.ValidationResult(false, "Only three decimal places are allowed.");
                }

                // An empty fractional part, as in "12", passes this check. Trailing whitespace is
                // ignored.
                if (!secondpart.TrimEnd().All(digit => digit >= '0' && digit <= '9'))
                {
                    return new System.Windows.Controls.ValidationResult(false, Dravevio.NextGenAP.Localization.Localization.GetString("STR_VALIDATION_TEXTBOX_ONLY_NUMBERS"));
                }

                // An integer part beyond the int range fails to parse and gets the same "only
                // numbers" message.
                if (!int.TryParse(firstpart, NumberStyles.Float, CultureInfo.CurrentCulture, out int number))
                {
                    return new System.Windows.Controls.ValidationResult(false, Dravevio.NextGenAP.Localization.Localization.GetString("STR_VALIDATION_TEXTBOX_ONLY_NUMBERS"));
                }

                // A zero integer part needs no size check.
                if (number == 0)
                {
                    return new System.Windows.Controls.ValidationResult(true, null);
                }

                // The int gives 32 bits with index 0 as the least significant bit. Scanning down
                // from index 31 finds the highest set bit. For example, 1000 has bit 9 set, so
                // usedBits is 10.
                BitArray bitarray = new BitArray(new int[] { number });
                int counter = bitarray.Length - 1;
                int usedBits = counter;

                //search for the highest set bit of the integer part
                while (counter >= 0)
                {
                    if (bitarray[counter])
                    {
                        usedBits = counter + 1;
                        break;
                    }
                    counter--;
                }

                // This accepts integer parts up to 2097151. The value 2097152 sets bit 21, gives
                // usedBits 22 and is rejected.
                if (usedBits > 21)
                {
                    return new System.Windows.Controls.ValidationResult(false, Dravevio.NextGenAP.Localization.Localization.GetString("STR_VALIDATION_TEXTBOX_TOOLONG"));
                }

                return new System.Windows.Controls.ValidationResult(true, null);
                #endregion
            }
            #endregion
        }
    }
}
