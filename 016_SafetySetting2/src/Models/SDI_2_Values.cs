/*
 * Integer codes for this switch: Disabled is 0, Enabled is 1.
 */
namespace SafetySetting2.Models;

public static class SDI_2_Values
{
	public const int Disabled = 0;

	public const int Enabled = 1;
}
