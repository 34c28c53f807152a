/*
 * Integer codes for this setting: NotUsed is 0, PROFIsafe is 1.
 */
namespace SafetySetting2.Models
{
    public static class SAR_222_Values
	{
		public const int NotUsed = 0;

		public const  int PROFIsafe = 1;
	}
}
