/*
 * Holds the armature current autotuning settings: general and changed parameter lists, enable
 * conditions, a progress parameter, its start and ready values, and a wait time.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct ArmatureCurrentController
	{
		public List<DCS880Parameter> GeneralParameters;

		public List<DCS880Condition> AutotuningEnableCondition;

		public List<DCS880Parameter> ChangedParameters;

		public DCS880Parameter AutotuningProgressParameter;

		public double WaitAfterAutotuningFinish;

		public int AutotuningReadyValue;

		public int AutotuningStartValue;
	}
}
