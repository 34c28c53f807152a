/*
 * Integer codes picking an Ssm card: 0 is Unknown, and 1 to 4 match Ssm1 to Ssm4.
 */
namespace SafetySetting2.Models
{
    public static class SsmCardViewEnum
	{
		public const int Unknown = 0;

		public const int Ssm1 = 1;

		public const int Ssm2 = 2;

		public const int Ssm3 = 3;

		public const int Ssm4 = 4;
	}
}
