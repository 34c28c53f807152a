/*
 * Integer codes for this setting, selecting Ramp (0) or Time (1).
 */
namespace SafetySetting2.Models;

public static class SDI_10_Values
{
	public const int Ramp = 0;

	public const int Time = 1;
}
