/*
 * Declares creating an IComponentVerifier for one ComponentVerifierType value.
 */
namespace DRAVEVIO.StepDesigner.Core.Api.Validation
{
    public interface IComponentVerifierFactory
    {
        IComponentVerifier CreateVerifier(ComponentVerifierType verifiers);
    }
}
