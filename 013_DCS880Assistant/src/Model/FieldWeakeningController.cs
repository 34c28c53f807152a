/*
 * Holds the field weakening autotuning settings; unlike the other controller groups, it carries
 * two step values, Step1 and Step2, in place of one start value.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct FieldWeakeningController
	{
		public FieldWeakeningControllerGeneralParameters GeneralParameters;

		public List<DCS880Condition> AutotuningEnableCondition;

		public List<DCS880Parameter> ChangedParameters;

		public DCS880Parameter AutotuningProgressParameter;

		public double WaitAfterAutotuningFinish;

		public int AutotuningReadyValue;

		public int AutotuningStep1Value;

		public int AutotuningStep2Value;
	}
}
