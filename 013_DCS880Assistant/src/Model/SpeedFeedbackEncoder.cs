/*
 * Holds three single encoder parameters: the encoder type, the speed calculation mode and the
 * pulses per revolution.
 */
namespace DCS880_Assistant.Model
{
	public struct SpeedFeedbackEncoder
	{
		public DCS880Parameter EncoderType,
			SpeedCalculationMode,
			PulsesPerRevolution;
	}
}
