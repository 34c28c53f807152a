using System;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// The general-purpose file reader that relies on the FSO side (ufs firmware) reading algorithm.
    /// Files of an arbitrary size can be read over the serial line.
    /// </summary>
    public interface IFsoFileReader : IDisposable
    {
        /// <summary>
        /// Call before Read so progress can be reported.
        /// </summary>
        void Initialize(IFsoFirmwareUploaderProgressUpdater progressUpdater);

        /// <summary>
        /// averageReadingTimeInMs drives the progress estimate; progressIncrement is the share of
        /// progress this read takes.
        /// </summary>
        byte[] Read(
            int channel, int node, string fileName, int progressIncrement, int averageReadingTimeInMs);
    }
}
