/*
 * Reads offline-drive zip archives and builds names for offline drives. IsOfflineDriveSupported
 * looks for the parameter backup entry and copies it into memory. From that backup it takes the
 * UFF macro, then reads the offline info XML entry. It passes the family, software and variant
 * from that XML to the offline drive selector to find a matching description file. The class also
 * keeps one static window manager for callers to set and read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Core.Backup;
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Constants;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Utils;
using Ionic.Zip;
using Unity;

namespace Core.Modules.OfflineModules
{
	public static class OfflineDriveHelper
	{
		/// <summary>
		/// Builds "Name.Channel.DriveNode" and leaves out the name and its dot when the name is
		/// empty; for example, an empty name, channel 2 and node 5 give "2.5".
		/// </summary>
		public static string GetOfflineName(IOpcDrive drive)
		{
			StringBuilder sb = new StringBuilder();
			if (!String.IsNullOrEmpty(drive.Name))
			{
				sb.Append(drive.Name);
				sb.Append(".");
			}
			sb.Append(drive.Channel);
			sb.Append(".");
			sb.Append(drive.DriveNode);

			return (sb.ToString());
		}

		/// <summary>
		/// Check if the offlinedrive is supported.
		/// </summary>
		public static bool IsOfflineDriveSupported(string filepath, ref OfflineDriveItemRef driveIdentification, out MemoryStream streamMacroUFF, out MemoryStream streamParBackup)
		{
			bool retVal;
			OfflineDriveItemRef odrv = null;
			MemoryStream msBackup;

			retVal = false;

			streamMacroUFF = null;
			streamParBackup = null;

			// An empty path returns false, clears the identification and leaves both streams null.
			if (String.IsNullOrEmpty(filepath))
			{
				driveIdentification = null;
				return (retVal);
			}

			try
			{
				bool bParBackup = false;
				using (ZipFile zipFile = ZipFile.Read(filepath))
				{
					// Stops at the first entry whose name ends with the backup name; the stream is
					// rewound so the backup reader starts from its first byte.
					foreach (ZipEntry entry in zipFile.Entries)
					{
						if (entry.FileName.EndsWith(Constants.PAR_BACKUP_OD_NAME))
						{
							msBackup = new MemoryStream();
							entry.Extract(msBackup);
							msBackup.Seek(0, SeekOrigin.Begin);
							streamParBackup = msBackup;
							bParBackup = true;
						}

						if (bParBackup)
						{
							retVal = true;
							break;
						}
					}

					if ((bParBackup) &&
					    (streamParBackup != null))
					{
						var backupSessions = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>().ReadFromBinaryStream(streamParBackup);

						foreach (Core.Backup.BackupFileItem backupFileItem in backupSessions)
						{
							// The first UFF-group item with command id 1 becomes the macro stream;
							// if no item matches, the stream stays null.
							if (backupFileItem.GroupId == (uint) BackupGroups.UFF)
							{
								if (backupFileItem.CommandId == 1)
								{
									streamMacroUFF = new MemoryStream(backupFileItem.Content);
									break;
								}
							}
						}
					}

					// Support needs the backup entry, the offline info entry and a matching
					// description file; if any of them is missing, or any step throws, the result
					// is false.
					if (retVal == true)
					{
						//
						// ParBackup is supported! Go on
						//
						ZipEntry entrySrc = null;
						foreach (ZipEntry entry in zipFile.Entries)
						{
							if (entry.FileName == Constants.OFFLINE_INFO)
							{
								entrySrc = entry;
								break;
							}
						}

						if (entrySrc != null)
						{
							MemoryStream ms = new MemoryStream();
							try
							{
								OfflineDriveInfo original = new OfflineDriveInfo();
								XmlSerializer xs = new XmlSerializer(original.GetType());
								entrySrc.Extract(ms);
								ms.Seek(0, SeekOrigin.Begin);
								original = (OfflineDriveInfo) xs.Deserialize(ms);

								//
								// Until now: Got OfflineInfo out of the file
								//

								OfflineDriveSelector.Instance.InitalizeContainer();
								OfflineDriveSelector.Instance.ListAvailableDescriptions();
								// An empty file reference means no installed description matches
								// this family, software and variant.
								var fileRef = OfflineDriveSelector.Instance.FindOfflineFileRef(original.Family, original.Software, original.Variant);

								if (!String.IsNullOrEmpty(fileRef))
								{
									odrv = new OfflineDriveItemRef
									{
										Family = new CompareItem { version = original.Family },
										Software = new CompareItem { version = original.Software },
										Variant = new CompareItem { version = original.Variant },
										FileRef = fileRef
									};

									retVal = true;
								}
								else
								{
									retVal = false;
								}
							}
							catch (Exception ex)
							{
								Logger.Instance.Error("Error while reading id files from OfflineDrive! " + ex.Message);
								retVal = false;
							}
							finally
							{
								if (ms != null)
								{
									ms.Close();
								}
							}
						}
						else
						{
							retVal = false;
						}
					}
				}

				// The found reference is returned only when the caller passed in a non-null
				// reference; in every other case the argument is set to null.
				if (retVal && driveIdentification != null)
				{
					driveIdentification = odrv;
				}
				else
				{
					driveIdentification = null;
				}
			}
			catch (Exception ex)
			{
				// Archive errors are logged and give false, but streams that were already
				// extracted stay set.
				Logger.Instance.Error("Error while reading OfflineDrive! " + ex.Message);
				retVal = false;
			}

			return (retVal);
		}

		/// <summary>
		/// Null until SetWindowManager is called.
		/// </summary>
		private static IWindowManager windowManager;

		public static void SetWindowManager(IWindowManager winMgr)
		{
			windowManager = winMgr;
		}

		public static IWindowManager GetWindowManager()
		{
			return windowManager;
		}

		public static string OfflineDriveRegisterName(OfflineDriveItemRef driveInfo)
		{
			string strRegName;

			// A null drive reference gives a null name.
			if (driveInfo == null)
			{
				strRegName = null;
			}
			else
			{
				// The suffix is one more than the current drive count; for example, family A,
				// software B, variant C and a count of 2 give "A__B__C#$%.3", followed by the
				// single-register extension.
				var connectionId = OfflineDriveSelector.Instance.Server.GetDriveCount();
				var regName = new StringBuilder();

				regName.Append(driveInfo.Family.version);
				regName.Append("__");
				regName.Append(driveInfo.Software.version);
				regName.Append("__");
				regName.Append(driveInfo.Variant.version);
				regName.Append("#$%.");
				regName.Append((connectionId + 1).ToString());
				regName.Append(Constants.OFFLINE_DRIVE_EXTENSION_REG_SINGLE);

				strRegName = regName.ToString();
			}

			return strRegName;
		}

	}

	/// <summary>
	/// Groups of the items of a drive backup; the UFF group holds the macro file.
	/// </summary>
	internal enum BackupGroups
	{
		UFF = 1
	}
}

