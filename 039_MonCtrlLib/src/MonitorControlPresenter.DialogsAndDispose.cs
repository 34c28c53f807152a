/*
 * Handles the monitor's drive-change and zoom toolbox buttons, creates its dialogs through
 * replaceable factory delegates, and disposes the presenter. The lazy dialog properties call a
 * factory on first read and cache the result on the model, so later reads reuse that instance.
 * Changing drive re-resolves each drive-bound signal's parameter on the chosen drive and removes
 * signals that cannot be mapped or are duplicates. It then resets the display, signal data,
 * channel list, toolbox and legend in a fixed order. Disposal releases the model once and sets a
 * flag that makes both click handlers return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using MonCtrlLib.Properties;
using Point = System.Drawing.Point;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Each factory is an internal settable delegate over its backing field, so code with
        /// internal access can replace how a dialog is built without changing the places that open
        /// it.
        /// </summary>
        internal Func<bool, IDialogExportGraph> CreateDialogExportGraph { get => _createDialogExportGraph; set => _createDialogExportGraph = value; }
        internal Func<IMonitorControl, int, IDialogSignalMask> CreateDialogSignalMask { get => _createDialogSignalMask; set => _createDialogSignalMask = value; }
        internal Func<IDialogSelecetDrive> CreateDialogSelecetDrive { get => _createDialogSelectDrive; set => _createDialogSelectDrive = value; }
        internal Func<IDlgWait> CreateDialogWait { get => _createDlgWait; set => _createDlgWait = value; }
        internal Func<IMonitorControl, IDialogAlignSignals> CreateDialogAlignSignals { get => _createDialogAlignSignals; set => _createDialogAlignSignals = value; }
        internal Func<IMonitorControl, IDialogSearchData> CreateDialogSearchData { get => _createDialogSearchData; set => _createDialogSearchData = value; }
        internal Func<IMonitorControl, IMessageWindowService, IDialogArithmeticSignals> CreateDialogArithmeticSignals { get => _createDialogArithmeticSignals; set => _createDialogArithmeticSignals = value; }
        internal Func<IMessageWindowService, IDialogMonitorSettings> CreateDialogMonitorSettings { get => _createMonitorSettings; set => _createMonitorSettings = value; }
        internal Func<IDialogChartSetting> CreateDialogChartSettings { get => _createDialogChartSettings; set => _createDialogChartSettings = value; }
        internal Func<IMessageWindowService, IDialogWait> CreateWaitDialog { get => _createDialogWait; set => _createDialogWait = value; }
        internal Func<IMessageWindowService, IDialogZoom> CreateDialogZoom { get => _createDialogZoom; set => _createDialogZoom = value; }

        #region private Lazy dialogs


        /// <summary>
        /// The dialog is cached on the model, not on the presenter. The first read builds it from
        /// the view and stores it. If the factory returns null, the next read calls the factory
        /// again.
        /// </summary>
        IDialogAlignSignals DialogAlignSignals
        {
            get { return _model.DlgAlignSignals ?? (_model.DlgAlignSignals = CreateDialogAlignSignals(_view)); }
        }

        /// <summary>
        /// Built lazily with both the view and the message window service, then kept on the model.
        /// </summary>
        private IDialogArithmeticSignals DialogArithmeticSignals
        {
            get { return _model.DlgArithmeticSignals ?? (_model.DlgArithmeticSignals = CreateDialogArithmeticSignals(_view, _messageWindowService)); }
        }


        private IDialogSearchData DialogSearchData
        {
            get { return _model.DlgSearchData ?? (_model.DlgSearchData = CreateDialogSearchData(_view)); }
        }

        /// <summary>
        /// Uses CreateWaitDialog (IDialogWait), which is cached. The drive-change handler instead
        /// calls CreateDialogWait (IDlgWait) and builds a new wait dialog each time.
        /// </summary>
        private IDialogWait DialogWait
        {
            get { return _model.WaitDialog ?? (_model.WaitDialog = CreateWaitDialog(_messageWindowService)); }
        }

        /// <summary>
        /// Created once and kept on the model, so the Location set by the zoom handler carries over
        /// between clicks.
        /// </summary>
        private IDialogZoom DialogZoom
        {
            get { return _model.DialogZoom ?? (_model.DialogZoom = CreateDialogZoom(_messageWindowService)); }
        }

        #endregion

        #region "toolbox Events"

        /// <summary>
        /// Moves the monitored signals to another drive. It does nothing without a view, after
        /// disposal, or while monitoring runs. Drives are compared by the key Channel * 1000 +
        /// DriveNode, so channel 2, node 5 gives 2005.
        /// </summary>
        public void toolboxButtonChangeDrive_Click(object sender, EventArgs e)
        {
            if (_view == null)
                return;

            if (_disposed)
                return;

            if ((_model.MonitorState == MonitorState.running))
                return;

            // A key of 0 means no key has been set yet, and the first drive-bound signal sets it.
            // Each later signal with a different key shows the confirmation again, so mixed drives
            // can prompt several times. Cancel aborts the whole change.
            int driveId = 0;
            foreach (ISignal s in this._model.Signals)
            {
                if (s.ParameterDto == null)
                    continue;
                if (driveId == 0)
                    driveId = s.Channel * 1000 + s.DriveNode;
                if (driveId != s.Channel * 1000 + s.DriveNode)
                {
                    _messageWindowService.ShowDialog(DialogType.Confirmation, new DialogConfiguration(GetLangString("DialogTitle"), GetLangString("msgOpenNewFile"), Guid.NewGuid(), MessageBoxButton.OKCancel));
                    if (_messageWindowService.Result == MessageBoxResult.Cancel)
                        return;
                }
            }

            // Cancel here ends the handler before any dialog opens or any signal changes.
            if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
                return;

            IDeviceDrive selectedDrive = null;

            // This one drive list is used for the preselection, for the dialog's list and for
            // matching the name the user picks.
            IList<IDeviceDrive> drives = OPCServer.GetDrives();

            foreach (IDeviceDrive drive in drives)
            {
                // The drive preselected in the dialog is the one of the first signal in the list,
                // whether or not that signal has a drive parameter.
                if (this._model.Signals.Count() > 0 &&
                    drive.Channel == this._model.Signals[0].Channel && 
                    drive.DriveNode == this._model.Signals[0].DriveNode)
                {
                    selectedDrive = drive;
                    break;
                }
            }

            // The finally block disposes the dialog whether the user confirms, cancels or an
            // exception is thrown.
            IDialogSelecetDrive selectDriveDialog = CreateDialogSelecetDrive();
            try
            {
                // Places the dialog at the view's top-left client corner, in screen coordinates.
                selectDriveDialog.Location = _view.PointToScreen(_view.ClientRectangle.Location);
                if (selectedDrive != null)
                    selectDriveDialog.SelectedDrive = selectedDrive.Name;
                selectDriveDialog.DriveList = drives;

                // Only OK changes the signals. For any other result, control still reaches the
                // reset sequence after the finally block.
                if (DialogResult.OK == selectDriveDialog.ShowDialog())
                {
                    // Drives are matched by name, and the loop has no break, so if two drives
                    // share a name the last one wins. If no drive matches, the handler returns and
                    // skips the reset sequence.
                    IDeviceDrive selectedDevice = null;
                    foreach (IDeviceDrive d in drives)
                    {
                        if (d.Name == selectDriveDialog.SelectedDrive)
                        {
                            selectedDevice = d;
                        }
                    }
                    if (selectedDevice == null)
                        return;

                    // Signals are collected here rather than removed in place, so _model.Signals
                    // is not changed while it is being enumerated.
                    List<ISignal> delList = new List<ISignal>();

                    // The wait dialog sits at the drive dialog's location while the parameters are
                    // re-resolved. The finally block disposes it even if TestParameter throws.
                    IDlgWait waitDialog = CreateDialogWait();
                    try
                    {
                        waitDialog.Location = selectDriveDialog.Location;
                        waitDialog.SetWaitText(GetLangString("MonitorControl.WaitForm.lblInfoText"));
                        waitDialog.Show();
                        foreach (ISignal signal in _model.Signals)
                        {
                            // Signals with no ParameterDto are not bound to a drive parameter.
                            // Those that carry an app parameter are kept unchanged; those with neither
                            // are dropped.
                            if (signal.ParameterDto == null)
                            {
                                if (signal.AppParameterDto == null)
                                    delList.Add(signal);
                                continue;
                            }
                            // Re-resolves the signal's group and index on the chosen drive.
                            // A null result means the drive lacks that variable, so the signal is
                            // dropped.
                            ParameterDTO sym = this.OPCServer.TestParameter(selectedDevice.Channel, selectedDevice.DriveNode, signal.Group, signal.Index);
                            if (sym == null)
                            {
                                delList.Add(signal);
                                continue;
                            }
                            // The same signal object is kept and only its ParameterDto is
                            // replaced.
                            signal.ParameterDto = sym;
                        }
                    }
                    finally
                    {
                        if (waitDialog != null)
                            waitDialog.Dispose();
                    }

                    foreach (ISignal signal in delList)
                        _model.Signals.Remove(signal);
                    // Cleared so the list can be reused to collect duplicates without removing the
                    // already removed signals a second time.
                    delList.Clear();

                    // Pairwise O(n²) scan for signals with the same drive, group and index.
                    // The later entry of each pair is marked, so the first occurrence survives. An
                    // entry duplicated several times can be added to delList more than once, and
                    // each extra Remove call is made again.
                    for (int index1 = 0; index1 < _model.Signals.Count(); ++index1)
                        for (int index2 = index1 + 1; index2 < _model.Signals.Count(); ++index2)
                            if ((_model.Signals[index1].Channel == _model.Signals[index2].Channel)
                              && (_model.Signals[index1].DriveNode == _model.Signals[index2].DriveNode)
                              && (_model.Signals[index1].Group == _model.Signals[index2].Group)
                              && (_model.Signals[index1].Index == _model.Signals[index2].Index))
                                delList.Add(_model.Signals[index2]);
                    foreach (ISignal signal in delList)
                        _model.Signals.Remove(signal);
                }
            }
            finally
            {
                if (selectDriveDialog != null) 
                    selectDriveDialog.Dispose(); 
            }

            // The reset sequence switches to online data mode and raises MonitorUpdated with that
            // mode before the state becomes idle. It then clears and rebuilds the display, signal
            // data, channel list, toolbox buttons and legend, and opens the legend.
            _model.MonitorMode = MonitorMode.OnLineData;
            StopMonitoring();
            _model.MonitorState = MonitorState.idle;
            ClearDisplay();
            ReinitializeSignalData();
            InitChList();
            UpdateToolboxButtons();
            InitLegend(false);
            OpenLegend(true);
        }

        /// <summary>
        /// Opens the modal zoom dialog under the same three guards as the drive change. An X of 0
        /// counts as not yet placed, so the dialog moves to the view's screen origin. After that
        /// its position is kept on later openings.
        /// </summary>
        public void toolboxButtonZoom_Click(object sender, EventArgs e)
    {
            if (_view == null) return;
            if (_disposed) return;
            if ((_model.MonitorState == MonitorState.running)) return;

            Point p = DialogZoom.Location;
            if (p.X == 0)
                DialogZoom.Location = _view.PointToScreen(new Point(0, 0));

            this.DialogZoom.ShowDialog();
        }

        /// <summary>
        /// Raises MonitorUpdated with the current mode, with the view as sender. Any actual
        /// stopping is done by the subscribers. With no subscribers, the call has no effect.
        /// </summary>
        private void StopMonitoring()
        {
            if (MonitorUpdated != null)
            {
                MonitorUpdated(_view, new MonitorUpdatedEventArgs { Mode = _model.MonitorMode });
            }
        }

        /// <summary>Raises MonitorUpdated with the mode and the files on the monitor (as 035 does
        /// after files are opened or dropped in file mode)</summary>
        private void UpdateFileInfo()
        {
            // FileNames receives _model.FilesOnMonitor as it is. The null check skips raising the
            // event when nothing is subscribed.
            if (MonitorUpdated != null)
            {
                MonitorUpdated(_view, new MonitorUpdatedEventArgs { Mode = _model.MonitorMode, FileNames = _model.FilesOnMonitor });
            }
        }

        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Repeated calls return at once. The model is disposed only when disposing is true, but
        /// _disposed is set in either case, and the click handlers check it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
                return;

            if (disposing)
            {
                _model?.Dispose();
            }

            this._disposed = true;
        }

        /// <summary>
        /// Public entry point. It always takes the disposing path, so the model is released.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
               

        #region Private Methods



        #endregion
    }
}
