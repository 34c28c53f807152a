/*
 * Stands in as a DataLogger that talks to no device: both parse methods report failure by
 * returning false, with a fresh empty configuration and default samples. Every int-returning read
 * and write returns 0 and leaves its ref argument exactly as the caller passed it.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Properties;
using Core.Utils;

namespace Core.Modules.OpcServer
{
	/// <summary>
	/// Dummy DataLogger.
	/// </summary>
	internal class NullDataLogger : DataLogger
	{
		/// <summary>
		/// Always 0, whatever logger ids callers use elsewhere.
		/// </summary>
		public override ushort LoggerId => 0;

		public override bool ReadAndParseFaultDataLogger(uint faultDataLog, out DataloggerConfiguration config, out DataloggerSampleSets samples)
		{
			config = new DataloggerConfiguration();
			// Samples stay at their type's default, so callers must check the false result before
			// using them.
			samples = default(DataloggerSampleSets);
			return false;
		}

		/// <summary>
		/// Neither the buffer nor driveParams is read.
		/// </summary>
		public override bool ReadAndParseFaultDataLogger(byte[] buffer, out DataloggerConfiguration config, out DataloggerSampleSets samples,
			IDriveParameterSource driveParams = null)
		{
			config = new DataloggerConfiguration();
			samples = default(DataloggerSampleSets);
			return false;
		}

		/// <summary>
		/// dlConf is not changed, so the caller keeps its own configuration.
		/// </summary>
		public override int ReadDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
		{
			return 0;
		}

		public override int ReadDataLoggerProperties(ushort loggerID, ref DataloggerProperties dlProps)
		{
			return 0;
		}

		public override int ReadDataLoggerSamples(ushort loggerID, uint signals, ref DataloggerSampleSets dlSampleSet)
		{
			return 0;
		}

		public override int ReadDataLoggerStatus(ushort loggerID, ref DataloggerStatus status)
		{
			return 0;
		}

		public override int ReadTriggerProperties(ushort triggerID, ref TriggerProperties props)
		{
			return 0;
		}

		public override int ReadTriggerSettings(ushort triggerID, ref TriggerSettings settings)
		{
			return 0;
		}

		/// <summary>
		/// The command is dropped.
		/// </summary>
		public override int WriteDataLoggerCommand(ushort loggerID, DataloggerCommand command)
		{
			return 0;
		}

		public override int WriteDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
		{
			return 0;
		}

		public override int WriteTriggerSettings(ushort triggerID, ref TriggerSettings settings)
		{
			return 0;
		}
	}

}
