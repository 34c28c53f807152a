/*
 * Grades a read as None, Poor or Good, valued 0 to 2 in that order.
 */
namespace SafetySetting2.Providers
{
    internal enum FsoReadQuality
	{
		None,
		Poor,
		Good
	}
}
