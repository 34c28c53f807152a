/*
 * Integer codes for this setting: ImmediateSTO is 0, EmergencyRamp is 1.
 */
namespace SafetySetting2.Models
{
    public static class SSE_13_Values
	{
		public const int ImmediateSTO = 0;

		public const int EmergencyRamp = 1;
	}
}
