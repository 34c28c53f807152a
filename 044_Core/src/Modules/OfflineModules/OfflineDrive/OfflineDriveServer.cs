using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Media;
using Core.Backup;
using Core.Common;
using Unity;
using Unity.Resolution;
using OpcRcw.Da;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public class OfflineDriveServer : NoRadiusServerBase, IAuthenticatedServer
    {
        /// <summary>
        /// Offline drive list.
        /// </summary>
        private List<OfflineDriveX80> OfflineDrives;

        public OfflineDriveServer(IUnityContainer unityContainer, ICustomLogger logger)
            : base(unityContainer, logger)
        {
            OfflineDrives = new List<OfflineDriveX80>();
        }

        /// <summary>
        /// Add drive in offline mode.
        /// </summary>
        /// <param name="selected">Drive reference for Adding.</param>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="hideSignals">Hide the signals in drive at parameter browser.</param>
        /// <returns>Offline drive Reference.</returns>
        public IOpcDrive AddDrive(OfflineDriveItemRef selected, string driveName, bool hideSignals = false)
        {
            // The list itself is the lock object, so every member that touches it locks the same
            // instance.
            lock (OfflineDrives)
            {
                // Null or empty names are rejected, and so are duplicates below; in both cases the
                // caller gets null, not an exception.
                if (string.IsNullOrEmpty(driveName))
                {
                    return (IOpcDrive)null;
                }

                foreach (OfflineDriveX80 offlineDriveX80 in OfflineDrives)
                {
                    // Names are compared by exact, case-sensitive string equality.
                    if ((string)offlineDriveX80.Name == driveName)
                        return null;
                }

                var offlineDrive = new OfflineDriveX80(selected, driveName, hideSignals);
                OfflineDrives.Add(offlineDrive);
                // Returns the drive just added; it is the last element because the add and this
                // read happen under the same lock.
                return OfflineDrives.Last<OfflineDriveX80>();
            }
        }

        /// <summary>
        /// Create Offline Drive.
        /// </summary>
        /// <param name="onlinedrive">Selected Drive.</param>
        /// <param name="driveRef">Selected Drive reference.</param>
        /// <returns>Offline drive.</returns>
        public IOpcDrive CreateOfflineDrive(IOpcDrive onlinedrive, OfflineDriveItemRef driveRef)
        {
            string driveName = OfflineDriveHelper.GetOfflineName(onlinedrive);

            // Goes through the selector's server instance, which may not be this one, unlike the
            // backup overload that calls AddDrive directly.
            var driveRef1 = OfflineDriveSelector.Instance.Server.AddDrive(driveRef, driveName, false) as OfflineDriveX80;
            if (driveRef1 == null)
                return null;

            // A drive without a parameter source stays in the list even though null is returned,
            // so a later add with the same name will fail.
            if (driveRef1.ParameterSource == null)
                return null;

            return driveRef1;
        }

        /// <summary>
        /// Create Offline Drive.
        /// </summary>
        /// <param name="driveName">Selected Drive Name.</param>
        /// <param name="driveRef">Selected Drive reference.</param>
        /// <returns>Offline drive.</returns>
        public IOpcDrive CreateOfflineDrive(string driveName, OfflineDriveItemRef driveRef)
        {
            var driveRef1 = OfflineDriveSelector.Instance.Server.AddDrive(driveRef, driveName, false) as OfflineDriveX80;
            if (driveRef1 == null)
                return null;

            if (driveRef1.ParameterSource == null)
                return null;

            return driveRef1;
        }

        /// <summary>
        /// Create Offline Drive with MacroUFF and Parameter Backup.
        /// </summary>
        ///  <param name="driveName">Selected Drive Name.</param>
        /// <param name="filePath">parameter file path.</param>
        /// <param name="driveRef">Selected Drive reference.</param>
        /// <param name="macroUFF">macro Stream.</param>
        /// <param name="parBackUp">parameter Stream.</param>
        /// <returns>Offline drive.</returns>
        public IOpcDrive CreateOfflineDrive(string driveName,string filePath, OfflineDriveItemRef driveRef, MemoryStream macroUFF, MemoryStream parBackUp)
        {
            var driveRef1 = AddDrive(driveRef, driveName, false) as OfflineDriveX80;
            if (driveRef1 == null)
                return null;

            if (driveRef1.ParameterSource == null)
                return null;

            byte[] langFile = null;
            // The backup stream is read twice, here and in UpdateParameterValuesFromBackup, so the
            // reader and the updater must each cope with the stream's current position.
            var backupfileitems = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>().ReadFromBinaryStream(parBackUp);
            foreach(var item in backupfileitems)
            {
                // Group 4, command 4 marks the language file item in the backup; only the first
                // match is used, and langFile stays null when none is present.
                if (item.GroupId == 4 && item.CommandId == 4)
                {
                    langFile = item.Content;
                    break;
                }
            }

            // Parameter values are applied from the backup before the macro file is parsed, so the
            // parser sees the restored values.
            ParameterReader.UpdateParameterValuesFromBackup((IDriveParameterSource)driveRef1.ParameterSource, parBackUp);

            var parameterBrowserSource = driveRef1.ParameterSource as OfflineDriveParameterSourceX80;
            if (parameterBrowserSource != null)
            {
                MacroUFFParser macroUffparser = new MacroUFFParser(parameterBrowserSource, (IDriveParameterSource)driveRef1.ParameterSource);
                macroUffparser.ParseMacroUFF(macroUFF, langFile);
            }

            return driveRef1;
        }

        /// <summary>
        /// Creates the offline drive window.
        /// </summary>
        /// <param name="driveRef">The drive reference.</param>
        /// <param name="macroUFF">The macro uff.</param>
        /// <param name="parBackUp">The par back up.</param>
        public void CreateOfflineDriveWindow(OfflineDriveItemRef driveRef, MemoryStream macroUFF, MemoryStream parBackUp)
        {
            // The registered name comes from the drive reference, so opening the same reference
            // again hits the duplicate check and returns without a window.
            var driveName = OfflineDriveHelper.OfflineDriveRegisterName(driveRef);
            var offlineDrive = OfflineDriveSelector.Instance.Server.AddDrive(driveRef, driveName, false) as OfflineDriveX80;
            if (offlineDrive == null)
                return;
            if (offlineDrive.ParameterSource == null)
                return;

            var viewType = typeof(OfflineParameterBrowserViewModel);
            // Resolved through Unity with no overrides; a failed cast returns without a window,
            // while the drive remains registered.
            OfflineParameterBrowserViewModel viewModel = InstanceContainer.UnityContainer.Resolve(viewType, (string)null, new ResolverOverride[0]) as OfflineParameterBrowserViewModel;
            if (viewModel == null)
                return;

            viewModel.Initialize();
            // LoadOfflineDrive returns the view model that is used from here on, which replaces
            // the resolved instance.
            viewModel = (OfflineParameterBrowserViewModel)viewModel.LoadOfflineDrive((IDriveParameterSource)offlineDrive.ParameterSource);

            // The language file is taken from the backup here, but values are loaded through the
            // view model below rather than through ParameterReader.
            var backupfileitems = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>().ReadFromBinaryStream(parBackUp);
            byte[]  langFile = null;
            foreach(var item in backupfileitems)
            {
                if (item.GroupId == 4 && item.CommandId == 4)
                {
                    langFile = item.Content;
                    break;
                }
            }

            // A failed backup load is only logged; the window still opens with whatever values the
            // view model holds, and macro parsing below still runs.
            if (!viewModel.UpdateValues(parBackUp))
            {
                Logger.Error("Loading Parameter Backup Failed");
            }

            viewModel.ParseMacroUFF(macroUFF, langFile);
            IView view = (IView)viewModel.View;

            // The brush is frozen when possible so it can be shared across threads and costs no
            // change tracking.
            SolidColorBrush colorBrush = new SolidColorBrush(Brushes.DarkOrange.Color);
            if (colorBrush.CanFreeze)
                colorBrush.Freeze();

            // The serialized state is read lazily, when the window manager asks for it, not when
            // the window is opened.
            var serialized = new Func<string>(() => viewModel.SerializedState);
            string title = (string)offlineDrive.Name;
            string windowName = "InputParameterSetWindow";

            // The window id is derived from the fixed window name plus the drive's original file
            // name, so two drives built from the same file map to the same id.
            Guid windowId = Core.Lib.Utils.FactoryInstanceContainer.WindowHelper.GetWindowId(windowName + offlineDrive.Properties.OrginalFileName);

            // Activate receives the view through a factory delegate; onActivate is the callback
            // for activation and does nothing.
            OfflineDriveHelper.GetWindowManager().Activate(windowId, title, title, windowName, serialized, (Func<IView>)(() => view), new Action<Guid>(this.onActivate), colorBrush as SolidColorBrush);

            // These flags are set only after activation, so they apply to the view that was just
            // handed to the window manager.
            viewModel.IsDownloadToDriveButtonVisible = true;
            viewModel.IsViewInvisible = false;
        }


        /// <summary>
        /// Get the drive at the given index.
        /// </summary>
        /// <param name="index">Drive number.</param>
        /// <returns>Drive object(Drive Exists at the index) or null(other cases).</returns>
        public IOpcDrive GetDrive(int index)
        {
            lock (OfflineDrives)
            {
                // Out-of-range indexes give null rather than throwing.
                if (OfflineDrives == null || index < 0 || index >= OfflineDrives.Count)
                    return null;
                return OfflineDrives[index];
            }
        }

        /// <summary>
        /// Get the drive with a name.
        /// </summary>
        /// <param name="driveName">Drive name.</param>
        /// <returns>Drive object.(Drive with same name exists) or null(other cases).</returns>
        public IOpcDrive GetDrive(string driveName)
        {
            lock (OfflineDrives)
            {
                if (OfflineDrives == null)
                    return (IOpcDrive)null;
                // Returns the first drive with a matching name; AddDrive keeps names unique.
                return OfflineDrives.FirstOrDefault((Func<OfflineDriveX80, bool>)(o => (string)o.Name == driveName));
            }
        }

        /// <summary>
        /// Get the drive count.
        /// </summary>
        /// <returns>Returns drive count .</returns>
        public int GetDriveCount()
        {
            lock (OfflineDrives)
            {
                if (OfflineDrives == null)
                    return 0;
                return OfflineDrives.Count;
            }
        }

        /// <summary>
        /// Get dirves.
        /// </summary>
        /// <returns>Returns Added drives.</returns>
        public override IList<IDeviceDrive> GetDrives()
        {
            // Returns a copy, so callers can enumerate it without holding the lock.
            lock (OfflineDrives)
                return OfflineDrives.OfType<IDeviceDrive>().ToList<IDeviceDrive>();
        }

        /// <summary>
        /// Get Offline Drive name.
        /// </summary>
        /// <param name="drive">drive.</param>
        /// <returns>offline drivename.</returns>
        public string GetOfflineDriveName(IOpcDrive drive)
        {
            return OfflineDriveHelper.GetOfflineName(drive);
        }

        /// <summary>
        /// Clear the parameter sets of the drive and parse macro uff file and/or langfile.
        /// </summary>
        public void ParseMacro(System.IO.MemoryStream macroUFF, byte[] langFile, OfflineDriveX80 drive, IDriveParameterSource parameterBrowserSource)
        {
            if (drive != null)
            {
                var parameterBrowserSource2 = drive.ParameterSource as OfflineDriveParameterSourceX80;
                if (parameterBrowserSource2 != null)
                {
                    // Existing parameter sets are cleared first so the macro file replaces them
                    // instead of adding to them.
                    parameterBrowserSource2.DeleteAllParameterSet();
                    MacroUFFParser macroUffparser = new MacroUFFParser(parameterBrowserSource2, parameterBrowserSource);
                    macroUffparser.ParseMacroUFF(macroUFF, langFile);
                }
            }
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="opcAddress">The opc address.</param>
        /// <param name="format">The format.</param>
        /// <returns>return null</returns>
        public override object ReadValue(string opcAddress, OPC_COM_VARENUM format)
        {
            // Offline drives have no live values, so reads always yield null.
            return (object)null;
        }

        /// <summary>
        /// Reads the values.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <param name="cache">if set to <c>true</c> [cache].</param>
        /// <returns>return null</returns>
        public override object[] ReadValues(string[] strings, bool cache = false)
        {
            return (object[])null;
        }


        /// <summary>
        /// Rebrowse drive.
        /// </summary>
        /// <param name="drive">OpcDrive.</param>
        /// <returns>throws NotImplemented.</returns>
        public override bool ReBrowseDrive(IDeviceDrive drive)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Remove all drives.
        /// </summary>
        public void RemoveAllDrives()
        {
            lock (OfflineDrives)
                OfflineDrives.Clear();
        }

        /// <summary>
        /// Remove Drive.
        /// </summary>
        /// <param name="drive">OfflineDrive.</param>
        /// <returns>Remove Status.</returns>
        public bool RemoveDrive(OfflineDriveX80 drive)
        {
            lock (OfflineDrives)
            {
                // Only reference matches in the list are removed; a null drive or one not held
                // here returns false.
                if (drive == null || !OfflineDrives.Contains(drive))
                    return false;
                OfflineDrives.Remove(drive);

                return true;
            }
        }

        /// <summary>
        /// Remove Drive.
        /// </summary>
        /// <param name="driveName">Drive name.</param>
        /// <returns>Remove status.</returns>
        public bool RemoveDrive(string driveName)
        {
            lock (OfflineDrives)
            {
                if (string.IsNullOrEmpty(driveName))
                    return false;

                // Only the first drive with that name is removed.
                OfflineDriveX80 drive = OfflineDrives.FirstOrDefault(o => (string)o.Name == driveName);
                if (drive == null)
                    return false;

                OfflineDrives.Remove(drive);
                return true;
            }
        }

        /// <summary>
        /// Resumes the polling items.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        public void ResumePollingItems(int channel, int driveNode)
        {
        }

        /// <summary>
        /// Stops the polling items.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        public void StopPollingItems(int channel, int driveNode)
        {
        }

        /// <summary>
        /// Write the value to argumented  item.
        /// </summary>
        /// <param name="item">Write the value to given item.</param>
        /// <param name="value">value.</param>
        /// <param name="actualValue">Actual value(After Write).</param>
        /// <returns>Write result.</returns>
        public override ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Write the value to given address.
        /// </summary>
        /// <param name="opcAddresses">Given addresses.</param>
        /// <param name="values">Given values.</param>
        /// <param name="valuesRead">Value Read (After Write).</param>
        /// <returns>Write status.</returns>
        public override int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead)
        {
            valuesRead = (object[])null;
            throw new NotImplementedException();
        }

        /// <summary>
        /// On view activate.
        /// </summary>
        /// <param name="windowId">Window id of opened view.</param>
        private void onActivate(Guid windowId)
        {
        }
    }
}
