/*
 * Enforces limits on how many components of one runtime type may sit on a step, with the limit
 * read from an AmountOnSurfaceAttribute on the component class. The static IsAmountExceeded and
 * VerifyAmount check one component about to be added against a given set, and VerifyAmount turns a
 * breach into an exception. Verify flattens the whole step tree through GetAllChildSteps, then
 * counts attributed components step by step. It warns through the UI service and stops at the
 * first breach. Component types without the attribute are never limited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.StepDesigner.Core.Validation
{
  public class ComponentAmountVerifier : IComponentVerifier
  {
    /// <summary>
    /// Invoked only when Verify finds a breach, to show the warning.
    /// </summary>
    private readonly ServiceFactory<IUIService> _uiService;

    public ComponentAmountVerifier(ServiceFactory<IUIService> uiService)
    {
      _uiService = uiService;
    }

    /// <summary>
    /// Counts existing components of exactly the same runtime type (subclasses do not count) and
    /// adds one for the new component. For example, with Amount 2 and two matching existing
    /// components, the total 3 exceeds the limit. Returns false when the type has no attribute or
    /// existingComponents is null.
    /// </summary>
    public static bool IsAmountExceeded(IWizardComponent newComponent, IEnumerable<IWizardComponent> existingComponents)
    {
      var componentType = newComponent.GetType();
      var amountAttribute = componentType.GetCustomAttribute<AmountOnSurfaceAttribute>();

      if (amountAttribute != null  && existingComponents != null)
      {
        var actualAmount = existingComponents.Count(x => x.GetType() == componentType) + 1;

        if (actualAmount > amountAttribute.Amount)
        {
          return true;
        }
      }

      return false;
    }
    public static void VerifyAmount(IWizardComponent newComponent, IEnumerable<IWizardComponent> existingComponents)
    {
      if (IsAmountExceeded(newComponent, existingComponents))
      {
        var componentType = newComponent.GetType();
        // The attribute is read again only after IsAmountExceeded returned true, so it is known to
        // be present here.
        var amountAttribute= componentType.GetCustomAttribute<AmountOnSurfaceAttribute>();
        throw new InvalidOperationException($"This component type ({componentType.Name}) can only be added {amountAttribute.Amount} times!");
      }
    }
    public bool Verify(ICollection<IWizardStep> rootSteps)
    {
      if (rootSteps == null || rootSteps.Count == 0)
      {
        return true;
      }

      var allSteps = GetAllChildSteps(rootSteps);

  
      foreach (var step in allSteps)
      {
        if (step is null)
        {
          continue;
        }

        // Created anew for each step, so limits hold within one step and counts never carry over
        // between steps; Item1 holds the limit and Item2 the instances seen so far.
        Dictionary<Type, Tuple<int, int>> componentUsage = new Dictionary<Type, Tuple<int, int>>();

        var allComponentsExceptMenu = step.GetAllComponents(false);
        foreach (var currentComponent in allComponentsExceptMenu)
        {
          if (currentComponent is null)
          {
            continue;
          }

          Type currentComponentType = currentComponent.GetType();
          var amountAttribute = currentComponentType.GetCustomAttribute<AmountOnSurfaceAttribute>();

          // skip component in verification if AmountOnSurfaceAttribute hasn't been defined on single component
          if (amountAttribute is null)
          {
            continue;
          }

          // if usage dictionary already contains current component then check against other instances else add to dictionary
          if (componentUsage.ContainsKey(currentComponentType))
          {
            var currentUsage = componentUsage[currentComponentType];
            var newUsage = currentUsage.Item2 + 1;
            // With limit 1, the first instance is stored as (1, 1) and the second gives newUsage 2
            // > 1, which fails.
            if (newUsage > currentUsage.Item1)
            {
              // The translated format string receives the step name, the limit and the type
              // name.
              var message = string.Format(Translator.Translate("tStepDesignerAlreadyExceeded"), ((IWizardComponent)step).DisplayName, currentUsage.Item1, currentComponentType.Name);
              _uiService.Invoke().ShowWarning(message, Translator.Translate("tErrorConfigureNoConfigValid"));
              // Returning at the first breach means later components and steps are not checked and
              // only one warning is shown.
              return false;
            }

            componentUsage[currentComponentType] = new Tuple<int, int>(currentUsage.Item1, newUsage);
            continue;
          }

          componentUsage.Add(currentComponentType, new Tuple<int, int>(amountAttribute.Amount, 1));
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the given steps followed by all descendants; for roots A and B, where A has child A1
    /// and A1 has child A11, the result is A, B, A1, A11. Null entries stay in the list, which is
    /// why Verify skips them.
    /// </summary>
    private static ICollection<IWizardStep> GetAllChildSteps(IEnumerable<IWizardStep> rootSteps)
    {
      var steps = new List<IWizardStep>(rootSteps);
      foreach (var step in rootSteps)
      {
        if (step is null || step.SubSteps is null || step.SubSteps.Count == 0)
        {
          continue;
        }

        steps.AddRange(GetAllChildSteps(step.SubSteps));
      }

      return steps;
    }
  }
}
