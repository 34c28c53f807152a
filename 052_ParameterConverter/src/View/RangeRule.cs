using System;
using System.Windows.Controls;
using System.Globalization;
using ParameterConverter.Common;

namespace ParameterConverter.View
{
    /// <summary>
    /// Provides Validation logic for Range validation on Tooltip span text boxes.
    /// </summary>
    public class RangeRule : ValidationRule
    {

        /// <summary>
        /// Overrides validate method
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // An empty string fails as null input. Any text that parses as an invariant-culture
            // double passes, with no bounds checked.
            bool IsNullInput = false;

            // A null value throws here, outside the try block.
            string valueCheck = value.ToString();
            try
            {
                // Whitespace is not empty, so it reaches double.Parse and is rejected there.
                if (valueCheck.Length > 0)  // If the string is non empty
                {
                    double.Parse(valueCheck, CultureInfo.InvariantCulture); // check whether it is a decimal or a number. Else return an error.
                }
                else
                {
                    IsNullInput = true;
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            if(IsNullInput)
            {
                return new ValidationResult(false, "Null Input!!");
            }
            else
            {
                return (new ValidationResult(true, null));
            }
        }
    }
}
