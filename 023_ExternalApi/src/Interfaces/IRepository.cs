using System.IO;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Creates parameter sources from an online drive by channel and node, from a file, or from an
    /// offline drive by name. The comment on the channel and node overload marks it deprecated.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Loads from drive. DEPRECATED. Calls Load(int,int) instead!
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.)</param>
        /// <returns></returns>
        IDriveParameterSource Load(int channel, int node);

        /// <summary>
        /// Loads from file.
        /// </summary>
        /// <param name="file">The file info.</param>
        /// <returns></returns>
        IDriveParameterSource Load(FileInfo file);

        /// <summary>
        /// Loads from offline drive.
        /// </summary>
        /// <param name="driveName">Name of the drive.</param>
        /// <returns></returns>
        IDriveParameterSource Load(string driveName);
    }
}
