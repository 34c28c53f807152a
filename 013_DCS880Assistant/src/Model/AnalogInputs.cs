/*
 * Groups the parameter lists for three analog inputs, each paired with a list of its actual
 * values.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct AnalogInputs
	{
		public List<DCS880Parameter> AI1;

		public List<DCS880Parameter> AI1ActualValue;

		public List<DCS880Parameter> AI2;

		public List<DCS880Parameter> AI2ActualValue;

		public List<DCS880Parameter> AI3;

		public List<DCS880Parameter> AI3ActualValue;
	}
}
