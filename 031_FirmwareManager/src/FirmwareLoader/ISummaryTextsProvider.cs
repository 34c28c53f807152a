/*
 * Builds the summary title from the result and the firmware version, and the summary sentences
 * from the result and the file path.
 */
using System.Collections.Generic;

namespace FirmwareManager.FirmwareLoader
{
    public interface ISummaryTextsProvider
    {
        string GenerateTitle(UploadingProcessResult result, string firmwareVersion);

        List<Sentence> GenerateSentences(UploadingProcessResult result, string filePath);
    }
}
