/*
 * Handles the cloud firmware download flow for the firmware update view model. A long-running
 * process start hides the drive loader view and raises the in-progress flag, and a completed
 * download copies the chosen zip into the loader directory on the drive, removes local copies and
 * may start an upload. Helpers read zip entries, write dump files, copy embedded resources and
 * copy package chunks into a callback. UpdateCloudFirmware subscribes the language handler that
 * Dispose removes, and SelectedItem and DriveViewModel supply the shared state.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.LongRunningProcess;
using Core.Lib.UnicosLoader.Models;
using Core.Modules.HelpAbout.ViewModel;
using FirmwareManager.Common;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.ViewModels;
using FirmwareManager.FirmwareLoader.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{

    public partial class FirmwareUpdateCloudViewModel : Core.Lib.ViewModel.BaseViewModel,IFirmwareUpdateCloudViewModel
	{
		/// <summary>
		/// Does nothing unless DriveViewModel is a DriveFirmwareLoaderViewModel; otherwise it hides
		/// that view and activates its parent tab selector.
		/// </summary>
		internal void OnFirmwareDownloadStarted(IdentifiableEventArgs e)
		{
			if (DriveViewModel is DriveFirmwareLoaderViewModel dvm)
			{
				dvm.IsAcive = false;
				// IsDownloadInProgress is set on the type, so every DriveFirmwareLoaderViewModel
				// sees the same flag.
				DriveFirmwareLoaderViewModel.IsDownloadInProgress = true;
				if (dvm.ParentViewModel is FirmwareLoaderTabSelectorViewModel ftm)
				{
					ftm.IsActive = true;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Removes one of the subscriptions added by UpdateCloudFirmware.
			ihSpWXPQ6C.LanguageChanging -= CloudFirmwareUpdate_LanguageChanging;
			if (EventAggregator != null)
			{
				EventAggregator.GetEvent<LongRunningProcessStarted>().Unsubscribe(OnFirmwareDownloadStarted);
				EventAggregator.GetEvent<LongRunningProcessEnded>().Unsubscribe(OnFirmwareDownloadEnded);
			}
		}

		/// <summary>
		/// Both arguments must really be byte[] and string, or the casts throw
		/// InvalidCastException.
		/// </summary>
		private static void SaveRecordFile(object file, object fileName)
		{
			string filePath = "";
            filePath = Path.Combine(CommonExtensions.GetAssemblyTitle(), Constants.DUMP_FILE);
            if (Directory.Exists(filePath))
            {
                // The dump folder is deleted recursively and recreated, so only the newest written
                // file remains in it.
                Directory.Delete(filePath, true);
            }
            Directory.CreateDirectory(filePath);
            using (Stream securedRecordFile = File.Create(Path.Combine(filePath, (string)fileName)))
            {
                securedRecordFile.Write((byte[])file, 0, ((byte[])file).Length);
            }
        }

		/// <summary>
		/// Returns the first entry whose name contains fileName as a substring, so "a.bin" also
		/// matches "data.bin"; with no match the result is (null, null).
		/// </summary>
		static (byte[] Content, string FullName) TryGetFileContentFromZip(object bytes, object fileName)
		{
			using (var archive = new ZipArchive(new MemoryStream((byte[])bytes)))
			{
				foreach (var entry in archive.Entries)
				{
					if (entry.Name.Contains((string)fileName))
					{
						using (var reader = new BinaryReader(entry.Open()))
						{
															// entry.Length is the uncompressed size, so the
															// whole entry is read.
															return (reader.ReadBytes((int)entry.Length), entry.Name);
						}
					}
				}
			}

			return (null, null);
		}

		private void FirmwareUpdateCloudViewModel_LongRunningProcessEnded_temp(FileSelectorViewModel fileSelector, FirmwareLoaderTabSelectorViewModel fwTabVM)
		{
			fileSelector.IsAcive = false;
			// The end event is tagged as coming from the HelpAbout module.
			EventAggregator.GetEvent<LongRunningProcessEnded>().Publish(new IdentifiableEventArgs(CallerModule.HelpAboutModule));
			fwTabVM.Progress = 0;
			fwTabVM.IsActive = true;
		}
		
		private void ExtractRecordFile(string resourceNamespace, string savedFilePath, string resourceFolder, string fileName)
		{
			try
			{
				Logger.WriteLog("Dump");
				// The resource name is namespace, optional folder and file joined by dots, e.g.
				// ("Res", path, "Fw", "a.bin") gives "Res.Fw.a.bin", and an empty folder gives
				// "Res.a.bin".
				using (var securedRecordFile = Assembly.Load("FirmwareManager").GetManifestResourceStream(resourceNamespace + "." + (string.IsNullOrEmpty(resourceFolder) ? "" : resourceFolder + ".") + fileName))
				using (var biredr = new BinaryReader(securedRecordFile))
				using (var securedRecordFile_temp = new FileStream(savedFilePath + "\\" + fileName, FileMode.Create))
				using (var writer = new BinaryWriter(securedRecordFile_temp))
				{
					writer.Write(biredr.ReadBytes((int)securedRecordFile.Length));
				};
			}
			catch (Exception ex)
			{
				// Any failure, including a missing resource, is logged here and not rethrown.
				Logger.WriteLog("Failed to fetch info from LoaderPackageInfo.json" + ex);
			}

		}

		/// <summary>
		/// Returns the same chunkBytes array it filled; the callbacks' bool results are ignored.
		/// </summary>
		private byte[] ChunkCopy(byte[] packageBytes, int srcOffset, byte[] chunkBytes, int chunkOffset, int chunkLength, Func<byte[], bool> importFileProcessing = null, Func<byte[], byte[], string, bool> loadDriveProcessing = null, string savedfilePath = null, byte[] savedFilePathBytes = null)
		{
			try
			{
				Array.Copy(packageBytes, srcOffset, chunkBytes, chunkOffset, chunkLength);
				// A non-empty savedfilePath selects loadDriveProcessing, otherwise
				// importFileProcessing runs, so the matching delegate must be supplied or a
				// NullReferenceException follows.
				if (!string.IsNullOrEmpty(savedfilePath))
				{
										loadDriveProcessing(chunkBytes, savedFilePathBytes, savedfilePath);
				}
				else
				{
					importFileProcessing(chunkBytes);
				}
				return chunkBytes;
			}
			catch (Exception ex)
			{
				Logger.Error("copy error " + ex.Message);
				// Range errors from Array.Copy and callback failures all surface as
				// ArgumentException.
				throw new ArgumentException("copy error " + ex.Message);
			}
		}

		private void CloudFirmwareUpdate_LanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
		{
			// Reloads the list so its texts follow the new language.
			LoadCloudFirmwares();
		}

		private void OnCloudFirmwareDownloadCompleted(IdentifiableEventArgs e)
		{
			// Nothing runs while EPlHTnxHn7 is null or empty.
			if (!string.IsNullOrEmpty(EPlHTnxHn7))
			{
				try
				{
					Logger.Info("Dump");

					var driveFirmwareVM = DriveViewModel as DriveFirmwareLoaderViewModel;

					// The name is Code, then SAVED_FIRMWARES_PATH, then Version, trimmed, then
					// ".zip"; the source path appends that text directly to the assembly title
					// with no separator.
					var firmwareFileName = (SelectedItem?.Code + Constants.SAVED_FIRMWARES_PATH + SelectedItem?.Version).Trim() + ".zip";
					var sourceFilePath = CommonExtensions.GetAssemblyTitle() + (SelectedItem?.Code + Constants.SAVED_FIRMWARES_PATH + SelectedItem?.Version).Trim() + ".zip";
					var targetFilePath = Path.Combine(SettingsViewModel?.MDrive + Constants.LOADER_DIRECTORY, firmwareFileName).Trim();

					// SelectedItem is dereferenced without a null check here, so a null selection
					// throws and is logged by the catch below.
					if (bool.TryParse(SelectedItem.IsDownloadable, out bool isDownloadable))
					{
						// Copies only when IsDownloadable parses as true; text that does not parse
						// neither copies nor logs.
						if (isDownloadable)
						{
							File.Copy(sourceFilePath, targetFilePath, true);
						}
						else
						{
							Logger.Info($"Found device of {firmwareFileName} type selectedItem.IsDownloadable:{SelectedItem?.IsDownloadable}");
						}
					}

					// This is the same path as sourceFilePath, so the local zip is removed after
					// the copy.
					var savedFilePath = CommonExtensions.GetAssemblyTitle() + firmwareFileName;
					if (File.Exists(savedFilePath))
					{
						File.Delete(savedFilePath);
					}
					File.Delete(EPlHTnxHn7 + "\\" + ojCHfUurIl);

					var uploadingVM = driveFirmwareVM.ProcessViewModel as DriveUploadingProcessViewModel;
					var dev = DriveService.GetAllConnectedDrives().FirstOrDefault(u => u.Drive == driveFirmwareVM.SelectedDrive);
					var processorType = dev?.GetDevInfo(DevInfoCode.ProcessorType);
					// Without a matching connected drive or a processor type value the method
					// returns before any upload.
					if (processorType == null) { return; }
					if (processorType.Value == null) { return; }
					// The upload is restarted only for drives reporting processor type "Unknown".
					if (processorType.Value.ToString().Equals("Unknown"))
					{
						uploadingVM.OnDownloadFirmwareButtonClicked(dev, uploadingVM.FirmwarePath);
					}
				}
				catch (Exception ex)
				{
					Logger.WriteLog("Failed to dump :" + ex);
				}
			}
		}

		private void UpdateCloudFirmware()
		{
			LoadCloudFirmwares();
			// Calling this twice subscribes twice, making each language change reload the list
			// twice.
			ihSpWXPQ6C.LanguageChanging += CloudFirmwareUpdate_LanguageChanging;
			IsFirmwaresAvailable = false;
			IsCloudSelectButtonEnabled = false;
		}

		/// <summary>
		/// ElfFirmwareSha256 holds "Name\Version" from SelectedItem; if selector.Model is not a
		/// PackageSelectorModel, the "as" cast yields null and the assignment throws
		/// NullReferenceException.
		/// </summary>
		private void UpdatePackage(PackageSelectorViewModel selector,PackageDetailsViewModel packageDetailsViewModel)
		{
			var packageInfo = new LpPackageInfo()
			{
				ElfFirmwarePath = Constants.UNICOS_FIRMWARE_ZIP,
				DeviceType = string.Empty,
				Name = SelectedItem?.Name,
				Version = new Version(),
				AlternateVersionStrings = string.Empty,
				ElfFirmwareSha256 = $"{SelectedItem?.Name}\\{SelectedItem?.Version}",
				SupportsFullEraseFirmware = true,

				SoftwareSets = new List<SoftwareSetInfo> {
				new SoftwareSetInfo()
				{
					Description = "Check for The update",
					IsMdaFirmware = true,
					IsElfFirmware = true,
					MinUssrVersion = 25
				}
			},
				SupportedDriveNames = new List<string>()
			};

			(selector.Model as PackageSelectorModel).FirmwareUploadInput = new FirmwareUploadInput(packageInfo, "");
			packageDetailsViewModel.Package = selector.Model.FirmwareUploadInput?.PackageInfo;
		}
	}
}
