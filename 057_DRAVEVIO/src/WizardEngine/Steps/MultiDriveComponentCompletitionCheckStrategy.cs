/*
 * Decides whether a wizard component still lacks a value. Data-bound components are judged by
 * their configuration item's value and other components by their own value. A value counts as
 * missing when it is null, empty or equal to Translation.UNDEFINED_VALUE.
 */
using System;

using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Steps
{
    public class MultiDriveComponentCompletitionCheckStrategy : IComponentCompletitionCheckStrategy
    {
        
        public bool CheckComponentIsNotFilled(IWizardComponent component, IWizardStep step)
        {
            bool result;
            // The hard cast throws InvalidCastException for any other item type, while a null item
            // passes through and is caught by the null checks below.
            ConfigurationItem item = (ConfigurationItem)component.ConfigurationItem;
            if (component.IsDataBound)
            {
                if (component.IsDriveBound)
                {
                    // Drive-bound components are tested without asking MustBeFilled, so an
                    // optional drive-bound field with an empty value still returns true.
                    result = item == null || string.IsNullOrEmpty((string)item.Value) || string.Equals((string)item.Value, Translation.UNDEFINED_VALUE);
                }
                else if (component.MustBeFilled())
                {
                    result = item == null || string.IsNullOrEmpty((string)item.Value) || string.Equals((string)item.Value, Translation.UNDEFINED_VALUE);
                }
                else
                {
                    result = false;
                }
            }
            else if (component.MustBeFilled())
            {
                // Unbound components are tested on component.Value, which must be a string or the
                // cast throws.
                result = string.IsNullOrEmpty((string)component.Value) || string.Equals((string)component.Value, Translation.UNDEFINED_VALUE);
            }
            else
            {
                result = false;
            }
            return result;
        }
    }
}
