/*
 * Holds the speed controller settings: four parameter lists, autotuning enable conditions, a
 * progress parameter, a wait time, and start and ready values.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct SpeedController
	{
		public List<DCS880Parameter> GeneralParameters,
			LimitsParameters,
			FiltersParameters,
			ChangedParameters;

		public List<DCS880Condition> AutotuningEnableCondition;

		public DCS880Parameter AutotuningProgressParameter;

		public double WaitAfterAutotuningFinish;

		public int AutotuningReadyValue;

		public int AutotuningStartValue;

		/// <summary>
		/// Each SpeedResponse entry pairs a response value with its three filter times.
		/// </summary>
		public List<SpeedResponse> FilterValuePairs;
	}
}
