/*
 * Reads a named file at a channel and node into bytes, reporting progress through the updater
 * passed to Initialize.
 */
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoFileReader : IDisposable
    {
        void Initialize(IFsoFirmwareUploaderProgressUpdater progressUpdater);

        byte[] Read(int channel, int node, string fileName, int progressIncrement, int averageReadingTimeInMs);
    }
}
