/*
 * Checks user text as an integer against a minimum and a maximum, and reports in a
 * ValueValidatorResult whether it parses, whether it is in range, whether its format is exact, and
 * a clamped replacement text; ValueValidatorMessage turns that result into a message.
 */
namespace EthernetScannerTool
{
    public class IntegerValueValidator : IValueValidator
    {
        #region Constructors

        public IntegerValueValidator(int defaultTimeout, int minTimeout, int maxTimeout)
        {
            MinTimeout = minTimeout;
            MaxTimeout = maxTimeout;
            DefaultTimeout = defaultTimeout;
        }

        #endregion

        #region Properties
        protected int DefaultTimeout { get; private set; }

        protected int MaxTimeout { get; private set; }

        protected int MinTimeout { get; private set; }
        #endregion

        #region Public Methods

        public ValueValidatorResult Validate(string userInputValue)
        {
            // DefaultTimeout only seeds tempValue; TryParse overwrites it either way, so it never
            // reaches the result.
            int tempValue = DefaultTimeout;
            string trimmedValue = userInputValue;
            // Empty or null input counts as fully valid and is passed through unchanged.
            if (string.IsNullOrEmpty(userInputValue))
            {
                return new ValueValidatorResult(
                    isParseable: true,
                    isInRange: true,
                    isCorrectFormat: true,
                    originalValue: userInputValue,
                    trimmedValue: userInputValue);
            }

            bool isParseable = false;
            bool isInRange = false;
            bool isCorrectFormat = false;
            // Unparseable text such as "abc" leaves all three flags false, and the trimmed value
            // equals the input.
            if (int.TryParse(userInputValue, out tempValue))
            {
                isCorrectFormat = true;
                isParseable = true;
                // Out-of-range values are clamped: with limits 100 to 5000, "50" yields the
                // trimmed text "100" and IsInRange false.
                if (tempValue < MinTimeout)
                {
                    trimmedValue = MinTimeout.ToString() ?? "";
                }
                else if (tempValue > MaxTimeout)
                {
                    trimmedValue = MaxTimeout.ToString() ?? "";
                }
                else
                {
                    trimmedValue = tempValue.ToString() ?? "";
                    isInRange = true;
                }

                // A round-trip mismatch marks the format as wrong even in range: "007" parses to 7
                // but prints as "7", and " 7" fails the same way.
                if (!string.Equals(tempValue.ToString(), userInputValue))
                {
                    isCorrectFormat = false;
                }
            }

            return new ValueValidatorResult(isParseable: isParseable, isInRange: isInRange, isCorrectFormat: isCorrectFormat, originalValue: userInputValue, trimmedValue: trimmedValue);
        }
        #endregion
    }
}
