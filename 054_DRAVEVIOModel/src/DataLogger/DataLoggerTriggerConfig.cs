/*
 * Holds one data logger trigger setting as plain mutable properties: index, type, variable name,
 * level, hysteresis and time level, with no validation.
 */
namespace DRAVEVIO.Model.DataLogger
{
	using System;

	using Core.Lib.BaseClass;

	public class DataLoggerTriggerConfig : IDataLoggerTriggerConfig
	{
		public float Hysteresis
		{
			get;
			set;
		}

		public float Level
		{
			get;
			set;
		}

		public uint TimeLevel
		{
			get;
			set;
		}

		public ushort TriggerIndex
		{
			get;
			set;
		}

		public TriggerType Type
		{
			get;
			set;
		}

		public string Variable
		{
			get;
			set;
		}
	}
}
