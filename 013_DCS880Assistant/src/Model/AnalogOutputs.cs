/*
 * Groups the parameter lists for two analog outputs, each split into source, miscellaneous and
 * actual-value lists.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct AnalogOutputs
	{
		public List<DCS880Parameter> AO1Source;

		public List<DCS880Parameter> AO1Misc;

		public List<DCS880Parameter> AO1ActualValue;

		public List<DCS880Parameter> AO2Source;

		public List<DCS880Parameter> AO2Misc;

		public List<DCS880Parameter> AO2ActualValue;
	}
}
