/*
 * Three drive fault states; Normal is the default value 0, followed by Warning and Fault.
 */
namespace DCS880_Assistant.ViewModel
{
	public enum DriveFaultState
	{
		Normal,
		Warning,
		Fault
	}
}
