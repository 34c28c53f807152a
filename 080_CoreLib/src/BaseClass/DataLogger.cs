/*
 * Declares the abstract contract a concrete data logger must fill in: a logger id, two ways to
 * parse a fault data log, and paired read and write calls for logger configuration, properties,
 * samples, status, commands and trigger settings. Read calls fill a caller-supplied ref argument
 * and return an int, while the parse calls return a bool and hand results back through out
 * parameters.
 */
namespace Core.Lib.BaseClass
{
    public abstract class DataLogger
    {
        public abstract ushort LoggerId { get; }
        /// <summary>
        /// The overloads differ only in their input: this one takes a uint, the next takes a raw
        /// buffer plus a drive parameter source.
        /// </summary>
        public abstract bool ReadAndParseFaultDataLogger(uint faultDataLog, out DataloggerConfiguration config, out DataloggerSampleSets samples);
        public abstract bool ReadAndParseFaultDataLogger(byte[] buffer, out DataloggerConfiguration config, out DataloggerSampleSets samples, Interface.IDriveParameterSource driveParams);
        public abstract int ReadDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf);
        public abstract int ReadDataLoggerProperties(ushort loggerID, ref DataloggerProperties dlProps);
        public abstract int ReadDataLoggerSamples(ushort loggerID, uint signals, ref DataloggerSampleSets dlSampleSet);
        public abstract int ReadDataLoggerStatus(ushort loggerID, ref DataloggerStatus status);
        public abstract int ReadTriggerProperties(ushort triggerID, ref TriggerProperties props);
        public abstract int ReadTriggerSettings(ushort triggerID, ref TriggerSettings settings);
        public abstract int WriteDataLoggerCommand(ushort loggerID, DataloggerCommand command);
        public abstract int WriteDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf);
        public abstract int WriteTriggerSettings(ushort triggerID, ref TriggerSettings settings);
    }
}
