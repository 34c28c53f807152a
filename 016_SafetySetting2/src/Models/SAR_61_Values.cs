/*
 * Integer codes for this setting: 0 is Disabled, 1 is Version1.
 */
namespace SafetySetting2.Models;

public static class SAR_61_Values
{
	public const int Disabled = 0;

	public const int Version1 = 1;
}
