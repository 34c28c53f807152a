/*
 * Reaches the same missing-value decision as the multi-drive strategy, but starts from false and
 * only overwrites it in the drive-bound or must-be-filled branches.
 */
using System;

using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Steps
{
    public class SingleDriveComponentCompletitionCheckStrategy : IComponentCompletitionCheckStrategy
    {
      
        public bool CheckComponentIsNotFilled(IWizardComponent component, IWizardStep step)
        {
            // False stands for data-bound components that are neither drive-bound nor required,
            // and for unbound optional ones.
            bool result = false;
            ConfigurationItem item = (ConfigurationItem)component.ConfigurationItem;
            if (component.IsDataBound)
            {
                if (component.IsDriveBound)
                {
                    result = item == null || string.IsNullOrEmpty((string)item.Value) || string.Equals((string)item.Value, Translation.UNDEFINED_VALUE);
                }
                else if (component.MustBeFilled())
                {
                    result = item == null || string.IsNullOrEmpty((string)item.Value) || string.Equals((string)item.Value, Translation.UNDEFINED_VALUE);
                }
            }
            else if (component.MustBeFilled())
            {
                // With no configuration item involved, component.Value itself is cast to string,
                // so a non-string value throws InvalidCastException.
                result = string.IsNullOrEmpty((string)component.Value) || string.Equals((string)component.Value, Translation.UNDEFINED_VALUE);
            }
            return result;
        }
    }
}
