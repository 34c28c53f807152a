/*
 * Implements the data-logger base class for an ACS x80 drive. Configuration, properties, samples,
 * status, trigger reads and writes, and logger commands are passed straight through to the drive,
 * and the drive's integer result is returned unchanged. Fault-log parsing is handed to a new
 * OPCx80FaultDataloggerParser on each call, with the drive passed along. The parser can read from
 * the drive by log number or decode a byte buffer that is already loaded. The fixed LoggerId is
 * exposed separately; the pass-through methods use whatever logger or trigger id the caller
 * supplies.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Modules.OpcServer.Wrapper;
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer
{
    internal class OPCx80DataLogger : DataLogger
    {
        private readonly OpcDriveACSX80 _acsx80Drive;
        private readonly ushort _loggerId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OPCx80DataLogger(OpcDriveACSX80 drive)
        {
            _acsx80Drive = drive;
            // The id is always 0 and cannot change, because the field is readonly and set only
            // here.
            _loggerId = 0;
        }

        public override ushort LoggerId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _loggerId; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReadAndParseFaultDataLogger(uint faultDataLog, out DataloggerConfiguration config,
            out DataloggerSampleSets samples)
        {
            // A new parser is created for each call, so no parse state carries over between calls.
            OPCx80FaultDataloggerParser parser = new OPCx80FaultDataloggerParser();
            return parser.ReadAndParseFaultDataLogger(faultDataLog, out config, out samples, _acsx80Drive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReadAndParseFaultDataLogger(byte[] buffer, out DataloggerConfiguration config, out DataloggerSampleSets samples, Lib.Interface.IDriveParameterSource driveParams = null)
        {
            OPCx80FaultDataloggerParser parser = new OPCx80FaultDataloggerParser();
            // This overload decodes a supplied buffer; driveParams stays null unless the caller
            // passes a parameter source.
            return parser.ReadAndParseFaultDataLogger(buffer, out config, out samples, _acsx80Drive, driveParams);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
        {
            // dlConf is passed by ref, so whatever the drive writes into it reaches the caller.
            // The meaning of the int result is defined by the drive, not here.
            int result = _acsx80Drive.ReadDataLoggerConfiguration(loggerID, ref dlConf);

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadDataLoggerProperties(ushort loggerID, ref DataloggerProperties dlProps)
        {
            int result = _acsx80Drive.ReadDataLoggerProperties(loggerID, ref dlProps);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadDataLoggerSamples(ushort loggerID, uint signals, ref DataloggerSampleSets dlSampleSet)
        {
            // signals is passed through unchanged, and the samples land in the caller's
            // dlSampleSet.
            int result = _acsx80Drive.ReadDataLoggerSamples(loggerID, signals, ref dlSampleSet);

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadDataLoggerStatus(ushort loggerID, ref DataloggerStatus status)
        {
            int result = _acsx80Drive.ReadDataLoggerStatus(loggerID, ref status);

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadTriggerProperties(ushort triggerID, ref TriggerProperties props)
        {
            int result = _acsx80Drive.ReadTriggerProperties(triggerID, ref props);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int ReadTriggerSettings(ushort triggerID, ref TriggerSettings settings)
        {
            int result = _acsx80Drive.ReadTriggerSettings(triggerID, ref settings);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int WriteDataLoggerCommand(ushort loggerID, DataloggerCommand command)
        {
            // The command is sent for the caller's loggerID, not for LoggerId.
            int result = _acsx80Drive.WriteDataLoggerCommand(loggerID, command);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int WriteDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
        {
            // This is a write, but it still passes by ref, so any change the drive makes to dlConf
            // shows up in the caller's copy.
            int result = _acsx80Drive.WriteDataLoggerConfiguration(loggerID, ref dlConf);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int WriteTriggerSettings(ushort triggerID, ref TriggerSettings settings)
        {
            int result = _acsx80Drive.WriteTriggerSettings(triggerID, ref settings);

            return result;
        }
    }
}
