/*
 * Two-state flag for whether a step is enabled; Disabled is the default value 0.
 */
namespace DCS880_Assistant.ViewModel
{
	public enum StepEnableState
	{
		Disabled,
		Enabled
	}
}
