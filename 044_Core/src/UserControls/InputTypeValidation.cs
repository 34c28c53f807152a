/*
 * Checks bound text against the InputType read from an InputTypeBindingWrapper each time
 * validation runs, so the rule follows that wrapper's current bound value. Values that are not
 * strings fail as invalid input. A missing wrapper accepts everything, and the digit and letter
 * modes return different error codes.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace Core.UserControls
{
    public class InputTypeValidation : ValidationRule
    {
        public InputTypeBindingWrapper InputTypeWrapper { get; set; }

        private static readonly ValidationResult _validResult = new ValidationResult(true, null);
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var valueString = value as string;
            if (valueString == null)
            {
                return new ValidationResult(false, InputTypeError.InvalidInput);
            }
            // The trimmed copy only detects leading or trailing whitespace: " 12" has length 3 but
            // trims to 2, so it fails the digit check.
            var valueString2 = valueString.Trim();
            if (InputTypeWrapper == null)
            {
                return _validResult;
            }
            switch (InputTypeWrapper.InputType)
            {
                case InputType.Anything:
                    return _validResult;
                case InputType.OnlyDigits:
                    if (valueString.Length == valueString2.Length)
                    {
                        // Parsing as uint also rejects the empty string and digit runs above
                        // uint.MaxValue, such as "4294967296".
                        if (!uint.TryParse(valueString, out _))
                        {
                            return new ValidationResult(false, InputTypeError.DoesntContainOnlyDigits);
                        }
                        else
                        {
                            return _validResult;
                        }
                    }
                    return new ValidationResult(false, InputTypeError.DoesntContainOnlyDigits);
                case InputType.OnlyLetters:
                    if (string.IsNullOrWhiteSpace(valueString))
                    {
                        return new ValidationResult(false, InputTypeError.DoesntConainOnlyLetters);
                    }
                    // Every character must be a letter, spaces included, so "ab c" fails.
                    if (!valueString.All(char.IsLetter))
                    {
                        return new ValidationResult(false, InputTypeError.DoesntConainOnlyLetters);
                    }
                    return _validResult;
                default:
                    return _validResult;
            }
        }
    }
}
