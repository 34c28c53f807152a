/*
 * Runs a firmware upload to a serial device on top of the base upload handler. DoWork answers
 * NotAvailable when the affected port is null or invalid, or when no firmware input is set.
 * Otherwise it records the port in the settings and starts the upload. Reconnect retries the base
 * reconnection a given number of times.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Modules.DriveNavigation;
using Core.Properties;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.WorkHandlers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace FirmwareManager.FirmwareUpload
{
	public class SerialDeviceUploadWorkHandler : BaseFirmwareUploadWorkHandler
	{
		private readonly FirmwareUploadInput uploadInput;
		private readonly ICoreSettings coreSettings;

		/// <summary>
		/// Overrides the base count of steps outside the upload itself.
		/// </summary>
		protected override int NumberOfStepsExceptUploading { get; } = 5;

		public WorkHandlerResult DoWork()
		{
			if (ComPort.IsNullOrInvalid(AffectedPort))
			{
				return new WorkHandlerResult(ProgressState.NotAvailable, LocalizationProvider.GetTranslation(nameof(Resources.NoSerialDeviceConnectedUploadWasNotPerformed)));
			}

			if (uploadInput == FirmwareUploadInput.Empty)
			{
				return new WorkHandlerResult(ProgressState.NotAvailable, LocalizationProvider.GetTranslation(nameof(Resources.NoFirmwareSelectedUploadWasNotPerformed)));
			}

			// Stored before uploading, so the settings name this port even if the upload does not
			// complete.
			UpdatePreviouslyAffectedPort(AffectedPort);

			return UploadFirmware(uploadInput);
		}

		/// <summary>
		/// Counts trials down to zero. A trial ends the loop early when the base reconnect succeeds
		/// or when the drive navigation manager lists any drive. Every exit returns Succeeded, so
		/// exhausted trials appear only in the debug log. Zero or negative trials skip the loop
		/// entirely.
		/// </summary>
		protected internal override WorkHandlerResult Reconnect(int trials)
		{
			while (trials > 0)
			{
				Logger.Debug(string.Format(Resources.TryToReconnectToDevice, trials));

				if (Reconnect() is
						{
							Status: ProgressState.Succeeded
						})
				{
					return new WorkHandlerResult(ProgressState.Succeeded);
				}

				if (DriveNavigationManager.Drives is
						{
						})
				{
					var drives =
							DriveNavigationManager.Drives?.Any() is true
							;

					if (drives is true)
					{
						var count = DriveNavigationManager.Drives.Count;
						Logger.Debug(string.Format(Resources.ReconnectingWasNotSuccessfulButThereAreSomeDrives,
								count));

						return new WorkHandlerResult(ProgressState.Succeeded);
					}
				}

				LogReconnectionFailureAndSleep(trials);

				trials--;
			}

			Logger.Debug(LocalizationProvider.GetTranslation(nameof(Resources.ReconnectBeforeUploadFailed)));

			return new WorkHandlerResult(ProgressState.Succeeded);
		}

		/// <summary>
		/// Only the Agent program stores the port, and only when the saved name differs from "COM"
		/// plus the port number (compared case-insensitively), so Save is skipped when nothing
		/// changes.
		/// </summary>
		private void UpdatePreviouslyAffectedPort(ComPort e)
		{
			if (GlobalInfo.Program != ProgramType.Agent ||
					string.Equals(coreSettings.SerialComPort, $"COM{e.Number}", StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			coreSettings.SerialComPort = $"COM{e.Number}";
			coreSettings.Save();
		}
	}
}
