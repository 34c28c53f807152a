/*
 * Integer constants for this setting, choosing Ramp (0) or Time (1).
 */
namespace SafetySetting2.Models;

public static class SSE_14_Values
{
	public const int Ramp = 0;

	public const int Time = 1;
}
