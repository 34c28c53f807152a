/*
 * Contract for returning the exporter that matches a requested ExporterType value.
 */
namespace EDSExporter
{
    public interface IExporterFactory
    {
        IExporter GetExporter(ExporterType requestedExporter);
    }
}
