/*
 * Holds the M1 feedback selection and M1 minimum and maximum speed, the same fields as the
 * first-turn group.
 */
namespace DCS880_Assistant.Model
{
	public struct SpeedFeedbackGeneralParameters
	{
		public DCS880Parameter M1FeedbackSelection,
			M1MinimumSpeed,
			M1MaximumSpeed;
	}
}
