/*
 * Integer codes: 0 stands for Disabled and 1 for Version1.
 */
namespace SafetySetting2.Models
{
    public static class SAR_231_Values
	{
		public const int Disabled = 0;

		public const int Version1 = 1;
	}
}
