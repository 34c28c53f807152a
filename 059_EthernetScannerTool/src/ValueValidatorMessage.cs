/*
 * Turns a ValueValidatorResult into at most one message box, and a format error takes precedence
 * over a range error.
 */
using System.Windows;

namespace EthernetScannerTool
{
    public class ValueValidatorMessage : IValueValidatorMessage
    {
        #region Methods
        /// <summary>
        /// Gets message for particular timing.
        /// </summary>
        /// <param name="validationResult">Validation result result</param>
        /// <param name="minTimeout">Minimum allowed timeout</param>
        /// <param name="maxTimeout">Maximum allowed timeout</param>
        /// <param name="isSilentMode">Shows message with error inicator</param>
        public void ValidationMessage(ValueValidatorResult validationResult, int minTimeout, int maxTimeout, bool isSilentMode = false)
        {
            if (validationResult == null)
            {
                return;
            }

            // Invalid bounds, meaning a negative minimum or a maximum that is not positive,
            // suppress any message.
            if (minTimeout < 0 || maxTimeout <= 0)
            {
                return;
            }

            // Silent mode shows nothing. Example: "007" from IntegerValueValidator is in range but
            // badly formatted, so only "Incorrect format" appears; "abc" gets the same message
            // because it is never format-correct.
            if (!validationResult.IsCorrectFormat && !isSilentMode)
            {
                MessageBox.Show("Incorrect value format", "Incorrect format", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (!validationResult.IsInRange && !isSilentMode)
            {
                MessageBox.Show($"Timing value should be in the range: {minTimeout} - {maxTimeout} ", "Limit exceeded", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
        }
        #endregion
    }
}
