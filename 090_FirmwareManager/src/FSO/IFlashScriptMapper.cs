/*
 * Maps an FSO file name to a data file name, using a flash script stream.
 */
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFlashScriptMapper
    {
        bool IsInitialized { get; }

        string GetDataFileName(string fsoFileName);

        void Initialize(Stream flashScriptFileContent);
    }
}
