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

		// The ACS x80 drive's trigger settings beside the generic ones.
		public int EventDelay { get; set; }
		public int ClearStabilityTime { get; set; }
		public double TriggerDelay { get; set; }
		public double TriggerThresholdStabilityTime { get; set; }
		public ProtectionActivationState ProtectionActivated { get; set; }
		public uint PreTrigger { get; set; }
		public uint Direction { get; set; }
		/// <summary>0 less than, 1 equal to, 2 greater than the level.</summary>
		public int Condition { get; set; }

		public TriggerSettings()
		{
		}
	}

	/// <summary>
	/// Which protection of the drive a trigger activates.
	/// </summary>
	public enum ProtectionActivationState
	{
		BYPASS,
		ACTIVE_VOLTAGE_CONTROL,
		TEMPERATURE_CONTROL
	}
}
