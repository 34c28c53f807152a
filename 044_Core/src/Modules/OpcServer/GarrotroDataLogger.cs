using Core.Lib.BaseClass;
using Core.Modules.OpcServer.GarrotroComm;
using log4net;


namespace Core.Modules.OpcServer
{
    /// <summary>
    /// DataLogger implementation for Garrotro Comms Program.
    /// </summary>
    internal class GarrotroDataLogger : DataLogger
    {
        private readonly GarrotroDrive _drive;

        public override ushort LoggerId { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="drive">GarrotroDrive object.</param>
        public GarrotroDataLogger(GarrotroDrive drive)
        {
            _drive = drive;
            // A get-only auto-property can be set only in the constructor, so this id stays zero
            // for the object's lifetime.
            LoggerId = 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="dlProps"></param>
        public override int ReadDataLoggerProperties(ushort loggerID, ref DataloggerProperties dlProps)
        {
            // dlProps is not touched, so the caller's ref value comes back exactly as passed in.
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="dlConf"></param>
        public override int ReadDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
        {
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="dlConf"></param>
        public override int WriteDataLoggerConfiguration(ushort loggerID, ref DataloggerConfiguration dlConf)
        {
            // Nothing is written to the drive; dlConf is returned unchanged.
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="status"></param>
        public override int ReadDataLoggerStatus(ushort loggerID, ref DataloggerStatus status)
        {
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="command"></param>
        public override int WriteDataLoggerCommand(ushort loggerID, DataloggerCommand command)
        {
            // The command is dropped without being sent, yet the result is the same 0 every other
            // request gets.
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="loggerID"></param>
        /// <param name="signals"></param>
        /// <param name="dlSampleSet"></param>
        public override int ReadDataLoggerSamples(ushort loggerID, uint signals, ref DataloggerSampleSets dlSampleSet)
        {
            // The signals mask is ignored and dlSampleSet keeps whatever it held before the call.
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="triggerID"></param>
        /// <param name="props"></param>
        public override int ReadTriggerProperties(ushort triggerID, ref TriggerProperties props)
        {
            // The trigger id is not checked, so any value, valid or not, gets 0.
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="triggerID"></param>
        /// <param name="settings"></param>
        public override int ReadTriggerSettings(ushort triggerID, ref TriggerSettings settings)
        {
            return 0;
        }

        /// <summary>
        /// Not supported by this logger; always returns 0.
        /// </summary>
        /// <param name="triggerID"></param>
        /// <param name="settings"></param>
        public override int WriteTriggerSettings(ushort triggerID, ref TriggerSettings settings)
        {
            // settings is neither read nor changed; no trigger is configured.
            return 0;
        }

        #region Could Not Be Implemented

        /// <summary>
        /// Not supported by this logger; returns empty results.
        /// </summary>
        /// <param name="faultDataLog">The name of the Fault Data logger Data we want to read.</param>
        /// <param name="config">Out parameter for the config of the Fault data log.</param>
        /// <param name="samples">Out parameter for the samples of the Fault data log.</param>
        /// <returns>Always false.</returns>
        public override bool ReadAndParseFaultDataLogger(uint faultDataLog, out DataloggerConfiguration config, out DataloggerSampleSets samples)
        {
            // The language requires both out parameters to be assigned before returning, so new
            // empty objects are handed back. Callers should trust the false result, not these
            // contents.
            config = new DataloggerConfiguration();
            samples = new DataloggerSampleSets();
            return false;
        }

        /// <summary>
        /// Not supported by this logger; returns empty results.
        /// </summary>
        /// <param name="buffer">The buffer containing the fault data by date time code.</param>
        /// <param name="config">Out parameter for the fault data configuration.</param>
        /// <param name="samples">Out parameter for the samples of the data.</param>
        /// <returns>Always false.</returns>
        public override bool ReadAndParseFaultDataLogger(byte[] buffer, out DataloggerConfiguration config, out DataloggerSampleSets samples, Lib.Interface.IDriveParameterSource driveParams)
        {
            // Gives the same empty results as the overload that takes an id. The buffer is never
            // read, so a null buffer raises no error here.
            config = new DataloggerConfiguration();
            samples = new DataloggerSampleSets();
            return false;
        }

        #endregion
    }
}
