/*
 * Checks a text entry for a wrapped parameter. The text must parse as a number in the current
 * culture, and it is then compared with the parameter's Min and Max strings, both of which are
 * inclusive bounds.
 */
using Core.Lib.BaseClass;

using System.Globalization;
using System.Windows.Controls;

namespace DCTx80_Assistant.ViewModel
{
    public class NumericValueValidationRule : ValidationRule
    {
        #region private members

        private DCTx80_ParameterViewModel viewModel;
        #endregion

        #region constructor

        public NumericValueValidationRule(DCTx80_ParameterViewModel viewModel)
        {
            this.viewModel = viewModel;
        }



        #endregion constructor

        #region public methoeds
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double doubleValue = default;
            // Value is not a number
            if (!double.TryParse(value as string, NumberStyles.Any, CultureInfo.CurrentCulture, out doubleValue))
            {
                // Input that is not a string becomes null through the as cast, and TryParse fails
                // on it, so such input is rejected here.
                return new ValidationResult(false, null);
            }

            if (this.viewModel != null && viewModel.ParameterViewModel != null)
            {
                double min;
                // If Min does not parse, the value is accepted at once and Max is never checked.
                if (!double.TryParse(viewModel.ParameterViewModel.Min, NumberStyles.Any, CultureInfo.CurrentCulture, out min))
                {
                    return new ValidationResult(true, null);
                }
                // Equality passes: with min 0, a value of 0 is accepted and -0.5 is rejected.
                if (doubleValue < min)
                {
                    return new ValidationResult(false, null);
                }
                double max;

                // If Max does not parse, only the lower bound has been enforced. With min 0 and an
                // unparsable Max, a value of 1000 is accepted.
                if (!double.TryParse(viewModel.ParameterViewModel.Max, NumberStyles.Any, CultureInfo.CurrentCulture, out max))
                {
                    return new ValidationResult(true, null);
                }
                if (doubleValue > max)
                {
                    return new ValidationResult(false, null);
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                Logger.Instance.Error("Error in Validation");
            }
            // Without a view model or parameter, a logged error is followed by accepting the
            // numeric value without a bounds check.
            return new ValidationResult(true, null);
        }
        #endregion
    }
}
