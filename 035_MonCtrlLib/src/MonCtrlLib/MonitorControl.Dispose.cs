/*
 * Lets the user re-point the monitored signals at another drive, then keeps the zoom dialog, the
 * update events and disposal in one place. The click handler asks for confirmation, stops
 * monitoring, preselects a drive and shows the selection dialog. On OK it reloads each signal's
 * parameter from the chosen drive, drops signals that cannot be resolved and removes duplicates.
 * The monitor is then reset to online mode, the change is announced through monitorUpdated, and
 * the buffers, signal table, check boxes, items and list columns are rebuilt.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections;
using Core.Lib.Interface;
using Core.Lib;
using Core.Lib.BaseClass;
using System.Collections.Generic;
using Core.Lib.DataManager;
using Core.Lib.Command;
using Core.Lib.Util;
using App.Drives.Parameters;

namespace MonCtrlLib {
    public partial class MonitorControl : UserControl {

        /// <summary>
        /// Only signals with a Meaning take part in the address check; each one whose address
        /// differs from the first such address shows the confirmation again, and Cancel leaves
        /// everything unchanged.
        /// </summary>
        private void HandleDriveSelectClick(object o, EventArgs s) {
            int targetDriveAddress = 0;
            Core.Lib.Interface.IOpcDrive targetDrive = null;
            System.Collections.Generic.IList<Core.Lib.Interface.IOpcDrive> Drives;

            for (int i = 0; i < GetSignals().Count; i++) {
                if (GetSignals()[i].Meaning == null) {
                    continue;
                }

                // Drive and axis are packed into one number, so drive 2 axis 3 gives 2003.
                int address = 1000 * GetSignals()[i].DriveNo + GetSignals()[i].AxisNo;
                if (targetDriveAddress == 0) {
                    targetDriveAddress = address;
                }
                else if (targetDriveAddress != address) {
                    if (DialogResult.Cancel == MessageBox.Show(MonDrv.Lib.ResourceStr.ConfirmConnectDrive, MonDrv.Lib.ResourceStr.Note, MessageBoxButtons.OKCancel, MessageBoxIcon.Error)) {
                        return;
                    }
                }
            }

            // Monitoring must be stopped before the signal list is rewritten; Cancel here also
            // aborts.
            if (ConfirmStopMonitor(true) == DialogResult.Cancel) {
                return;
            }

            targetDrive = null;
            Drives = OPCServer.GetDrives();
            foreach (var drive in Drives) {
                // The preselection uses the first signal, which may have no Meaning and so differ
                // from the address checked above. With an empty signal list nothing is preselected.
                if (GetSignals().Count == 0 || drive.DriveNo != GetSignals()[0].DriveNo) {
                    continue;
                }

                if (drive.AxisNo != GetSignals()[0].AxisNo) {
                    continue;
                }

                targetDrive = drive;
                break;
            }

            // The dialog opens at the drive-select button, and the current drive is preselected
            // when one was found.
            using (var ConnectDriveFromDialog = new MonCtrlLib.DialogSelecetDrive()) {
                ConnectDriveFromDialog.Location = this.PointToScreen(ToolButton27.Location);
                if (targetDrive != null) {
                    ConnectDriveFromDialog.DriveAddrection = targetDrive.Address;
                }

                ConnectDriveFromDialog.DriveList = Drives;
                if (ConnectDriveFromDialog.ShowDialog() == DialogResult.OK) {
                    Core.Lib.Interface.IOpcDrive driveFromDialog = null;
                    // No break here, so if several drives share the chosen address, the last one
                    // wins.
                    foreach (var drive in Drives) {
                        if (drive.Address == ConnectDriveFromDialog.DriveAddrection) {
                            driveFromDialog = drive;
                        }
                    }

                    // An unmatched address returns before the reset below, while a dialog closed
                    // without OK still falls through to it.
                    if (driveFromDialog == null) {
                        return;
                    }

                    var removeList = new List<DriveParameterView>();
                    using (var dlg = new DlgWait()) {
                        dlg.Location = ConnectDriveFromDialog.Location;
                        dlg.Title(MonDrv.Lib.ResourceStr.ReadingParameter);
                        dlg.Show();
                        // ------------------------
                        // 加载参数信息
                        // ------------------------
                        foreach (var valueDTO in GetSignals()) {
                            if (valueDTO.Meaning != null) {
                                ParameterDTO parameterDTO = (ParameterDTO)OPCServer.GetParameterOrTerminal(driveFromDialog.DriveNo, driveFromDialog.AxisNo, valueDTO.Class, valueDTO.Index);
                                if (parameterDTO == null) {
                                    removeList.Add(valueDTO);
                                }
                                else {
                                    valueDTO.SetParameter(parameterDTO);
                                }
                            }
                            else if (valueDTO.Statistic == null) {
                                removeList.Add(valueDTO);
                            }
                        }
                    }

                    foreach (var valueDTO in removeList) {
                        GetSignals().Remove(valueDTO);
                    }

                    removeList.Clear();

                    // ------------------------
                    // 屏蔽重复添加
                    // ------------------------
                    for (int i = 0; i < GetSignals().Count; i++) {
                        for (int j = i + 1; j < GetSignals().Count; j++) {
                            if (GetSignals()[i].DriveNo == GetSignals()[j].DriveNo && GetSignals()[i].AxisNo == GetSignals()[j].AxisNo && GetSignals()[i].Class == GetSignals()[j].Class && GetSignals()[i].Index == GetSignals()[j].Index) {
                                removeList.Add(GetSignals()[j]);
                            }
                        }
                    }

                    foreach (var valueDTO in removeList) {
                        GetSignals().Remove(valueDTO);
                    }
                }
            }

            // The mode is set before the event is raised, because RaiseMonitorUpdated reads it
            // back through GetMonitorMode.
            SetMonitorMode(MonitorMode.OnLineData);
            RaiseMonitorUpdated();
            monitorState = MonitorState.idle;
            InitializeBuffers();
            InitializeSignalTable();
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);
        }

        /// <summary>
        /// An X of 0 is taken to mean the dialog was never placed, so it is moved to the control's
        /// top-left corner on screen; otherwise it reopens where it was.
        /// </summary>
        private void PositionZoomDialog(object o, EventArgs s) {
            Point ctrLoc = zoomDialog.Location;
            if (ctrLoc.X == 0) {
                zoomDialog.Location = this.PointToScreen(new Point(0, 0));
            }

            zoomDialog.Show();
        }

        private void RaiseMonitorUpdated() {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            var handler = monitorUpdated;
            if (handler != null) {
                handler(this, new MonitorUpdatedEventArgs() {
                    Mode = GetMonitorMode(),
                    FileNames = null
                });
            }
        }

        /// <summary>
        /// Same event as RaiseMonitorUpdated, but it carries fileNames instead of null.
        /// </summary>
        private void RaiseFilesUpdated() {
            var handler = monitorUpdated;
            if (handler != null) {
                handler(this, new MonitorUpdatedEventArgs() {
                    Mode = GetMonitorMode(),
                    FileNames = fileNames
                });
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // isClosing is set before anything is released.
                isClosing = true;
                if (components != null) {
                    components.Dispose();
                }

                if (null != currentCursor) {
                    currentCursor.Dispose();
                }

                if (labelFont != null) {
                    labelFont.Dispose();
                }

                if (conversionSignal != null) {
                    conversionSignal.Close();
                }

                // Clearing conversionSignal and BackgroundBrush makes a second Dispose call skip
                // them.
                conversionSignal = null;
                if (BackgroundBrush != null) {
                    BackgroundBrush.Dispose();
                }

                BackgroundBrush = null;
            }

            // The base class is disposed on both paths, including when disposing is false.
            base.Dispose(disposing);
        }
    }
}
