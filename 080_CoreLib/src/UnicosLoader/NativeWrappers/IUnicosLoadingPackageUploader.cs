namespace Core.Lib.UnicosLoader.NativeWrappers
{
    using System;
    using Models;
    using SerialPorts;

    /// <summary>
    /// Defines a native package uploader interface. Loads
    /// Software Sets of a Unicos Loading Package onto a node.
    /// </summary>
    public interface IUnicosLoadingPackageUploader
        : IBaseUnicosLoadingPackage,
            IDisposable
    {
        /// <summary>
        /// The Unicos Loading library download event. When applicable,
        /// an error message is sent via this queue. Should be set before
        /// calling <see cref="Load" />.
        /// </summary>
        Action<string> DownloadDebugCallback { get; set; }

        /// <summary>
        /// The Unicos Loading library download event. Percent of progress
        /// is sent via this queue in percent. Should be set before calling
        /// <see cref="Load" />.
        /// </summary>
        Action<int> DownloadProgressChanged { get; set; }

        /// <summary>
        /// The Unicos Loading library download event. When applicable,
        /// a ticker message is sent via this queue. Should be set before
        /// calling <see cref="Load" />.
        /// </summary>
        Action<string> DownloadTickerCallback { get; set; }

        /// <summary>
        /// Returns the Unicos .log file name.
        /// </summary>
        string LogFileNamePath { get; }

        /// <summary>
        /// Loading log verbose level.
        /// </summary>
        ProgressMessageLevel ProgressMessageLevel { get; set; }

        /// <summary>
        /// Loads a Software Set from an opened Unicos Loading Package onto the
        /// connected node.
        /// </summary>
        /// <param name="softwareSetNumber">Firmware Set number.</param>
        /// <param name="serialPort">Serial port instance.</param>
        /// <returns>The result of the operation.</returns>
        OperationResult LoadSoftwareSet(
            ushort softwareSetNumber,
            ComPort serialPort);

        /// <summary>
        /// Load to the selected node all the Software Sets of an
        /// opened Unicos Loading Package.
        /// </summary>
        /// <param name="serialPort">Serial port instance.</param>
        /// <returns>The result of the operation.</returns>
        OperationResult Load(ComPort serialPort);

        /// <summary>
        /// Sets the communication parameters between the infrastructure
        /// and the Loading Package.
        /// </summary>
        /// <param name="node">IMC node address.</param>
        /// <returns>True if node is set correctly.</returns>
        bool SelectNode(int node);
    }
}
