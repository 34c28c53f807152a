/*
 * Connects the server to drives through vjnyWttHDh and keeps data items in step with drive
 * parameters. GetDrives does its setup only while n2ByP4OWq7 is empty. That setup creates channel
 * 0 on the configured serial port and browses the drives on each channel. For each accepted drive
 * it sets a drive language, opens a command channel and starts updates, and afterwards it starts
 * ItemValueUpdater. Addresses that OpcParameterAddress recognises are resolved to group and
 * parameter handles and read from the drive; other addresses take the OPC item path. Polling is
 * delegated to ItemValueUpdater, which the start, stop and resume methods add to, remove from or
 * pause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Properties;
using Core.UserControls.Dialogs;
using Core.Utils;
using GarrotroCommWrapper;

namespace Core.Modules.OpcServer.GarrotroComm {
	public partial class GarrotroServer : ServerBase, IGarrotroServer, IServer {
		#region RefresDataItem
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshDataItem(IDataItem dataItem) {
			var opcAddress = (string)dataItem.OpcAddress;
			// Non-parameter addresses are refreshed on the OPC item path and still raise
			// ValueChanged; parameter addresses fall through to the handle lookups below.
			if (!OpcParameterAddress.IsParameterAddress(opcAddress)) {
				RefreshOpcItem(dataItem);
				dataItem.RaiseValueChanged();
				return;
			}
			OpcParameterAddress parameter = new OpcParameterAddress(opcAddress);
			// A handle of -1 at either lookup ends the method without raising ValueChanged, so the
			// item keeps its previous values.
			int groupHandle = vjnyWttHDh.DriveParameter_GetGroupHandle(parameter.ChannelString, parameter.NodeString, parameter.ParameterId);
			if (groupHandle == -1)
				return;
			int parameterHandle = vjnyWttHDh.DriveParameter_GetHandle(parameter.ChannelString, parameter.NodeString, parameter.ParameterId, parameter.InstanceId);
			if (parameterHandle == -1)
				return;
			byte readFlags = 17;
			// Error-code and read failures only log a warning; the value, limits and metadata are
			// still fetched and the event is still raised.
			if (vjnyWttHDh.DriveParameter_GetErrorCode(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle) != 0) {
				Logger.Instance.Warn(@"Parameter is not available.");
			}
			if (vjnyWttHDh.DriveParameter_Read(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle, readFlags) != 0) {
				Logger.Instance.Warn(@"Parameter could not be read.");
			}
			uint rawValue = vjnyWttHDh.DriveParameter_GetValue(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			dataItem.NativeDataType = vjnyWttHDh.DriveParameter_GetNativeDataType(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			// Bit-field and enum items are converted as UInt32 whatever native type the drive
			// reports, while the limits and default below use the native type.
			if (dataItem.DataType == DataTypeEnum.BitField || dataItem.DataType == DataTypeEnum.ENUM) {
				dataItem.Value = NativeValueConverter.Convert(rawValue, ParameterNativeDataType.UInt32);
			}
			else {
				dataItem.Value = NativeValueConverter.Convert(rawValue, dataItem.NativeDataType);
			}
			dataItem.MinValue = NativeValueConverter.Convert(vjnyWttHDh.DriveParameter_GetMinimum(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle), dataItem.NativeDataType);
			dataItem.MaxValue = NativeValueConverter.Convert(vjnyWttHDh.DriveParameter_GetMaximum(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle), dataItem.NativeDataType);
			dataItem.Unit = (string)vjnyWttHDh.DriveParameter_GetUnit(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			dataItem.Decimals = vjnyWttHDh.DriveParameter_GetDecimals(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			var defaultValue = NativeValueConverter.Convert(vjnyWttHDh.DriveParameter_GetDefault(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle), dataItem.NativeDataType);
			dataItem.DefaultValue = defaultValue;
			dataItem.NativeDataType = vjnyWttHDh.DriveParameter_GetNativeDataType(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			dataItem.StatusWord = vjnyWttHDh.DriveParameter_GetStatusWord(parameter.ChannelString, parameter.NodeString, groupHandle, parameterHandle);
			// Bit 0 of the status word marks the item invalid: 0x0003 gives IsInvalid true and
			// 0x0002 gives false.
			dataItem.IsInvalid = (dataItem.StatusWord & 0x01) != 0;
			dataItem.RaiseValueChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void BrowseValueNames(DataItem dataItem, int groupHandleRoot, int nodeId, int gruopId, int opcHandle) {
			if (dataItem.ValueNames == null)
				dataItem.ValueNames = new List<ValueListItem>(); // if base class haven't am initialized getter and setter
			// A count of zero or less returns at once, leaving ValueNames as it was, possibly just
			// an empty list.
			var cnt = vjnyWttHDh.DriveParameter_GetNumberOfAdditionalStrings(groupHandleRoot, nodeId, gruopId, opcHandle);
			if (cnt <= 0)
				return;
			// Both arrays are sized to the count and filled in place by the call, so lcids[i]
			// pairs with strings[i].
			uint[] lcids = new uint[cnt];
			string[] strings = new string[cnt];
			vjnyWttHDh.DriveParameter_GetAdditionalStrings(groupHandleRoot, nodeId, gruopId, opcHandle, cnt, lcids, strings);
			// Entries are appended to whatever ValueNames already holds; nothing here clears it
			// first.
			for (int i = 0; i < cnt; i++) {
				dataItem.ValueNames.Add(new ValueListItem { Name = strings[i], Id = lcids[i] }); // we must to fill ValueNames property
			}
		}
		#endregion
		#region IGarrotroServer interface
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList<GarrotroGroup> GetGroups(int channel, int driveNode) {
			var arrayList = new List<GarrotroGroup>();
			// The group count is queried again on each pass; groupNumber is the position passed to
			// the Group_ calls, while groupId comes from Group_GetIndex.
			for (var groupNumber = 0; groupNumber < vjnyWttHDh.Drive_GetNumberOfGroups(channel, driveNode); groupNumber++) {
				var statusWord = vjnyWttHDh.Group_GetStatusWord(channel, driveNode, groupNumber);
				// Bit 1 of the group status word hides the group: 0x0006 gives (6 >> 1) & 1 = 1
				// and is skipped, 0x0005 gives 0 and is kept.
				var ignore = (ushort)(statusWord >> 0x01 & 0x01);
				if (ignore != 0x1) {
					var groupId = vjnyWttHDh.Group_GetIndex(channel, driveNode, groupNumber);
					var groupName = vjnyWttHDh.Group_GetName(channel, driveNode, groupNumber);
					var find = n2ByP4OWq7.FirstOrDefault(i => i.Channel == channel && i.DriveNode == driveNode);
					GarrotroGroup group = new GarrotroGroup(this,channel, driveNode, groupName, groupId, groupNumber);
					arrayList.Add(group);
				}
			}
			return arrayList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReBrowseGroups(int channel, int driveNode) {
			// Only asks the driver to browse again; GetGroups builds a fresh list on each call, so
			// it reflects the result next time.
			vjnyWttHDh.Channel_BrowseDriveGroups(channel, driveNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartUpdatingItem(IDataItem dataItem) {
			ItemValueUpdater.Add(dataItem);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopUpdatingItem(IDataItem dataItem) {
			ItemValueUpdater.Remove(dataItem);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopUpdatingDriveItems(int channel, int node) {
			ItemValueUpdater.RemoveDriveItems(channel, node);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResumeUpdatingDriveItems(int channel, int node) {
			ItemValueUpdater.ResumeDriveItems(channel, node);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopPollingItems() {
			// Passing true pauses polling through ItemValueUpdater; ResumePollingItems passes
			// false to undo it.
			ItemValueUpdater.Disable(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResumePollingItems() {
			ItemValueUpdater.Disable(false);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IOpcDrive GetDrive(int channel, int drivenode) {
			// This calls GetDrives, so the first lookup can start communication and drive
			// discovery, and in offline mode it returns no drive.
			var drives = GetDrives();
			if (drives == null)
				return null;
			return drives.FirstOrDefault(i => i.Channel == channel && i.DriveNode == drivenode);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList<IOpcDrive> GetCachedDrives() {
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList<IOpcDrive> GetDrives() {
			// Offline mode returns null rather than an empty list, so callers such as GetDrive
			// must check for null.
			if (InstanceContainer.ConnectionOptions == ConnectionEnum.Offline) {
				return null;
			}
			if (n2ByP4OWq7.Count == 0) //do not initialize a second time. Otherwise, disposed items are included.
			{
				// If InitCommunication fails or no drive is added, n2ByP4OWq7 stays empty and the
				// next call repeats channel creation and initialisation.
				var ComPortAsString = Settings.Default.SerialComPort;
				vjnyWttHDh.CreateNewChannel(0, @"Garrotro", ComPortAsString);
				var errorCode = vjnyWttHDh.InitCommunication(0);
				if (errorCode == 0) {
					for (int i = 0; i < vjnyWttHDh.GetNumberOfChannels(); i++) {
						if(vjnyWttHDh.Channel_BrowseDrives(i) != 0) {
							Logger.Instance.Warn("No drives available.");
						}
						// The language list is cleared per channel before its drives are read, so
						// after the loop it holds the languages of the last channel's drives.
						InstanceContainer.DriveLanguages.Clear();
						var numberOfDrives = vjnyWttHDh.Channel_GetNumberOfDrives(i);
						for (var node = 0; node < numberOfDrives; node++) {
							// Languages are set for every browsed drive, whether or not the
							// licence check below accepts it.
							UploadAndParseLanguageFiles(i, node);
							var driveName = vjnyWttHDh.Drive_GetName(i, node);
							GarrotroDrive drive = new GarrotroDrive(this, driveName, i, node);
							var haveLicence = false;
							// Limited version allow only 1 drive 
							if (Lib.Utils.FactoryInstanceContainer.ApplicationMode == Lib.Utils.DriveUserVersion.Limited) {
								// The check is on the whole collection, so in Limited mode only
								// the first drive found on any channel is kept. Each later drive
								// sets LimitedNumberOfDrives and gets no command channel, updates
								// or group browse.
								if (n2ByP4OWq7.Count == 0) {
									n2ByP4OWq7.Add(drive);
									haveLicence = true;
								}
								else {
									LimitedNumberOfDrives = true;
								}
							}
							else {
								n2ByP4OWq7.Add(drive);
								haveLicence = true;
							}
							if (haveLicence) {
								// Accepted drives get a command channel, start their own updates
								// and have their groups browsed; a browse failure is reported
								// through YHZylid1si and the loop continues.
								OpenCommandChannel(i, node);
								drive.StartUpdating();
								if(vjnyWttHDh.Drive_BrowseGroups(i, node) !=0) {
									YHZylid1si.Error(@"Cannot browse");
								}
							}
						}
					}
					if (ItemValueUpdater != null) {
						// The updater is started with 10 only after successful initialisation,
						// once every channel has been browsed.
						ItemValueUpdater.Start(10);
					}
				}
				else {
					YHZylid1si.Error(@"Error creating channel!");
				}
			}
			// Each call returns a new list over the cached drives, so callers can't add to or
			// remove from n2ByP4OWq7 through it.
			return n2ByP4OWq7.Cast<IOpcDrive>().ToList();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UploadAndParseLanguageFiles(int channel, int drive) {
			// languageId stays 0 unless a drive language's three-letter Windows name matches the
			// current culture's.
			uint languageId = 0;
			vjnyWttHDh.Drive_UploadLanguageFiles(channel, drive);
			for (int i = 0; i < vjnyWttHDh.Drive_GetNumberOfLanguages(channel, drive); i++) {
				var driveLanguageId = vjnyWttHDh.Drive_GetLanguageId(channel, drive, i);
				string file;
				try {
					int l = (int)driveLanguageId;
					// Ids below 1 are skipped before any CultureInfo is built.
					if (l < 1) {
						continue;
					}
					var cultureInfo = new CultureInfo(l);
					file = cultureInfo.ThreeLetterWindowsLanguageName;
					InstanceContainer.DriveLanguages.Add(file);
					if (file.Equals(InstanceContainer.Culture.ThreeLetterWindowsLanguageName)) {
						languageId = driveLanguageId;
					}
				}
				catch (ArgumentException) {
					// An id that CultureInfo rejects resets languageId, so a match found earlier
					// in the loop is dropped and the fallback is used.
					languageId = 0;
				}
			}
			if (languageId == 0) {
				// With no match the fixed id 1033 is set instead.
				vjnyWttHDh.Drive_SetLanguage(channel, drive, 1033);
				return;
			}
			vjnyWttHDh.Drive_SetLanguage(channel, drive, languageId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenCommandChannel(int channel, int drive) {
			var parameterId = new ushort[1];
			int result;
			uint userVersion;
			// One parameter id is passed when opening the command channel.
			parameterId[0] = 0x6A;
			result = vjnyWttHDh.OpenCommandChannel(channel, drive, 1, parameterId);
			if (result != 0) {
				return false;
			}
			// A communication status of zero or below counts as success without any subscription.
			if (vjnyWttHDh.Drive_GetCommunicationStatus(channel, drive) <= 0) {
				return true;
			}
			var deviceInfo = new DeviceInfo();
			vjnyWttHDh.DeviceInfo_Get(channel, drive, 0, deviceInfo);
			// An unlicensed device also returns true without subscribing. A licensed one has its
			// header, version and license read, and the resulting user version is passed to
			// Drive_Subscribe; success then needs a result of 0.
			if (!deviceInfo.IsLicensed()) {
				return true;
			}
			deviceInfo.ReadHeader();
			deviceInfo.ReadVersion();
			deviceInfo.ReadLicense();
			userVersion = deviceInfo.GetUserReadVersion();
			result = vjnyWttHDh.Drive_Subscribe(channel, drive, true, userVersion);
			if (result == 0) {
				return true;
			}
			return false;
		}
		#endregion

		#region ReadValue
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object ReadValue(string opcAddress) {
			object value;
			// Parameter addresses read current values through GetCurrentValues; all others read
			// the OPC item value.
			if (OpcParameterAddress.IsParameterAddress(opcAddress))
				value = GetCurrentValues(opcAddress);
			else {
				value = GetOPCitemValue(opcAddress);
			}
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ReadValue(string opcAddress, OPC_COM_VARENUM format) {
			return null;
		}
		#endregion

		#region GetPolledItem
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress) {
			PolledItemPropertyValues itemValues;
			if (OpcParameterAddress.IsParameterAddress(opcAddress))
			{
				// For parameter addresses the property values are taken from the data item that
				// GetCreateDataItem returns.
				var item = GetCreateDataItem(opcAddress);
				itemValues = new PolledItemPropertyValues(item);
			}
			else {
				itemValues = GetOPCitemPropertyValues(opcAddress);
			}
			return itemValues;
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		bool Subscribe(int c, int d) {
			// Subscribes with user version 0 and reports success only when the driver returns 0.
			int result = vjnyWttHDh.Drive_Subscribe(c, d, true, 0);
			return result == 0;
		}
		#region DataItem
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDataItem GetDataItem(string opcAddress) {
			return GetCreateDataItem(opcAddress);
		}
		#endregion

	}
}
