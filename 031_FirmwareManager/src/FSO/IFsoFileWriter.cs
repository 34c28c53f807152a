using System;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// The general-purpose file writer that relies on the FSO side (ufs firmware) writing algorithm.
    /// </summary>
    public interface IFsoFileWriter : IDisposable
    {
        /// <summary>
        /// Call before Write so progress can be reported.
        /// </summary>
        void Initialize(IFsoFirmwareUploaderProgressUpdater progressUpdater);

        /// <summary>
        /// Writes the specified content as a file to the FSO.
        /// </summary>
        /// <param name="channel">The channel (normally always 255)</param>
        /// <param name="node">The node (1 &lt;= node)</param>
        /// <param name="content">The content.</param>
        /// <param name="destinationFileName">FSO name of the destination file like "CPU1FIRM.bin"</param>
        /// <param name="trials">How many trials until the result is false (writing is unsuccessfull)</param>
        /// <param name="progressIncrement">What progress shall be applied (e.g. in a client's progress bar).</param>
        /// <returns>
        ///   <c>true</c> if writing was successfull, otherwise <c>false</c>.
        /// </returns>
        bool Write(
            int channel,
            int node,
            System.IO.Stream content,
            string destinationFileName,
            int trials,
            int progressIncrement);
    }
}
