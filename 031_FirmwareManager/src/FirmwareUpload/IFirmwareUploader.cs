using System;
using System.Threading.Tasks;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;

namespace FirmwareManager.FirmwareUpload
{
    /// <summary>
    /// Uploads a firmware package to a drive over a serial port.
    /// </summary>
    public interface IFirmwareUploader : IDisposable
    {
        /// <summary>
        /// The port used for the firmware download and the service mode service.
        /// </summary>
        /// <value>
        /// The connection port.
        /// </value>
        ComPort ConnectionPort { get; }

        /// <summary>
        /// XPath of the message shown while downloading.
        /// </summary>
        string DownloadingMessageXPath { get; set; }

        int Node { get; }

        /// <summary>
        /// Initializes the firmware updater
        /// <see cref="IFirmwareUploader"/>
        /// </summary>
        /// <param name="node">Node number of the accessed drive.</param>
        /// <param name="port">The port for sending the data</param>
        /// <param name="progressCallback">The callback is used wheng uploading for reporting progress: <see cref="Action{int,string}"/>.</param>
        FirmwareUploadResult Initialize(
            int node,
            ComPort port,
            Action<int, string> progressCallback);

        /// <summary>
        /// Uploads the firmwarepackage file at the given path.
        /// </summary>
        /// <param name="packageInfo">The package info parameter holds all needed information</param>
        /// <param name="packagePath">Path of the package.</param>
       Task<FirmwareUploadResult> UploadAsync(
            string packagePath, LpPackageInfo packageInfo);
    }
}
