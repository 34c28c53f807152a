using System.Windows.Controls;
using System.Windows.Data;
using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// Validation rule for the binding group of the channel assignment.
    /// </summary>
    public class AssignedIdValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates view model which includes binding group.
        /// </summary>
        /// <param name="value">value is a binding group</param>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Only a BindingGroup is accepted; any other value, including null, fails with the
            // message asking for a selection.
            var group = value as BindingGroup;

            if (group == null)
            {
                return new ValidationResult(false, SharedStrings.ASSOCIATING_CHANNEL_NEEDS_TO_SELECTED_MSG);
            }
            // A group with one item fails, while a group with zero or several items passes.
            if (group.Items.Count != 1)
            {
                return ValidationResult.ValidResult;
            }
            else
            {
                var item = group.Items[0];
                return new ValidationResult(false, SharedStrings.ASSOCIATING_CHANNEL_NEEDS_TO_BE_DIFFERENT_MSG);
            }
        }
    }
}
