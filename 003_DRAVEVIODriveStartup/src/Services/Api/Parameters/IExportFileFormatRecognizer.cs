using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DriveStartup.Services.Api.Parameters
{
    /// <summary>
    /// Finds the parameter source that reads an exported parameters file; null when none does.
    /// </summary>
    public interface IExportFileFormatRecognizer
    {
        IParameterSource RecognizeFileFormat(string filePath);
    }
}
