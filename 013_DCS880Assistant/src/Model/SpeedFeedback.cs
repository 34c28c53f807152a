/*
 * Holds the speed feedback settings: actual values, M1 general parameters, EMF, encoder and three
 * analog tacho lists, plus the autotuning enable conditions and progress parameter.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct SpeedFeedback
	{
		public List<DCS880Parameter> ActualValues;

		public SpeedFeedbackGeneralParameters GeneralParameters;

		public List<DCS880Parameter> EmfSpeedFeedback;

		public SpeedFeedbackEncoder EncoderSpeedFeedback;

		public List<DCS880Condition> AutotuningEnableCondition;

		public DCS880Parameter AutotuningProgressParameter;

		public List<DCS880Parameter> AnalogTachoSpeedFeedback;
        public List<DCS880Parameter> AnalogTachoSpeedFeedback2;
        public List<DCS880Parameter> AnalogTachoSpeedFeedback3;

		/// <summary>
		/// The gain adjustments up and down are doubles like the wait time, while the stop
		/// percentage and the fine-tuning value are integers.
		/// </summary>
		public double WaitAfterAutotuningFinish,
			GainAdjustUp,
			GainAdjustDown;

		public int AutotuningReadyValue,
			AutotuningStartValue,
			AutotuningStopAtPercent,
			FinetuningValue;
	}
}
