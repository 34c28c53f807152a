/*
 * Narrows a list of drives down to one drive and its serial port for a firmware upload.
 * SelectDrive first keeps the drives for which the serial port provider returns a valid port. It
 * then keeps those whose source type is the serial data-source type. If either filter leaves
 * nothing, it shows an OK dialog and returns a null drive with ComPort.Empty. A single remaining
 * drive is taken directly, while several are offered in a selection dialog. The class owns the
 * serial port provider: it queries it during selection, and Dispose disposes it and sets the field
 * to null.
 */
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserControls.SelectItemWindowServices;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using UiDrive = Core.Lib.Interface.IUiDrive;

namespace FirmwareManager.FirmwareUpload
{
	internal class FirmwareUploadDriveSelector : IFirmwareUploadDriveSelector
	{
		private readonly ILocalizationProvider localizationProvider;
		private readonly IMessageWindowService messageWindowService;
		private readonly ISelectItemWindowService selectItemWindowService;
		private bool disposedValue;
		/// <summary>
		/// Not readonly because Dispose sets it to null after disposing it.
		/// </summary>
		private ISerialPortProvider serialPortProvider;

		[SuppressMessage("Style", "IDE0290:Primärkonstruktor verwenden", Justification = "<Ausstehend>")]
		public FirmwareUploadDriveSelector(ISelectItemWindowService selectItemWindowService,
				IMessageWindowService messageWindowService,
				ILocalizationProvider localizationProvider,
				ISerialPortProvider serialPortProvider)
		{
			this.selectItemWindowService = selectItemWindowService;

			this.localizationProvider = localizationProvider;
			this.messageWindowService = messageWindowService;

			this.serialPortProvider = serialPortProvider;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
		}

		/// <summary>
		/// Returns (null, ComPort.Empty) for a null list, when no drive passes both filters, or
		/// when nothing is chosen; otherwise it returns the drive with a port looked up again from
		/// the provider. The owner window is only passed to the multi-drive selection dialog.
		/// </summary>
		public (UiDrive, ComPort) SelectDrive([AllowNull] List<UiDrive> drives, [AllowNull] Window owner)
		{
			if (drives is null)
			{
				return (null, ComPort.Empty);
			}

			// The port is looked up per drive here and again in GetDriveAndSerialPort, so the
			// provider is queried twice for the returned drive.
			var validDrives = drives.Where(e => IsConnected(e)).ToList();

			if (validDrives.Count == 0)
			{
				messageWindowService.ShowDialog(type: DialogType.General,
						config: new DialogConfiguration(
								title: localizationProvider.GetTranslation(nameof(Resources.NoSelectableDrivesFoundHeader)),
								message:
										localizationProvider.GetTranslation(nameof(Resources.HeaderUploadFirmware))?.ToUpper(
												CultureInfo.InvariantCulture),
								dialogGuid: new Guid("{368CDF3D-282A-4616-AA0E-B029D40BFB77}"),
								MessageBoxButton.OK));

				return (null, ComPort.Empty);
			}

			var driveArray = validDrives.Where(e => MediaFilesAreSerialDevices(e))
					.ToList();

			if (driveArray.Count == 0)
			{
				var message = localizationProvider.GetTranslation(nameof(Resources.NoConnectedSerialDevicesFoundMessage));

				messageWindowService.ShowDialog(type: DialogType.General,
						config: new DialogConfiguration(
								title: message,
								message:
										localizationProvider.GetTranslation(nameof(Resources.HeaderUploadFirmware))?.ToUpper(
												CultureInfo.InvariantCulture),
								dialogGuid: new Guid("{85CF8AEB-9494-43E8-BA5F-D188C0540B77}"),
								MessageBoxButton.OK));

				return (null, ComPort.Empty);
			}

			// With exactly one candidate, no dialog is shown.
			if (driveArray.Count == 1)
			{
				return GetDriveAndSerialPort(driveArray.FirstOrDefault());
			}

			// Each item displays the drive's Name and carries the drive itself as its value, which
			// is cast back to UiDrive below.
			var items = driveArray.Select(x => new SelectableItem(x.Name, x)).ToList();

			var selectedItem =
					selectItemWindowService.ShowDialog(items, dialogTitle: nameof(Resources.HeaderSelectDevice), owner: owner);

			// An Empty result means no item was chosen.
			if (selectedItem == SelectableItem.Empty)
			{
				return (null, ComPort.Empty);
			}

			return GetDriveAndSerialPort(selectedItem.Value as UiDrive);
		}

		/// <summary>
		/// The disposedValue guard means repeated calls dispose the provider only once; with
		/// disposing false, only the flag is set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (serialPortProvider is not null)
					{
						serialPortProvider.Dispose();
						serialPortProvider = null;
					}
				}

				disposedValue = true;
			}
		}

		private (UiDrive, ComPort) GetDriveAndSerialPort(UiDrive e)
		{
			return (e, serialPortProvider.GetSerialPort(e));
		}

		private bool IsConnected(UiDrive e)
		{
			return serialPortProvider.GetSerialPort(e).IsValid;
		}

		/// <summary>
		/// True only for drives whose properties report the serial data-source type; other source
		/// types are dropped even if a valid port was found for them.
		/// </summary>
		private bool MediaFilesAreSerialDevices(UiDrive e)
		{
			if (e.DriveProperties.SourceType != Core.Lib.BaseClass.DataSourceType.LandavikSerial)
			{
				return false;
			}

			return true;
		}
	}
}
