/*
 * Writes a stream to a named file at a channel and node with a given number of trials, returning a
 * bool, and reports progress through the updater passed to Initialize.
 */
using System;
using System.IO;

namespace FirmwareManager.FSO
{
    public interface IFsoFileWriter : IDisposable
    {
        void Initialize(IFsoFirmwareUploaderProgressUpdater progressUpdater);

        bool Write(int channel, int node, Stream content, string destinationFileName, int trials, int progressIncrement);
    }
}
