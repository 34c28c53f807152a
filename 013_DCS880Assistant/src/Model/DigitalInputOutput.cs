/*
 * Wraps the single parameter list of digital input and output functions.
 */
using System.Collections.Generic;

namespace DCS880_Assistant.Model
{
	public struct DigitalInputOutput
	{
		public List<DCS880Parameter> DigitalInputOutputFunctions;
	}
}
