/*
 * Maps an ExporterType to a new exporter instance, creating a fresh object on each call, with
 * SREA01 and SREA50 sharing one class.
 */
namespace EDSExporter
{
    /// <summary>
    ///     Factory for EDS Exporters
    /// </summary>
    public class ExporterFactory : IExporterFactory
    {
        /// <summary>
        ///     Gets the exporter.
        /// </summary>
        /// <param name="requestedExporter">The requested exporter type.</param>
        /// <returns>A instance of IExporter.</returns>
        public IExporter GetExporter(ExporterType requestedExporter)
        {
            switch (requestedExporter)
            {
                case ExporterType.CANOpen:
                    return new CANOpenExporter();
                case ExporterType.DeviceNet:
                    return new DeviceNetExporter();
                case ExporterType.EtherCAT:
                    return new EtherCATExporter();
                case ExporterType.PowerLink:
                    return new PowerLinkExporter();
                case ExporterType.EthernetIP:
                    return new EthernetIPExporter();
                case ExporterType.ControlNet:
                    return new ControlNetExporter();
                case ExporterType.SREA01: //Intentional fall through
                case ExporterType.SREA50:
                    // The requested type is stored on the instance, the only case where the
                    // factory passes state to an exporter.
                    return new SREAExporter {SREAType = requestedExporter};
                default:
                    // Unlisted types return null instead of throwing, so callers must check the
                    // result.
                    return null;
            }
        }
    }
}
