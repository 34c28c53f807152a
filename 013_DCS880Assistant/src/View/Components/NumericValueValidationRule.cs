using System.Globalization;
using System.Windows.Controls;
using Core.Lib.BaseClass;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// 	Class which validates a value between its 'max' and 'min'.
    /// </summary>
    public class NumericValueValidationRule : ValidationRule
    {
        /// <summary>
        /// 	Instantiation of the Validationrule.
        /// </summary>
        /// <param name="viewModel">		Represented ParameterViewModel.	</param>
        public NumericValueValidationRule(ParameterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// 	Validates a given value by comparing it to the rule.
        /// </summary>
        /// <param name="value">		Value which will be validated.	</param>
        /// <param name="cultureInfo">	Culture information.		</param>
        /// <returns> The valdiation result. </returns>
        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            var entryValueDouble = 0.0;
            // A value that is not a string fails the parse and is rejected. Parsing uses the
            // current culture with NumberStyles.Any, so in a German culture "1,5" reads as 1.5.
            if (!double.TryParse(value as string, NumberStyles.Any, CultureInfo.CurrentCulture, out entryValueDouble))
            {
                return new ValidationResult(false, null);
            }

            // A rule with no view model rejects every parsable entry and logs each attempt.
            if (_viewModel == null)
            {
                Logger.Instance.Error("Attempting to validate a numeric value without attaching a ViewModel.");
                return new ValidationResult(false, null);
            }

            var deviceMin = 0.0;
            if (!double.TryParse(_viewModel.Min, NumberStyles.Any, CultureInfo.CurrentCulture,
                    out deviceMin))
            {
                // If Min does not parse, the value is accepted with no range check at all; Max is
                // never read in that case.
                return new ValidationResult(true, null);
            }

            // entry value must be >=min
            if (entryValueDouble < deviceMin) { return new ValidationResult(false, null); }

            var deviceMax = 0.0;
            if (!double.TryParse(_viewModel.Max, NumberStyles.Any, CultureInfo.CurrentCulture,
                    out deviceMax))
            {
                // Reached only after the min check has passed, so a value with an unparseable Max
                // is bounded below only.
                return new ValidationResult(true, null);
            }

            // entry value must be <=max
            if (entryValueDouble > deviceMax) { return new ValidationResult(false, null); }

            return new ValidationResult(true, null);
        }

        //--------------------------------------------------
        // attributes
        //--------------------------------------------------

        private ParameterViewModel _viewModel;
    }
}
