/*
 * Parses FSO version info from a stream, a file path or raw bytes.
 */
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFsoVersionInformationFileParser
    {
        FsoVersInfoData ParseFile(Stream file);

        FsoVersInfoData ParseFile(string filePath);

        FsoVersInfoData ParseFile(byte[] fileContent);
    }
}
