/*
 * Adds drive or application parameters to the monitor as signals, replaces the whole signal list
 * at once, and screens keystrokes in the signal value box. BuildSignal gets the parameter's view
 * model and bit names from a supplied source or from the OPC server, and rejects types it cannot
 * monitor. It moves the monitor from file data to online data, and appends the signal to the
 * signal list, the per-index MaxValues and LowerEstimates arrays, and FirstCombo. LoadSignals
 * clears and refills the same structures, then rebuilds the table and layout. The key handlers
 * share allowKeyPress: HandleKeyDown sets it and HandleKeyPress reads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using XElement = System.Xml.Linq.XElement;

using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using App.Drives.Parameters;
using IOpcProgressDlg = Core.Lib.Interface.IProgressDialog;
using IOpcServer = Core.Lib.Interface.IServer;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Returns null whenever no signal is added: no composer version, null item, unresolved
        /// drive or parameter, rejected type, user cancel, full list or null channel name.
        /// </summary>
        internal DriveParameterView BuildSignal(ParameterBaseDTO item, bool fileMonitor, IDriveParameterSource driveParameterSource = null)
        {
            if (ComposerVersion == ComposerVersion.None)
                return null;
            if (item == null)
                return null;

            ParameterDTO Param = item as ParameterDTO;
            ParameterViewModel Var = null;
            List<string> ValueList = new List<string>();
            AppParameterDTO appPara = null;
            DriveParameterView signalFormat = null;

            if (Param != null)
            {
                // A supplied source takes precedence over the OPC server lookup; its result is
                // only null-checked at the shared check below.
                if (driveParameterSource != null)
                {
                    Var = driveParameterSource.GetParameter(Param.DriveId, Param.NodeAddr) as ParameterViewModel;
                    ValueList = driveParameterSource.GetParameterBitNames(Param.DriveId, Param.NodeAddr);
                }
                else
                {
                    Core.Lib.Interface.IOpcDrive opcDrive1 = OPCServer.FindDrive(Param.DriveId, Param.NodeAddr) as Core.Lib.Interface.IOpcDrive;
                    if (opcDrive1 == null)
                        return null;

                    Var = opcDrive1.GetParameter(Param.DriveId, Param.NodeAddr) as ParameterViewModel;
                    if (Var == null)
                        return null;

                    ValueList = opcDrive1.GetParameterBitNames(Param.DriveId, Param.NodeAddr);
                }

                if (Var == null)
                {
                    return null;
                }
                // Dataset, bit, string, array and struct parameters are rejected with a message,
                // before any monitor state changes.
                if (Var.Type == DriveParameterType.DPT_DATASET || Var.Type == DriveParameterType.DPT_BIT ||
                    Var.Type == DriveParameterType.DPT_STRING || Var.Type == DriveParameterType.DPT_ARRAY ||
                    Var.Type == DriveParameterType.DPT_STRUCT)
                {
                    MessageBox.Show(Language.msg_parameter_type_not_monitorable);
                    return null;
                }
            }
            else
            {
                // Items that are not ParameterDTO must be AppParameterDTO; any other type yields
                // null.
                appPara = item as AppParameterDTO;
                if (appPara == null)
                    return null;
            }

            if (ConfirmStopMonitor(true) == System.Windows.Forms.DialogResult.Cancel)
                return null;

            // Adding a signal while file data is shown discards all file signals and channels, and
            // only if the user answers Yes; No leaves everything unchanged.
            if (GetMonitorMode() == MonitorMode.FileData)
            {
                if (System.Windows.Forms.DialogResult.No == MessageBox.Show(Language.msg_loss_of_monitor_data, Language.caption_loss_of_monitor_data, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    return null;

                GetSignals().Clear();
                GetChannels().Clear();

                SetMonitorMode(MonitorMode.OnLineData);
                RaiseMonitorUpdated();
            }

            SetTimeWindowStart(tickCounter, TimerState.Active.Default);
            monitorState = MonitorState.idle;

            // If the mode was FileData it has already been switched, so this second notification
            // fires only for modes other than FileData and OnLineData.
            MonitorMode previousMode = GetMonitorMode();
            SetMonitorMode(MonitorMode.OnLineData);
            if (previousMode != GetMonitorMode())
                RaiseMonitorUpdated();

            // With MaxNumberOfSignals of 8, for example, an eighth signal is accepted (Count 7)
            // and a ninth is refused with a message.
            if (GetSignals().Count < MaxNumberOfSignals)
            {
                if (Param != null)
                    signalFormat = new DriveParameterView(Param, Var, isNumber, ValueList);
                else
                    signalFormat = new DriveParameterView(appPara, isNumber);
            }
            else
            {
                MessageBox.Show(Language.msg_invalid_drive_func_for_monitor, Language.caption_monitor_selection, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }

            // Checked before anything is added, so a null channel name leaves the lists and arrays
            // untouched.
            if (GetChannelName(signalFormat) == null)
                return null;

            GetSignals().Add(signalFormat);
            // Arrays and combo entries share the signal's position: the third signal goes to index
            // 2 and shows as "2:" plus its label.
            LowerEstimates[GetSignals().Count - 1] = signalFormat.MinValue;
            MaxValues[GetSignals().Count - 1] = signalFormat.MaxValue;
            FirstCombo.Items.Add((GetSignals().Count - 1).ToString() + ":" + signalFormat.BuildLabel());
            // The first signal selects combo entry 0 so that a selection exists.
            if (GetSignals().Count == 1)
            {
                FirstCombo.SelectedIndex = 0;
                lastSelIndex = 0;
            }

            SetTimeWindowStart(tickCounter, TimerState.Active.Default);
            SetTimeWindowEnd(tickCounter, TimerState.Active.Default);
            monitorState = MonitorState.idle;

            if (fileMonitor)
                SaveSettings();

            // Shrinking and restoring the height with DoEvents in between makes the item list
            // handle a resize and repaint.
            itemList.Height = itemList.Height - 1;
            Application.DoEvents();
            itemList.Height = itemList.Height + 1;

            return signalFormat;
        }

        internal void LoadSignals(List<DriveParameterView> mfo)
        {
            // Empties the signal list by removing from the front until none remain.
            while (GetSignals().Count > 0)
            {
                GetSignals().RemoveAt(0);
            }
            // Fills the arrays and combo at each signal's list position, as BuildSignal does.
            foreach (var i in mfo)
            {
                GetSignals().Add(i);
                MaxValues[GetSignals().Count - 1] = i.MaxValue;
                LowerEstimates[GetSignals().Count - 1] = i.MinValue;
                FirstCombo.Items.Add((GetSignals().Count - 1).ToString() + ":" + i.BuildLabel());
                if (GetSignals().Count == 1)
                {
                    FirstCombo.SelectedIndex = 0;
                    lastSelIndex = 0;
                }
            }
            // Runs once all signals are in place, rebuilding the table, channels, check boxes,
            // items, columns and layout from the new list.
            InitializeSignalTable();
            GetChannels().Clear();
            ControlPanel.Invalidate();
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);
            LayoutControls();
        }

        /// <summary>
        /// allowKeyPress is false for Backspace. It is true when the text is longer than two
        /// characters with no selection, or when the key is not a digit. So with text "12",
        /// pressing 5 skips the numeric check; with "123" and no selection it is checked.
        /// </summary>
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            allowKeyPress = false;

            if (e.KeyCode != Keys.Back)
            {
                if (txbSignalValueInput.Text.Length > 2 && txbSignalValueInput.SelectionLength <= 0)
                {
                    allowKeyPress = true;
                }
                else if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) && (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
                {
                    allowKeyPress = true;
                }
            }

            // Return also updates the scroll position, as HandleInputReset does.
            if (e.KeyCode == Keys.Return)
                UpdateScrollPosition();
        }

        private void HandleKeyPress(object sender, KeyPressEventArgs e)
        {
            if (allowKeyPress)
                TextBoxNumericValueCheck(e, true);
        }
        
        private void HandleInputReset(object sender, EventArgs e)
        {
            UpdateScrollPosition();
        }

    }
}
