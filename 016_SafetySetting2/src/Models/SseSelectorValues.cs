/*
 * Integer codes for this selector: ImmediateSTO 0, TimeMonitoring 1, RampMonitoring 2.
 */
namespace SafetySetting2.Models;

public static class SseSelectorValues
{
	public const int ImmediateSTO = 0;

	public const int TimeMonitoring = 1;

	public const int RampMonitoring = 2;
}
