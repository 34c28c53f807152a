using System;
using System.IO;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// A reader that gets information from a package without affecting HW.
    /// </summary>
    public interface IFsoPackageReader : IDisposable
    {
        /// <summary>
        /// Call Initialize before GetContent.
        /// </summary>
        bool IsInitialized { get; }

        void Initialize(string firmwarePath);

        /// <summary>
        /// Returns the package file for the given FSO name; the caller disposes the stream.
        /// </summary>
        Stream GetContent(string fsoFileName);
    }
}
