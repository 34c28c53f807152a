/*
 * Pairs a signed response value with three unsigned filter times, so the filter times cannot go
 * below zero.
 */
namespace DCS880_Assistant.Model
{
	public struct SpeedResponse
	{
		public int ResponseValue;

		public uint SpeedErrorFilterTime1,
			SpeedErrorFilterTime2,
			MotorSpeedFilterTime;
	}
}
