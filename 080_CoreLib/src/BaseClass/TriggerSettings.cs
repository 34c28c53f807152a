using System;

namespace Core.Lib.BaseClass
{
	/// <summary>
	/// Plain settings bag with no validation; every field starts at its default zero value.
	/// </summary>
	public class TriggerSettings
	{
		public double Hysteresis { get; set; }
		public double Level { get; set; }
		public uint LoggerID { get; set; }
		public uint Multiplier { get; set; }
		public uint TimeLevel { get; set; }
		public TriggerType Type { get; set; }
		public uint Variable { get; set; }
		public uint VariableType { get; set; }

		public TriggerSettings()
		{
		}
	}
}
