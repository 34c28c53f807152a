using System;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Represents a ViewModel that displays a specific drive's data
    /// </summary>
    public interface IDriveViewModel : IViewModel, IDisposable
    {
        /// <summary>
        /// Attaches to a drive given its channel and node
        /// </summary>
        /// <param name="channel">the channel</param>
        /// <param name="node">the drive node</param>
        void AttachToDrive(int channel, int node);
    }
}
