/*
 * Integer constants for this switch: 0 is Disabled, 1 is Enabled.
 */
namespace SafetySetting2.Models;

public static class SDI_3_Values
{
	public const int Disabled = 0;

	public const int Enabled = 1;
}
