using DRAVEVIO.StepDesigner.Core.Api.Validation;
using Autofac.Features.Indexed;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.StepDesigner.Core.Validation
{
  public class DefaultSaveStepDefinitionValidationStrategy : ISaveStepDefinitionValidationStrategy
  {
    private readonly IComponentVerifierFactory _componentVerifierFactory;

    public DefaultSaveStepDefinitionValidationStrategy(IComponentVerifierFactory componentVerifierFactory)
    {
      _componentVerifierFactory = componentVerifierFactory;
    }

    /// <summary>
    /// Both verifiers always run, even after one fails, so the user sees every prompt and the
    /// id verifier may already have changed components before the result is combined.
    /// </summary>
    public bool Validate(ICollection<IWizardStep> rootSteps)
    {
      var idVerificationResult = _componentVerifierFactory.CreateVerifier(ComponentVerifierType.ComponentId).Verify(rootSteps);
      var amountVerifierResult = _componentVerifierFactory.CreateVerifier(ComponentVerifierType.AmountComponentOnStep).Verify(rootSteps);

      return idVerificationResult && amountVerifierResult;
    }
  }
}
