/*
 * Builds a summary title from the result and firmware version, and sentences from the result and
 * file path.
 */
using System.Collections.Generic;

namespace FirmwareManager.FirmwareLoader
{
    public interface ISummaryTextsProvider
    {
        List<Sentence> GenerateSentences(UploadingProcessResult result, string filePath);

        string GenerateTitle(UploadingProcessResult result, string firmwareVersion);
    }
}
