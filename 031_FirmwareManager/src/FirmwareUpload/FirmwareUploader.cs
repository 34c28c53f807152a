/*
 * Validates device connection settings, then runs a firmware upload through an uploader built by
 * the injected factory. Initialize must succeed first, since UploadAsync uses the port it stored.
 * UploadFirmware wires the uploader's debug and progress callbacks to private handlers, loads the
 * package's default software set, and turns the outcome or any exception into a
 * FirmwareUploadResult. The two handlers share downloadingMessage, so each progress report carries
 * the latest debug line.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Managers;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UnicosLoader.NativeWrappers;

using FirmwareManager.Common.Constants;

namespace FirmwareManager.FirmwareUpload
{
	/// <summary>
	/// Class that executes operations needed for updating the firmware of the device.
	/// </summary>
	internal class FirmwareUploader : IFirmwareUploader, IDisposable
	{
		#region Private Fields

		private bool disposed;
		/// <summary>
		/// Holds the translated heading plus the last debug line; UploadDebugLog writes it and
		/// DownloadProgress reads it, and it is null until the first debug message arrives.
		/// </summary>
		private string downloadingMessage;

		private LocalizationProvider localizationProvider;
		private ICustomLogger logger;
		private Action<int, string> progressCallback;
		private IUnicosLoadingPackageUploaderFactory unicosLoadingPackageUploaderFactory;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FirmwareUploader"/> class.
		/// </summary>
		/// <param name="unicosLoadingPackageUploaderFactory">Parameter needed by Unity.</param>
		/// <param name="logger">Parameter needed by Unity.</param>
		/// <param name="localizationProvider">Parameter needed by Unity.</param>
		public FirmwareUploader(
			IUnicosLoadingPackageUploaderFactory unicosLoadingPackageUploaderFactory,
			ICustomLogger logger,
			LocalizationProvider localizationProvider)
		{
			this.unicosLoadingPackageUploaderFactory = unicosLoadingPackageUploaderFactory;
			this.logger = logger;
			this.localizationProvider = localizationProvider;
		}

		#endregion



		#region IFirmwareUploader Properties

		public ComPort ConnectionPort { get; private set; } = ComPort.Empty;
		public string DownloadingMessageXPath { get; set; } = "DownloadSettings/DownloadingMessage";
		public int Node { get; private set; }

		#endregion



		#region IFirmwareUploader Methods

		/// <summary>
		/// Initializes the uploader for use.
		/// </summary>
		/// <param name="node">The node of the device.</param>
		/// <param name="port">The port used to communicate with the device.</param>
		/// <param name="progressCallback">The action to take while updating status.</param>
		/// <returns>Result of the initialization.</returns>
		public FirmwareUploadResult Initialize(int node, ComPort port, Action<int, string> progressCallback)
		{
			// Clears the stored port and callback first, so a failed call leaves ComPort.Empty for
			// UploadAsync rather than an earlier port; Node keeps its previous value.
			ConnectionPort = ComPort.Empty;
			this.progressCallback = null;

			if (port == null || port == ComPort.Empty)
			{
				return new FirmwareUploadResult(false, localizationProvider.GetTranslation("SetDeviceConnection_FWUploader_InvalidCom"));
			}
			if (port == ComPort.ImproperType)
			{
				return new FirmwareUploadResult(false, localizationProvider.GetTranslation("SetDeviceConnection_FWUploader_InvalidComType"));
			}
			// Node must lie in 0 to 255 inclusive; for example, 256 or -1 is rejected.
			if (node < 0 || node > 255)
			{
				return new FirmwareUploadResult(false, localizationProvider.GetTranslation("SetDeviceConnection_FWUploader_InvalidNode"));
			}

			this.progressCallback = progressCallback;
			ConnectionPort = port;
			Node = node;
			return FirmwareUploadResult.Succeded;
		}

		/// <summary>
		/// Uploads the firmware to the device.
		/// </summary>
		/// <param name="packagePath">The path to the UNICOS loading package.</param>
		/// <param name="packageInfo">The package information based on the UNICOS loading package.</param>
		/// <returns>Result of the upload.</returns>
		public async Task<FirmwareUploadResult> UploadAsync(string packagePath, LpPackageInfo packageInfo)
		{
			if (string.IsNullOrEmpty(packagePath))
			{
				return new FirmwareUploadResult(
					false,
					string.Format(localizationProvider.GetTranslation("FirmwareUploader_InvalidArgument"), nameof(packagePath)));
			}
			if (!LpPackageInfo.IsValid(packageInfo))
			{
				return new FirmwareUploadResult(
					false,
					string.Format(localizationProvider.GetTranslation("FirmwareUploader_InvalidArgument"), nameof(packageInfo)));
			}

			// Task.Run keeps the blocking load off the caller's thread; the port comes from the
			// last successful Initialize.
			return await Task.Run(() => UploadFirmware(ConnectionPort, packagePath, packageInfo));
		}

		#endregion



		#region Protected Internal Methods

		/// <summary>
		/// Creates an uploader for the package path, loads the software set marked IsDefault onto
		/// the port, and returns its success flag, error text and log file path.
		/// </summary>
		protected internal FirmwareUploadResult UploadFirmware(
			ComPort port,
			string packagePath,
			LpPackageInfo packageInfo)
		{
			IUnicosLoadingPackageUploader uploader = null;

			try
			{
				uploader = unicosLoadingPackageUploaderFactory.Create(packagePath);
				uploader.DownloadProgressChanged = DownloadProgress;
				uploader.DownloadDebugCallback = UploadDebugLog;

				SoftwareSetInfo defaultSoftwareSet = packageInfo.SoftwareSets.FirstOrDefault(x => x.IsDefault);
				OperationResult result = uploader.LoadSoftwareSet(defaultSoftwareSet.Number, port);

				return new FirmwareUploadResult(result.Success, result.ErrorsText, uploader.LogFileNamePath);
			}
			catch (Exception e)
			{
				// Any failure while creating or running the uploader is logged in full, but the
				// caller only gets a generic translated message.
				logger.Error(e.ToString());

				return new FirmwareUploadResult(
					false,
					localizationProvider.GetTranslation("BackgroundWorker_UploadingFirmware_Failed"));
			}
			finally
			{
				if (uploader != null)
				{
					// Callbacks are detached before disposal so the uploader keeps no reference to
					// this instance's handlers.
					uploader.DownloadProgressChanged = null;
					uploader.DownloadDebugCallback = null;

					uploader.Dispose();
				}
			}
		}

		#endregion



		#region Protected Methods

		/// <summary>
		/// Only drops the injected references and the callback; the disposed flag turns repeated
		/// calls into no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			if (disposing)
			{
				unicosLoadingPackageUploaderFactory = null;
				localizationProvider = null;
				logger = null;
				progressCallback = null;
			}

			disposed = true;
		}

		#endregion



		#region Private Methods

		private void UploadDebugLog(string newMessage)
		{
			// Builds the message as the text translated from DownloadingMessageXPath, a newline,
			// then the new line; only the raw line goes to the debug log.
			downloadingMessage = localizationProvider.GetTranslation(DownloadingMessageXPath) + Constants.NewLine + newMessage;
			logger.Debug(newMessage);
		}

		private void DownloadProgress(int downloadPercentage)
		{
			// The null check covers progress arriving when Initialize was given no callback, or
			// after Dispose cleared it.
			progressCallback?.Invoke(downloadPercentage, downloadingMessage);
		}

		#endregion



		#region IDisposable Implementation

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
