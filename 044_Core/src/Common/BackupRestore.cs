/*
 * Backs up and restores a drive's files by exchanging private files with it. RunBackup reads a
 * service-set list, writes the chosen service set back, then polls a status file; for each
 * command/group pair that names a sequence and file, it reads that file and adds it to ItemList.
 * RunRestore writes the command-id-1 item (basic) or a list of group/command byte pairs (advanced,
 * through RunAdvancedRestore). It then polls the same kind of status file, writes each file the
 * drive names, and finally reads and parses a restore report. Every read and write goes through
 * ReadFile or WritePrivateFileToMeasurementDrive, and each of those opens and disposes its own
 * DriveFileSystem. Restore, the supported-item query and the cancel writes address the drive
 * through Channel and Node, while RunBackup takes channel and node as arguments.
 */
using Core.Backup;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UffTool;
using UffTool.UffSections;

namespace Core.Common
{
	/// <summary>
	/// Holds the drive address and the items gathered by RunBackup; ItemList keeps growing across
	/// backup runs until Clean is called.
	/// </summary>
	public class BackupRestore : IBackupRestore
	{
		#region fields

		private readonly IBackupFileItemFactory backupFileItemFactory;

		/// <summary>
		/// Passed into every DriveFileSystem this class creates; the first constructor leaves it
		/// null.
		/// </summary>
		private readonly IBluetoothConnection bluetoothConnection;

		private readonly ILocalizationProvider localizationProvider;

		private readonly ICustomLogger logger;

		/// <summary>
		/// Scales every retry and wait limit. ReadFile tries up to five times this value with 200
		/// ms pauses, and the polling loops give up once their wait counter exceeds twice this
		/// value with 500 ms pauses. For example, 10 allows 50 read tries and 21 waits of about
		/// 10.5 s.
		/// </summary>
		private readonly int maxParameterReadTimeFromDrive;

		private readonly IServer server;

		#endregion fields

		#region constructorDeclaration

		/// <summary>
		/// Binds the instance to one drive through Channel and Node, which restore,
		/// GetSupportedItems and the cancel methods use; no Bluetooth connection is stored.
		/// </summary>
		public BackupRestore(IServer server, IBackupFileItemFactory backupFileItemFactory, ICustomLogger logger, ILocalizationProvider localizationProvider, int maxParameterReadTimeFromDrive, byte channel, byte node)
		{
			this.server = server;
			this.backupFileItemFactory = backupFileItemFactory;
			this.logger = logger;
			this.localizationProvider = localizationProvider;
			this.maxParameterReadTimeFromDrive = maxParameterReadTimeFromDrive;
			Channel = channel;
			Node = node;
			ItemList = new List<BackupFileItem>();
		}

		/// <summary>
		/// The form BackupCreator uses: no drive of its own, each run names the channel and node.
		/// </summary>
		public BackupRestore(IServer server, IBackupFileItemFactory backupFileItemFactory, ICustomLogger logger, ILocalizationProvider localizationProvider, int maxParameterReadTimeFromDrive, IBluetoothConnection bluetoothConnection)
		{
			// Channel and Node keep their default 0 here, so methods that use the properties
			// rather than parameters address channel 0, node 0.
			this.server = server;
			this.backupFileItemFactory = backupFileItemFactory;
			this.logger = logger;
			this.localizationProvider = localizationProvider;
			this.maxParameterReadTimeFromDrive = maxParameterReadTimeFromDrive;
			this.bluetoothConnection = bluetoothConnection;
			ItemList = new List<BackupFileItem>();
		}

		#endregion constructorDeclaration

		#region Properties

		public byte Channel { get; private set; }

		public List<BackupFileItem> ItemList { get; private set; }

		public byte Node { get; private set; }

		#endregion Properties

		#region Method

		/// <summary>
		/// Writes an empty private file (null data becomes an empty stream) to the drive at
		/// Channel/Node; the result of the write is not checked.
		/// </summary>
		public void CancelBackupOperation()
		{
			WritePrivateFile(GetString(193054), GetString(193076), null);
		}

		/// <summary>
		/// Same empty write under another file name; the returned text is what the restore paths
		/// hand back as their Canceled message.
		/// </summary>
		public string CancelRestoreOperation()
		{
			WritePrivateFile(GetString(193084), GetString(193076), null);
			return GetString(193110);
		}

		/// <summary>
		/// Cleans the item list.
		/// </summary>
		public void Clean()
		{
			ItemList.Clear();
		}

		/// <summary>
		/// Writes the item with command id 1 and group id 0 to the drive (nothing is written if
		/// none exists, since DownLoadFile ignores null), then reads the supported-file list.
		/// Returns null on cancellation or on a failed read. Cancellation is checked only after the
		/// write.
		/// </summary>
		public List<BackupFileItem> GetSupportedItems(List<BackupFileItem> items, BackgroundWorker worker)
		{
			logger.Info(GetString(193142));
			DownLoadFile(items.FirstOrDefault(item => item.CommandId == 1 && item.GroupId == 0), GetString(193076), GetString(193178), Channel, Node);

			// Check if order execution has been cancelled
			if (worker != null && worker.CancellationPending)
			{
				return null;
			}

			// Request supported file list
			logger.Info(GetString(193206));

			MemoryStream supportedBackupFile = new MemoryStream();
			// The worker is not passed, so cancellation cannot cut the read retries short here.
			if (ReadFile(supportedBackupFile, GetString(193076), GetString(193244), Channel, Node, null))
			{
				bool newFirmware = false;
				// The result holds headers plus only those items the drive lists as supported; all
				// other items are dropped.
				return FilterSupportedItems(supportedBackupFile, ref items, ref newFirmware);
			}

			return null;
		}

		/// <summary>
		/// Returns true with an empty errorText once the drive reports command 0, group 0. It
		/// returns false with a localized errorText on a failed read, a timeout, a truncated status
		/// record or any other exception. A lost connection surfaces from ReadFile as
		/// DriveNotAvailableException and is rethrown.
		/// </summary>
		public bool RunBackup(int channel, int driveNode, BackupServiceSet userSelectedServiceSet, bool backupDrive,
			out string errorText, BackgroundWorker worker = null)
		{
			int waitCycle = 0;
			logger.Info(GetString(193274));
			try
			{
				MemoryStream ms = new MemoryStream();

				if (backupDrive)
				{
					logger.Info(GetString(193306));

					// With backupDrive set, the drive's list of available service sets is read
					// first, and the one to use is chosen from it.
					if (ReadFile(ms, GetString(193076), GetString(193390), (int)channel, driveNode, worker))
					{
						ms.Position = 0;
						byte[] data = new byte[ms.Length];
						ms.Read(data, 0, (int)ms.Length);
						byte serviceSet = 0;
						bool serviceMatch = false;
						// Picks userSelectedServiceSet if any byte in the list equals it;
						// otherwise takes the first byte that is 1, 2 or 3; if neither, it stays
						// 0. Example: list {3,1} with selection 2 gives 3.
						foreach (byte i in data)
						{
							if (i == (byte)userSelectedServiceSet)
							{
								serviceSet = (byte)userSelectedServiceSet;
								serviceMatch = true;
								break;
							}
						}
						if (!serviceMatch)
						{
							foreach (var i in data)
							{
								if (i == 1)
								{
									serviceSet = 1;
									break;
								}
								else if (i == 2)
								{
									serviceSet = 2;
									break;
								}
								else if (i == 3)
								{
									serviceSet = 3;
									break;
								}
							}
						}
						logger.Info(string.Format(GetString(193414), serviceSet));

						//this part should be before supportedfilelist request, because in moonlake we use the service set information while reading part pool files.
						SetBackupServiceSetForBackup((byte)serviceSet, channel, driveNode);
					}
					else
					{
						errorText = localizationProvider.GetTranslation(GetString(193504));
						logger.Info(errorText);
						return false;
					}
				}
				else
				{
					logger.Info(string.Format(GetString(193414), userSelectedServiceSet));
					SetBackupServiceSetForBackup((byte)userSelectedServiceSet, channel, driveNode);
				}

				// Each status read yields a command id and group id byte. 0/0 ends the loop, 0/4
				// means the drive is still preparing, and anything else is followed by two
				// null-terminated strings naming the sequence and the file to fetch.
				while (true)
				{
					try
					{
						//Read a Backup Item
						ms = new MemoryStream();
						logger.Info(GetString(193606));

						if (!ReadFile(ms, GetString(193076), GetString(193664), (int)channel, driveNode, worker))
						{
							errorText = localizationProvider.GetTranslation(GetString(193504));
							logger.Info(errorText);

							return false;
						}

						ms.Position = 0;
						BinaryReader sr = new BinaryReader(ms);
						// A status record shorter than two bytes throws EndOfStreamException,
						// caught below as a failed backup.
						byte commandId = sr.ReadByte(); //Command id
						byte groupId = sr.ReadByte(); //Group id

						logger.Info(string.Format(GetString(193686), commandId, groupId));

						if (commandId == 0 && groupId == 0)
						{
							//Done
							logger.Info(GetString(193750));
							break;
						}
						else if (commandId == 0 && groupId == 4)
						{
							//File generating in progress.. wait a little longer
							logger.Info(GetString(193796) + DateTime.Now.ToString(GetString(193828)));
							// waitCycle is never reset in this loop, so the limit covers all
							// waiting across the whole backup, not each gap between files.
							if (waitCycle > maxParameterReadTimeFromDrive * 2)
							{
								errorText = localizationProvider.GetTranslation(GetString(193858));
								logger.Info(errorText);

								return false;
							}
							else
							{
								Thread.Sleep(500);
								waitCycle++;
							}
						}
						else
						{
							//Get the name by readin the rest of stream
							string sequence = TrimNull(sr);
							string filename = TrimNull(sr);
							logger.Info(GetString(193958) + filename);

							ms = new MemoryStream();
							logger.Info(GetString(193994) + filename + GetString(194024));
							if (!ReadFile(ms, sequence, filename, (int)channel, driveNode, worker))
							{
								errorText = localizationProvider.GetTranslation(GetString(193504));
								logger.Info(errorText);

								return false;
							}

							logger.Info(string.Format(GetString(194050), filename, ms.Length));
							byte[] fileContent = ms.ToArray();
							// The file's full bytes are stored in a new item; ItemList is not
							// cleared first, so earlier runs' items remain.
							BackupFileItem item = backupFileItemFactory.Create(groupId, commandId, filename, fileContent);
							ItemList.Add(item);
						}
					}
					catch (EndOfStreamException)
					{
						errorText = localizationProvider.GetTranslation(GetString(194090));
						logger.Info(errorText);
						return false;
					}
				}
			}
			catch (DriveNotAvailableException)
			{
				// Rethrown unchanged; without this clause the general catch below would turn it
				// into a false return.
				throw;
			}
			catch (Exception ex)
			{
				errorText = localizationProvider.GetTranslation(GetString(194194)) + Environment.NewLine + ex.Message;
				logger.Info(errorText);
				return false;
			}

			errorText = string.Empty;
			return true;
		}

		/// <summary>
		/// Returns a message and a ProgressState. In basic mode it writes the command-id-1 item,
		/// checks that the supported list can be read, sends the start request when restoring all
		/// files, and then serves each file the drive asks for from selectedItems. In advanced mode
		/// with a selection, it delegates to RunAdvancedRestore, waits 10 s and returns the parsed
		/// report; if that report cannot be read, it continues into the basic polling path.
		/// </summary>
		public (string, ProgressState) RunRestore(List<BackupFileItem> backupFileItems, BackgroundWorker worker, List<BackupFileItem> selectedItems, bool advanced)
		{
			int waitCycle = 0;
			StringBuilder details = new StringBuilder();
			bool allFiles = true;
			try
			{
				details.AppendLine(localizationProvider.GetTranslation(GetString(194312)));
				details.AppendLine(GetString(194382));

				// Restore basic = all items are selected
				if (!advanced)
				{
					// allFiles ends up true only in basic mode with a null selection, in which
					// case every backup item counts as selected.
					if (selectedItems == null)
					{
						selectedItems = backupFileItems;
						allFiles = true;
					}
					else
					{
						allFiles = false;
					}
				}
				else
				{
					allFiles = false;
				}

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return (CancelRestoreOperation(), ProgressState.Canceled);
				}

				if (worker != null && worker.WorkerReportsProgress)
				{
					// Progress moves in fixed steps: 5 here, then 60 after the file loop and 80
					// before the report read.
					worker.ReportProgress(5); // progress = 5%
				}

				if (!advanced)
				{
					logger.Info(GetString(194426));
					logger.Info(GetString(193142));
					logger.Info(GetString(194460) + selectedItems.Where(item => item.CommandId == 1).FirstOrDefault()?.FileName + GetString(194568));
					// Only the first item with command id 1 is written, whatever its group id; if
					// there is none, nothing is written.
					DownLoadFile(selectedItems.Where(item => item.CommandId == 1).FirstOrDefault(), GetString(193076), GetString(193178), Channel, Node);
				}
				else
				{
					if (selectedItems == null)
					{
						return (GetString(194576), ProgressState.Succeeded);
					}

					bool success = false;
					// The success flag set by RunAdvancedRestore is not read afterwards; whether
					// the report can be read decides the outcome.
					RunAdvancedRestore(worker, selectedItems, backupFileItems, ref success);
					Thread.Sleep(10000);
					using (MemoryStream ms = new MemoryStream())
					{
						if (ReadFile(ms, GetString(193076), GetString(194618), Channel, Node, null))
						{
							return (ParseRestoreReport(ms), ProgressState.Succeeded);
						}
					}
				}

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return (CancelRestoreOperation(), ProgressState.Canceled);
				}

				// Request supported file list
				logger.Info(GetString(193206));
				// The list's content is not parsed here; only a failed read matters, and it ends
				// the restore as Failed.
				using (MemoryStream ms = new MemoryStream())
				{
					if (!ReadFile(ms, GetString(193076), GetString(193244), Channel, Node, null))
					{
						details.AppendLine(localizationProvider.GetTranslation(GetString(194644)));
						logger.Info(string.Format(GetString(194752), details));
						return (details.ToString(), ProgressState.Failed);
					}
				}

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return (CancelRestoreOperation(), ProgressState.Canceled);
				}

				if (allFiles)
				{
					// Only a full restore writes the two-byte start request; partial selections
					// skip it.
					StartRestore(GetString(193076), GetString(193244));
				}
				while (true)
				{
					using (MemoryStream ms = new MemoryStream())
					{
						// Check if order execution has been cancelled
						if (worker != null && worker.CancellationPending)
						{
							return (CancelRestoreOperation(), ProgressState.Canceled);
						}

						if (ReadFile(ms, GetString(193076), GetString(194762), Channel, Node, null))
						{
							using (BinaryReader sr = new BinaryReader(ms))
							{
								ms.Position = 0;
								byte commandId = sr.ReadByte();
								byte groupId = sr.ReadByte();

								logger.Info(string.Format(GetString(194788), commandId, groupId));

								if (commandId == 0 && groupId == 0)
								{
									logger.Info(GetString(194824));
									break;
								}
								else if (commandId == 0 && groupId == 4)
								{
									// Same limit as in RunBackup, but waitCycle is reset after
									// each served file below, so here it bounds each gap between
									// files.
									if (waitCycle > maxParameterReadTimeFromDrive * 2)
									{
										details.AppendLine(localizationProvider.GetTranslation(GetString(193858)));
										logger.Info(GetString(193796) + DateTime.Now.ToString(GetString(84622), CultureInfo.InvariantCulture));
										return (details.ToString(), ProgressState.Failed);
									}
									else
									{
										Thread.Sleep(500);
										waitCycle++;
									}
								}
								else
								{
									waitCycle = 0;

									//Get the name by reading the rest of stream
									string sequence = TrimNull(sr);
									string filename = TrimNull(sr);
									// The match is by exact file name, taking the first match; a
									// name the drive asks for that is not in selectedItems fails
									// the whole restore.
									BackupFileItem backupItem = GetBackupFileItem(filename, selectedItems);

									if (backupItem != null)
									{
										DownLoadFile(backupItem, sequence, backupItem.FileName, Channel, Node);
									}
									else
									{
										details.AppendLine(localizationProvider.GetTranslation(GetString(194872)) + filename);
										return (details.ToString(), ProgressState.Failed);
									}
								}
							}
						}
						else
						{
							details.AppendLine(localizationProvider.GetTranslation(GetString(193504)));
							logger.Info(string.Format(GetString(194752), details));
							return (details.ToString(), ProgressState.Failed);
						}
					}
				}

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return (CancelRestoreOperation(), ProgressState.Canceled);
				}

				if (worker != null && worker.WorkerReportsProgress)
				{
					worker.ReportProgress(60);
				}

				//Wait for moonlake to send restore report
				Thread.Sleep(10000);

				if (worker != null && worker.WorkerReportsProgress)
				{
					worker.ReportProgress(80);
				}

				using (MemoryStream ms = new MemoryStream())
				{
					// If the report cannot be read, the method falls through and returns Failed
					// with the no-report text.
					if (ReadFile(ms, GetString(193076), GetString(194618), Channel, Node, null))
					{
						return (ParseRestoreReport(ms), ProgressState.Succeeded);
					}
				}
				details.AppendLine(localizationProvider.GetTranslation(GetString(194980)));
				return (details.ToString(), ProgressState.Failed);
			}
			catch (Exception ex)
			{
				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					// An exception raised while cancellation is pending is reported as Canceled
					// rather than Failed.
					return (CancelRestoreOperation(), ProgressState.Canceled);
				}
				details.AppendLine(localizationProvider.GetTranslation(GetString(195082)));
				details.AppendLine(ex.Message);
				logger.Info(string.Format(GetString(194752), details));
				return (details.ToString(), ProgressState.Failed);
			}
		}

		#endregion Method

		#region private methods

		/// <summary>
		/// Formats the id with the format string from GetString(195202), takes its last four
		/// characters as hex and returns their decimal value. For example, if the format yields
		/// "0001ABCD", "ABCD" gives "43981". Fewer than four characters or non-hex text give an
		/// empty string.
		/// </summary>
		protected internal static string GetPhraseId(uint hdrTxtId)
		{
			string hdrTxtIdHex = hdrTxtId.ToString(GetString(195202));
			if (string.IsNullOrEmpty(hdrTxtIdHex) || hdrTxtIdHex.Length < 4)
			{
				return string.Empty;
			}
			if (!uint.TryParse(hdrTxtIdHex.Substring(hdrTxtIdHex.Length - 4), NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture, out uint phrase))
			{
				return string.Empty;
			}

			return phrase.ToString();
		}

		/// <summary>
		/// Returns the first item whose FileName equals the name, or null.
		/// </summary>
		private static BackupFileItem GetBackupFileItem(object filename, List<BackupFileItem> selectedItems)
		{
			string filenameInternal = (string)filename;
			var query = from item in selectedItems
						where item.FileName == filenameInternal
						select item;
			return query.FirstOrDefault();
		}

		/// <summary>
		/// Reads bytes up to a zero byte and maps each byte directly to a char; bytes 'a','b',0
		/// give "ab". If no zero byte remains, ReadByte throws EndOfStreamException.
		/// </summary>
		private static string TrimNull(object reader)
		{
			if (reader == null)
			{
				return string.Empty;
			}
			string result = string.Empty;
			byte b;
			while ((b = ((BinaryReader)reader).ReadByte()) != 0)
			{
				result = string.Concat(result, ((char)b).ToString());
			}
			return result;
		}

		/// <summary>
		/// Looks up a string by numeric id; every file name, sender, log text and translation key
		/// in this class comes from here.
		/// </summary>
		private static string GetString(int id)
		{
			return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}

		/// <summary>
		/// Walks the drive's supported list in order. Each header becomes an item marked not
		/// restorable. Each child becomes one restorable item per backup file with the same command
		/// id and group id, so duplicate files yield duplicate children. Children keep their backup
		/// file name and content and take their display text from the drive's list.
		/// </summary>
		private List<BackupFileItem> FilterSupportedItems(MemoryStream supportedStream, ref List<BackupFileItem> items, ref bool newFirmware)
		{
			List<RestoreItem> supportedItems = ReadRestoreItems(supportedStream);
			List<BackupFileItem> resultItems = new List<BackupFileItem>();

			newFirmware = true;
			foreach (RestoreItem restoreItem in supportedItems)
			{
				if (restoreItem.IsHeader)
				{
					var header = backupFileItemFactory.CreateHeader(restoreItem.CommandId, restoreItem.GroupId, restoreItem.CommandText, restoreItem.CommandText);
					header.RestoreSupported = false;
					resultItems.Add(header);
				}

				if (restoreItem.List != null)
				{
					foreach (RestoreItem list in restoreItem.List)
					{
						foreach (var file in items)
						{
							if (file.CommandId == list.CommandId && file.GroupId == list.GroupId)
							{
								var child = backupFileItemFactory.Create(list.CommandId, list.GroupId, file.FileName, file.Content, list.CommandText, string.Empty, false);
								child.RestoreSupported = true;
								child.IsSingleRestoreItem = list.SelectionType == SelectionType.Single;
								resultItems.Add(child);
							}
						}
					}
				}
			}
			return resultItems;
		}

		/// <summary>
		/// Expects a skipped uint32, a uint32 entry count, then entries of a uint32 text id and a
		/// uint16 type. Type 0 is a header followed by a uint16 child count and 8-byte children.
		/// Other types carry a group byte and a command byte. The count includes children: count 5
		/// with one two-child header and two plain entries reads i=0, children bring i to 2, then 3
		/// and 4.
		/// </summary>
		private List<RestoreItem> ReadRestoreItems(Stream stream)
		{
			List<RestoreItem> items = new List<RestoreItem>();

			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			reader.ReadUInt32();
			uint itemcount = reader.ReadUInt32();
			for (int i = 0; i < itemcount; i++)
			{
				uint hdrTxtId = reader.ReadUInt32();
				ushort nextItemType = reader.ReadUInt16();

				if (nextItemType == 0)
				{
					ushort childCount = reader.ReadUInt16();
					RestoreItem header = new RestoreItem((SelectionType)nextItemType);
					// Display texts come from the server for Channel/Node by the text id read from
					// the stream.
					string HeaderTitle = server.GetText((int)Channel, (int)Node, hdrTxtId);
					header.CommandText = HeaderTitle;
					header.IsHeader = true;

					// A header whose phrase id equals GetString(195210) has its children skipped
					// (8 bytes each) and is not added to the result at all.
					if (GetPhraseId(hdrTxtId).Equals(GetString(195210)))
					{
						reader.ReadBytes(8 * childCount);
						i += childCount;
					}
					else
					{
						for (int j = 0; j < childCount; j++)
						{
							hdrTxtId = reader.ReadUInt32();
							SelectionType childType = (SelectionType)reader.ReadUInt16();
							string itemDescriptor = server.GetText((int)Channel, (int)Node, hdrTxtId);
							byte groupId = reader.ReadByte();
							byte commandId = reader.ReadByte();
							header.AddListItem(commandId, groupId, childType, itemDescriptor);
							i++;
						}
						items.Add(header);
					}
				}
				else
				{
					string title = server.GetText((int)Channel, (int)Node, hdrTxtId);
					// Initializer assignments run in textual order, so the group byte is read
					// before the command byte, matching the stream layout.
					RestoreItem item = new RestoreItem((SelectionType)nextItemType)
					{
						GroupId = reader.ReadByte(),
						CommandId = reader.ReadByte(),
						CommandText = title
					};
					items.Add(item);
				}
			}
			return items;
		}

		/// <summary>
		/// Creates a fresh DriveFileSystem and retries the read with 200 ms pauses. It stops early
		/// and returns false on cancellation, or when a failed attempt left data in the stream.
		/// Failures other than cancellation then check the connection and throw
		/// DriveNotAvailableException if the drive is gone; otherwise they return false.
		/// </summary>
		private bool ReadFile(Stream stream, string sender, string filename, int channel, int driveNode, BackgroundWorker worker = null)
		{
			DriveFileSystem ftp = null;
			try
			{
				int tryCount = 0;

				ftp = new DriveFileSystem(server, logger, bluetoothConnection);
				do
				{
					if (ftp.ReadFile(stream, filename, channel, driveNode, sender))
					{
						return true;
					}
					tryCount++;
					Thread.Sleep(200);
					if (worker != null && worker.WorkerSupportsCancellation && worker.CancellationPending)
					{
						return false;
					}
					if (stream.Length != 0)
					{
						break;
					}
				}
				while (tryCount < maxParameterReadTimeFromDrive * 5);
			}
			finally
			{
				if (ftp != null)
				{
					ftp.Dispose();
				}
			}

			if (!server.IsConnected((int)channel, driveNode))
			{
				throw new Core.Lib.BaseClass.DriveNotAvailableException((int)channel, driveNode, GetString(51588));
			}
			return false;
		}

		/// <summary>
		/// Writes the item's Content to the drive under the given file name and sequence; a null
		/// item is silently ignored.
		/// </summary>
		private void DownLoadFile(BackupFileItem item, string sequence, string filename, int channel, int drivenode)
		{
			if (item == null)
			{
				return;
			}
			WritePrivateFileToMeasurementDrive(filename, sequence, channel, drivenode, item.Content);
		}

		/// <summary>
		/// Returns a single success text when every section is a restore report with outcome 0.
		/// Otherwise it returns the header lines followed by one entry per problem. An empty stream
		/// or a failed deserialization produces the no-report text.
		/// </summary>
		private string ParseRestoreReport(MemoryStream stream)
		{
			bool ok = true;
			int size = 0;
			StringBuilder otherResult = new StringBuilder();
			string restoreDetails = string.Empty;
			stream.Position = 0;

			otherResult.AppendLine(localizationProvider.GetTranslation(GetString(194312)));
			otherResult.AppendLine(GetString(194382));
			logger.Info(GetString(195220));

			if (stream.Length == 0)
			{
				otherResult.AppendLine(localizationProvider.GetTranslation(GetString(194980)));
				return otherResult.ToString();
			}

			UffContainer container = new UffContainer();
			List<UFFBase> backupItems = null;
			try
			{
				backupItems = container.DeSerialize(stream, false);
			}
			catch
			{
				otherResult.AppendLine(localizationProvider.GetTranslation(GetString(194980)));
				otherResult.AppendLine(GetString(195270));
				ok = false;
			}

			if (ok)
			{
				foreach (UFFBase item in backupItems)
				{
					switch (item.SectionType)
					{
						case eUFFSectionType.UFFSEC_RESTORE_REPORT:
							UffRestoreReport reportItem = item as UffRestoreReport;
							if (reportItem.Header.ActivityOutcome != 0)
							{
								// Builds a fragment from the failed entry's group and index,
								// framed by separator strings from GetString.
								restoreDetails = string.Concat(new string[]
								{
									GetString(4438),
									reportItem.Group.ToString(),
									GetString(35316),
									reportItem.Index.ToString(),
									GetString(4444)
								});
								otherResult.AppendLine($"{localizationProvider.GetTranslation(GetString(195306))}{restoreDetails}");
								otherResult.AppendLine(reportItem.NodeInfo);
								otherResult.AppendLine(GetString(195270));
								ok = false;
							}
							break;

						default:
							otherResult.AppendLine(localizationProvider.GetTranslation(GetString(195422)));
							ok = false;
							break;
					}

					size++;
				}
			}

			if (ok)
			{
				logger.Info(GetString(195540));
				return (localizationProvider.GetTranslation(GetString(195578)));
			}
			else
			{
				return (otherResult.ToString());
			}
		}

		/// <summary>
		/// Sends the selection as group/command byte pairs, then polls and writes each requested
		/// file. It returns an empty string with success true when done, or an error or cancel text
		/// with success false. Requested names are looked up in backupFileItems, the full set, not
		/// only in the selection.
		/// </summary>
		private string RunAdvancedRestore(BackgroundWorker worker, List<BackupFileItem> selectedItems, List<BackupFileItem> backupFileItems, ref bool success)
		{
			int waitCycle = 0;
			StringBuilder details = new StringBuilder();
			List<BackupFileItem> items = selectedItems;
			MemoryStream ms = new MemoryStream();
			success = true;
			try
			{
				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return CancelRestoreOperation();
				}

				logger.Info(GetString(195650));
				ms.Position = 0;
				List<RestoreItem> restoreItems = new List<RestoreItem>();
				foreach (BackupFileItem item in items)
				{
					try
					{
						RestoreItem restoreItem = new RestoreItem(SelectionType.Single)
						{
							CommandId = Convert.ToByte(item.CommandId),
							GroupId = Convert.ToByte(item.GroupId)
						};
						restoreItems.Add(restoreItem);
					}
					catch
					{
						// items whose ids do not fit into a byte are skipped
					}
				}

				// Two bytes per item, group first: items (group 2, command 5) and (group 3,
				// command 1) give {2,5,3,1}.
				byte[] selection = new byte[restoreItems.Count * 2];
				int index = 0;
				foreach (RestoreItem restoreItem in restoreItems)
				{
					selection[index++] = restoreItem.GroupId;
					selection[index++] = restoreItem.CommandId;
				}

				logger.Info(GetString(195700));
				// The selection goes under the same file name the supported list is read from,
				// with the same sender.
				WritePrivateFile(GetString(193244), GetString(193076), selection);

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					success = false;
					return CancelRestoreOperation();
				}

				while (true)
				{
					ms = new MemoryStream();

					// Check if order execution has been cancelled
					if (worker != null && worker.CancellationPending)
					{
						success = false;
						return CancelRestoreOperation();
					}

					if (!ReadFile(ms, GetString(193076), GetString(194762), Channel, Node, null))
					{
						details.AppendLine(localizationProvider.GetTranslation(GetString(193504)));
						logger.Info(string.Format(GetString(194752), details));
						success = false;
						return details.ToString();
					}

					ms.Position = 0;
					BinaryReader sr = new BinaryReader(ms);
					byte commandId = sr.ReadByte();
					byte groupId = sr.ReadByte();

					logger.Info(string.Format(GetString(194788), commandId, groupId));

					if (commandId == 0 && groupId == 0)
					{
						logger.Info(GetString(195738));
						break;
					}
					else if (commandId == 0 && groupId == 4)
					{
						logger.Info(GetString(195788));
						if (waitCycle > maxParameterReadTimeFromDrive * 2)
						{
							details.AppendLine(localizationProvider.GetTranslation(GetString(193858)));
							logger.Info(GetString(193796) + DateTime.Now.ToString(GetString(193828)) + GetString(4148));
							success = false;
							return details.ToString();
						}
						Thread.Sleep(500);
						waitCycle++;
					}
					else
					{
						waitCycle = 0;

						//Get the name by reading the rest of stream
						string sequence = TrimNull(sr);
						string filename = TrimNull(sr);
						BackupFileItem backupItem = GetBackupFileItem(filename, backupFileItems);
						if (backupItem == null)
						{
							details.AppendLine(localizationProvider.GetTranslation(GetString(194872)) + filename);
							success = false;
							return details.ToString();
						}

						logger.Info(GetString(195830));
						DownLoadFile(backupItem, sequence, backupItem.FileName, Channel, Node);
					}
				}

				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					success = false;
					return CancelRestoreOperation();
				}

				return "";
			}
			catch (Exception ex)
			{
				// Check if order execution has been cancelled
				if (worker != null && worker.CancellationPending)
				{
					return CancelRestoreOperation();
				}
				details.AppendLine(localizationProvider.GetTranslation(GetString(195082)));
				details.AppendLine(ex.Message);
				logger.Info(string.Format(GetString(194752), details));
				success = false;
				return details.ToString();
			}
		}

		/// <summary>
		/// Writes a one-byte file holding the service set to the given channel and node; the write
		/// disposes the stream.
		/// </summary>
		private void SetBackupServiceSetForBackup(byte serviceSet, int channel, int driveNode)
		{
			logger.Info(string.Format(GetString(195864), serviceSet));
			MemoryStream memoryStream = new MemoryStream();

			memoryStream.WriteByte(serviceSet);
			//set backup service level on backup restore process
			WritePrivateFileToMeasurementDrive(memoryStream, GetString(195940), GetString(193076), channel, driveNode);
		}

		/// <summary>
		/// Writes the fixed two bytes 0 and 3 to the drive at Channel/Node.
		/// </summary>
		private void StartRestore(string sender, string filename)
		{
			byte[] data = new byte[2];
			data[0] = 0;
			data[1] = 3;
			WritePrivateFile(filename, sender, data);
		}

		/// <summary>
		/// Addresses the drive through Channel and Node rather than parameters.
		/// </summary>
		private bool WritePrivateFile(string filename, string sender, byte[] data)
		{
			return WritePrivateFileToMeasurementDrive(filename, sender, Channel, Node, data);
		}

		private bool WritePrivateFileToMeasurementDrive(string filename, string sender, int channel, int driveNode, byte[] data)
		{
			// Null data becomes an empty stream, so an empty file is written rather than an
			// exception raised.
			MemoryStream stream = data == null ? new MemoryStream() : new MemoryStream(data);
			return WritePrivateFileToMeasurementDrive(stream, filename, sender, channel, driveNode);
		}

		/// <summary>
		/// Opens a DriveFileSystem for one write and returns its result. The finally block disposes
		/// both it and the caller's stream, so callers must not use the stream after this call.
		/// </summary>
		private bool WritePrivateFileToMeasurementDrive(MemoryStream stream, string filename, string sender, int channel, int driveNode)
		{
			logger.Info(string.Format(GetString(195968), new object[]
			{
			filename,
			sender,
			channel,
			driveNode
			}));
			MemoryStream memoryStream = stream;

			DriveFileSystem ftp = null;
			try
			{
				ftp = new DriveFileSystem(server, logger, bluetoothConnection);
				return ftp.WriteFile(stream, 0, filename, channel, driveNode, sender);
			}

			finally
			{
				if (ftp != null)
				{
					ftp.Dispose();
				}
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
		}
		#endregion private methods
	}
}
