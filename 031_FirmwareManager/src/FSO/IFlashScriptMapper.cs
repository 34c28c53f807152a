/*
 * Initialize reads a flash script stream, after which GetDataFileName maps FSO file names to data
 * file names.
 */
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFlashScriptMapper
    {
        bool IsInitialized { get; }

        void Initialize(Stream flashScriptFileContent);

        string GetDataFileName(string fsoFileName);
    }
}
