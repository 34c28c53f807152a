/*
 * Gives identifiers to components that have config package translations but an empty identifier.
 * Verify gathers the components of the given steps and asks the user to confirm through a warning
 * dialog. It then generates each identifier from the type of a newly created control and the
 * components that share its parent step. Declining changes nothing and returns false.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api.Steps;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.StepDesigner.Core.Validation
{
  public class ComponentIdVerifier : IComponentVerifier
  {
    private readonly ServiceFactory<IUIService> _uiService;

    public ComponentIdVerifier(ServiceFactory<IUIService> uiService)
    {
      _uiService = uiService;
    }

    public bool Verify(ICollection<IWizardStep> rootSteps)
    {
      var allWizardComponents = GetAllComponents(rootSteps);
      // The selection is fixed in a list before any identifier is assigned, so assigning does not
      // alter which components get processed.
      var alreadyHaveTranslationComponents = allWizardComponents.Where(x => x.Config.ConfigpkgTranslations.Any()).Where(x => string.IsNullOrEmpty(x.Identyfier)).ToList();

      //there is no identyfier in component but there is a config pkg translation tag
      if (!alreadyHaveTranslationComponents.Any())
      {
        return true;
      }

      if (!_uiService.Invoke().ConfirmWarning(Translator.Translate("tComponentsWithoutIdentyfierWillBeChanged"), Translator.Translate("tErrorConfigureNoConfigValid")))
      {
        return false;
      }

      foreach (var component in alreadyHaveTranslationComponents)
      {
        var componentStep = component.ParentStep;
        var uiControl = component.CreateControl();
        // Evaluated lazily on each pass, so identifiers assigned earlier in this loop are already
        // visible to the generator.
        var otherControlsInStep = allWizardComponents.Where(x => x.ParentStep == componentStep);
        component.Identyfier = ControlIdGenerator.GenerateIdentyfier(uiControl.GetType(), otherControlsInStep);
      }
      return true;
    }

    private static ICollection<IWizardComponent> GetAllComponents(IEnumerable<IWizardStep> rootSteps)
    { 
      List<IWizardComponent> allWizardComponents = new List<IWizardComponent>();
      foreach (var wizardStep in rootSteps)
      {
        var allComponents = wizardStep.GetAllComponents(true);
        allWizardComponents.AddRange(allComponents);
      }

      return allWizardComponents;
    }
  }
}
