/*
 * Declares a factory that creates SafetyWizardParameters instances.
 */
namespace SafetySetting2.ViewModel.Printing;

public interface ISafetyWizardParametersFactory
{
	SafetyWizardParameters Create();
}
