/*
 * Holds three single parameters: the M1 feedback selection and the M1 minimum and maximum speed.
 */
namespace DCS880_Assistant.Model
{
	public struct FirstTimeMotorTurningControllerGeneralParameters
	{
		public DCS880Parameter M1FeedbackSelection;

		public DCS880Parameter M1MinimumSpeed;

		public DCS880Parameter M1MaximumSpeed;
	}
}
