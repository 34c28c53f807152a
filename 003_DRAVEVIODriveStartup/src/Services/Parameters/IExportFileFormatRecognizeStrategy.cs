using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// The formats of exported parameter files; Undefined when a file is not recognized.
    /// </summary>
    public enum ParametersExportFileFormatEnum
    {
        Undefined,
        DriveWindow,
        DriveComposer,
        GarrotroParameterTable
    }

    /// <summary>
    /// The order in which the export file strategies are tried, highest first.
    /// </summary>
    public enum ExportFileFormatRecognizeStrategyPriorityEnum
    {
        Lower,
        Highest
    }

    /// <summary>
    /// Recognizes one format of exported parameter files and gives the source that reads it.
    /// </summary>
    public interface IExportFileFormatRecognizeStrategy
    {
        ExportFileFormatRecognizeStrategyPriorityEnum OrderingPriority { get; }

        IParameterSource ParametersSource { get; }

        ParametersExportFileFormatEnum RecognizeFileFormat(string filePath);
    }
}
