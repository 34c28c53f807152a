/*
 * Decides a wizard step's state from whether its actions applied, whether all its components are
 * filled, and the statuses of its configuration items. The checks run in a fixed order, and the
 * first match wins: a failed apply, then missing input, then a "WizardComplete" item set to "1",
 * then item statuses. Only items that are parameters, or that the injected validator accepts,
 * count toward the status check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api.Package;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.WizardEngine.Steps
{
  /// <summary>
  ///   Base implementation of <see cref="IWizardStepCompletitionCheckStrategy" />
  /// </summary>
  public class DefaultWizardStepCompletitionCheckStrategy : IWizardStepCompletitionCheckStrategy
  {
    private readonly IDataBindingValidator _validator;

    public DefaultWizardStepCompletitionCheckStrategy(IDataBindingValidator validator)
    {
      _validator = validator;
    }

    /// <inheritdoc />
    public WizardStepState GetWizardStepState(bool allComponentsFilled, ICollection<ConfigurationItem> stepConfigItems, bool applyActionsResult)
    {
      if (stepConfigItems == null)
        throw new ArgumentNullException(nameof(stepConfigItems));

      if (!applyActionsResult)
      {
        return WizardStepState.Failed;
      }

      if (!allComponentsFilled)
      {
        return WizardStepState.RequiresInput;
      }

      var completeConfigItem = stepConfigItems.FirstOrDefault(x => x.Name == "WizardComplete");
      // A "WizardComplete" item with value "1" keeps the step at RequiresInput even when every
      // component is filled.
      if (completeConfigItem != null && completeConfigItem.Value == "1")
        return WizardStepState.RequiresInput;

      var apply = GetValidConfigurationItems(stepConfigItems);

      // One Error among the counted items fails the step before Downloaded is checked.
      if (apply.Any(x => x.Status == ConfigurationItemStatus.Error))
      {
        return WizardStepState.Failed;
      }

      // If no item qualifies, All on the empty list is true, so the step reports Applied.
      return apply.All(x => x.Status == ConfigurationItemStatus.Downloaded) ? WizardStepState.Applied : WizardStepState.RequiresInput;
    }

    private IEnumerable<ConfigurationItem> GetValidConfigurationItems(ICollection<ConfigurationItem> c)
    {
      return c == null ? Enumerable.Empty<ConfigurationItem>() : c.Where(x => CanValidate(x)).ToList();
    }

    private bool CanValidate(ConfigurationItem c)
    {
      // An item with a null or empty name is dropped, and a non-parameter counts only if the
      // validator both supports and accepts its name.
      return c != null && !string.IsNullOrEmpty(c.Name) && (c.IsParameter() || _validator.CanValidate(c.Name) && _validator.Validate(c.Name));
    }
  }
}
