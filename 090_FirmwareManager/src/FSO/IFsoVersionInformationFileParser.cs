/*
 * Parses version information into FsoVersInfoData from bytes, a stream or a file path.
 */
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFsoVersionInformationFileParser
    {
        FsoVersInfoData ParseFile(byte[] fileContent);

        FsoVersInfoData ParseFile(Stream file);

        FsoVersInfoData ParseFile(string filePath);
    }
}
