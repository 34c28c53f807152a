/*
 * Holds the field current autotuning settings: general parameters, enable conditions, changed
 * parameters, a progress parameter with its start and ready values, and a wait time.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct FieldCurrentController
	{
		public FieldCurrentControllerGeneralParameters GeneralParameters;

		public List<DCS880Condition> AutotuningEnableCondition;

		public List<DCS880Parameter> ChangedParameters;

		public DCS880Parameter AutotuningProgressParameter;

		public double WaitAfterAutotuningFinish;

		public int AutotuningReadyValue;

		public int AutotuningStartValue;
	}
}
