/*
 * Builds the datalogger signal entries and signal address strings used to configure monitoring. A
 * parameter address becomes a new signal whose Id is derived from the address's group number and
 * index. A missing address yields one shared, all-zero signal that the static constructor creates
 * once.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using ABDDSR = DRAVEVIO.DriveStartup.Resources.Properties.Resources;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring
{
    ///<inheritdoc  cref="IDataLoggerSignalFactory"/>
    public class DataLoggerSignalFactory :IDataLoggerSignalFactory
    { 
        private static readonly Core.Lib.BaseClass.DataLoggerSignal EmptySignalLocal;
        
        /// <summary>
        /// Creates a Signal from a given parameter address
        /// </summary>
        public Core.Lib.BaseClass.DataLoggerSignal CreateSignal(ParameterAddress address)
        {
            Core.Lib.BaseClass.DataLoggerSignal signal;
            if (address != null)
            {
                signal = new Core.Lib.BaseClass.DataLoggerSignal();
                signal.Type = 1u;
            }
            else
            {
                // A null address gets the shared empty signal, so the Id conversion below only
                // ever runs on a real address.
                return EmptySignal();
            }

            signal.Id = ParameterSignalDefinition.ToDriveFormat(address.GroupNumber, address.Index);
            signal.DataFormat = 8u;

            return signal;
        }
        
        /// <inheritdoc cref="IDataLoggerSignalFactory"/>
        public string CreateSignalAddress(string boardIdentyfier, ushort dataloggerIndex, int signalPosition)
        {
            // The board identifier, datalogger index and signal position fill placeholders 0, 1
            // and 2 of the resource format, in that order.
            return string.Format(ABDDSR.MonitoringSignalAddressFormat, boardIdentyfier, dataloggerIndex, signalPosition);
        }

        /// <inheritdoc cref="IDataLoggerSignalFactory"/>
        public Core.Lib.BaseClass.DataLoggerSignal EmptySignal()
        {
            // Every call returns the same instance, so changing a field on it changes the empty
            // signal for all callers.
            return EmptySignalLocal;
        }

        static DataLoggerSignalFactory()
        {
            Core.Lib.BaseClass.DataLoggerSignal signal = new Core.Lib.BaseClass.DataLoggerSignal();
            EmptySignalLocal = signal;
            EmptySignalLocal.Id = 0u;
            EmptySignalLocal.Type = 0u;
            EmptySignalLocal.DataFormat = 0u;
        }
    }
}
