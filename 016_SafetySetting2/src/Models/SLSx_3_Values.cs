/*
 * Integer codes for this setting: Ramp is 0 and Time is 1.
 */
namespace SafetySetting2.Models;

public static class SLSx_3_Values
{
	public const int Ramp = 0;

	public const int Time = 1;
}
