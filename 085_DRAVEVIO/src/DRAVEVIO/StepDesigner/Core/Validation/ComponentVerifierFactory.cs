/*
 * Resolves a verifier by ComponentVerifierType through an Autofac keyed index, so the verifier
 * behind each key is decided by the container registrations.
 */
using Autofac.Features.Indexed;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.StepDesigner.Core.Validation
{
  public class ComponentVerifierFactory : IComponentVerifierFactory
  {
    private readonly IIndex<ComponentVerifierType, IComponentVerifier> _verifiers;

    public ComponentVerifierFactory(IIndex<ComponentVerifierType, IComponentVerifier> verifiers)
    {
      _verifiers = verifiers;
    }

    public IComponentVerifier CreateVerifier(ComponentVerifierType componentType)
    {
      return _verifiers[componentType];
    }
  }
}
