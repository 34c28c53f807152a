/*
 * Integer codes for this setting: None is 0, SingleEncoder is 1.
 */
namespace SafetySetting2.Models
{
    public static class SAR_232_Values
	{
		public const int None = 0;

		public const int SingleEncoder = 1;
	}
}
