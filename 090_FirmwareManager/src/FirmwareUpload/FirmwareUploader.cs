using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Managers;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.NativeWrappers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FirmwareManager.FirmwareUpload
{
    /// <summary>
    /// Represents class for uploading new firmware to devices.
    /// </summary>
    internal class FirmwareUploader : IFirmwareUploader
    {
        #region Private fields
        /// <summary>
        /// Determines whether the <see cref="Dispose(bool)"/> is called or not.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// The message which will be shown while downloading the firmware.
        /// </summary>
        private string downloadingMessage;

        /// <summary>
        /// <see cref="LocalizationProvider"/> instance for UI localization.
        /// </summary>
        private LocalizationProvider localizationProvider;

        /// <summary>
        /// Logger to log debug messages.
        /// </summary>
        private ICustomLogger logger;

        /// <summary>
        /// Is used to notify UI about downloading status, i.e. progress in percents. 
        /// </summary>
        private Action<int, string> progressNotificationCallback;

        /// <summary>
        /// Represents the DI for creation <see cref="IUnicosLoadingPackageUploader"/> instances.
        /// </summary>
        private IUnicosLoadingPackageUploaderFactory unicosLoadingPackageUploaderFactory;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the connection port with device.
        /// </summary>
        public ComPort ConnectionPort { get; private set; } = ComPort.Empty;

        /// <summary>
        /// Message to be displayed during firmware upload.
        /// </summary>
        public string DownloadingMessageXPath { get; set; } = "/FirmwareManager/Views/FirmwareDownloadingInProgress";

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUploader" /> class.
        /// </summary>
        /// <param name="unicosLoadingPackageUploaderFactory">Represents the DI for creation <see cref="IUnicosLoadingPackageUploader"/> instances.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        public FirmwareUploader(IUnicosLoadingPackageUploaderFactory unicosLoadingPackageUploaderFactory, ICustomLogger logger, LocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
            this.unicosLoadingPackageUploaderFactory = unicosLoadingPackageUploaderFactory;
            this.logger = logger;
        }
        #endregion

        #region Public init methods
        public int Node { get; private set; }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Performs releasing all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion

        #region IFirmwareUploader implementation
        public FirmwareUploadResult Initialize(int node, ComPort port, Action<int, string> progressCallback)
        {
            // Clears the previous port and callback first, so a failed call leaves no usable state
            // from an earlier session and a later upload uses the empty port.
            this.ConnectionPort = ComPort.Empty;
            this.progressNotificationCallback = null;

            // Checks run in order: missing port, then a port that is not serial, then the node
            // range. Only the first failure is reported.
            if (port == null || port == ComPort.Empty)
            {
                return new FirmwareUploadResult(
                    false, this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/CannotObtainConnectionPort"));
            }

            if (port == ComPort.ImproperType)
            {
                return new FirmwareUploadResult(
                    false, this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DriveIsNotConnectedToSerialPort"));
            }

            // The node must fit in one byte, 0 to 255 inclusive. Values such as -1 or 256 are
            // rejected before any port or callback is stored.
            if (node < 0 || node > 255)
            {
                return new FirmwareUploadResult(
                    false, this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/WrongNode"));
            }

            // Port, node and callback are stored only after every check has passed.
            this.progressNotificationCallback = progressCallback;
            this.ConnectionPort = port;
            this.Node = node;

            return FirmwareUploadResult.Succeded;
        }

        /// <summary>
        /// Uploads firmware into the device by using UnicosLoader.dll.
        /// </summary>
        /// <param name="packagePath">The firmware package path.</param>
        /// <param name="packageInfo">The firmware package info.</param>
        /// <returns>Task with upload result.</returns>
        public async Task<FirmwareUploadResult> UploadAsync(string packagePath, LpPackageInfo packageInfo)
        {
            if (string.IsNullOrEmpty(packagePath))
            {
                return new FirmwareUploadResult(
                    false,
                    string.Format(this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/ImproperInputData"), "packagePath"));
            }

            if (!LpPackageInfo.IsValid(packageInfo))
            {
                return new FirmwareUploadResult(
                    false,
                    string.Format(this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/ImproperInputData"), "packageInfo"));
            }

            // The upload runs on a thread-pool thread, so progress and debug callbacks arrive off
            // the UI thread. The receiver of the progress callback must marshal to the dispatcher
            // itself.
            return await Task.Run(() =>
            {
                // Uses the Node and ConnectionPort stored by Initialize. Without a successful
                // Initialize the port is ComPort.Empty.
                return this.UploadFirmware(Node, this.ConnectionPort, packagePath, packageInfo);
            });
        }
        #endregion

        #region Protected internal methods
        protected internal FirmwareUploadResult UploadFirmware(int node, ComPort port, string packagePath, LpPackageInfo packageInfo)
        {
            IUnicosLoadingPackageUploader unicosLoadingPackageUploader = null;
            try
            {
                unicosLoadingPackageUploader = this.unicosLoadingPackageUploaderFactory.Create(packagePath);

                // Callbacks are attached before SelectNode and LoadSoftwareSet, so progress and
                // debug messages from the whole load are forwarded.
                unicosLoadingPackageUploader.DownloadProgressChanged = this.DownloadProgressChanged;
                unicosLoadingPackageUploader.DownloadDebugCallback = this.DownloadDebugCallback;
                // Only the software set marked as default is loaded. If none is marked,
                // softwareSet is null, and the resulting exception is caught below and reported as
                // a failed download.
                var softwareSet = packageInfo.SoftwareSets.FirstOrDefault(x => x.IsDefault);

                unicosLoadingPackageUploader.SelectNode(node);
                // Any exception from the factory, SelectNode or LoadSoftwareSet is logged in full.
                // The user gets only the localized generic failure text, with no log file path.
                OperationResult operationResult = unicosLoadingPackageUploader.LoadSoftwareSet(softwareSet.Number, port);

                return new FirmwareUploadResult(
                    operationResult.Success, operationResult.ErrorsText, unicosLoadingPackageUploader.LogFileNamePath);
            }
            catch (Exception e)
            {
                this.logger.Error(e.ToString());
                return new FirmwareUploadResult(false, this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DownloadingPackageFailed"));
            }
            finally
            {
                // Callbacks are detached before disposing, so the uploader no longer references
                // this instance after the upload ends, whether it succeeded or failed.
                if (unicosLoadingPackageUploader != null)
                {
                    unicosLoadingPackageUploader.DownloadProgressChanged = null;
                    unicosLoadingPackageUploader.DownloadDebugCallback = null;
                    unicosLoadingPackageUploader.Dispose();
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Performs releasing all resources. If <see cref="disposing"/> is true that all managed resources are released.
        /// </summary>
        /// <param name="disposing">Determines whether managed resources are be released or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are ignored. After disposal the provider, logger and callback are
            // null, so any later upload or callback would fail on them.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.localizationProvider = null;
                    this.progressNotificationCallback = null;
                    this.logger = null;
                    this.unicosLoadingPackageUploaderFactory = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Is called from the UnicosLoader.
        /// </summary>
        /// <param name="message">The message.</param>
        private void DownloadDebugCallback(string message)
        {
            // Every debug message rebuilds the status text: the localized heading, a line break,
            // then the latest message. The following progress notification then carries this text.
            this.downloadingMessage = $"{this.localizationProvider.GetTranslation(this.DownloadingMessageXPath)}\r\n{message}";
            this.logger.Debug(message);
        }

        /// <summary>
        /// Is called from the UnicosLoader.
        /// </summary>
        /// <param name="progress">The progress in percents.</param>
        private void DownloadProgressChanged(int progress)
        {
            // Sends the most recent debug text with each percentage. Before the first debug
            // message the text is null. After Initialize rejects its input, the callback is null
            // and nothing is reported.
            this.progressNotificationCallback?.Invoke(progress, this.downloadingMessage);
        }
        #endregion
    }
}
