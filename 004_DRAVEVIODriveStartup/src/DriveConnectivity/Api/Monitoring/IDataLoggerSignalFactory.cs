/*
 * Builds data logger signals from parameter addresses, builds signal address strings, and supplies
 * an empty signal.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

    using Core.Lib.Interface;
    using Core.Lib.BaseClass;

    /// <summary>
    /// Represents the data logger signal factory.
    /// </summary>
    public interface IDataLoggerSignalFactory
    {
        DataLoggerSignal CreateSignal(ParameterAddress address);
        /// <summary>
        /// The address string is built from a board identifier, a data logger index and a signal
        /// position.
        /// </summary>
        string CreateSignalAddress(string boardIdentyfier, ushort dataloggerIndex, int signalPosition);
        DataLoggerSignal EmptySignal();
    }
}
