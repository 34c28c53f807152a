/*
 * Integer codes for this setting: Disabled 0, Version1 1, Version2 2.
 */
namespace SafetySetting2.Models;

public static class SmsVersionEnum
{
	public const int Disabled = 0;

	public const int Version1 = 1;

	public const int Version2 = 2;
}
