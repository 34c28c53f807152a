/*
 * Adds drive or application parameters to the monitor as plotted signals and keeps two toolbox
 * combo boxes sized to their text. AddParameters refuses to run while monitoring is running or
 * paused. Otherwise it hands each DTO to AddParameter until the signal maximum is reached, colours
 * each new signal, and then rebuilds buffers, legend, layout and the saved configuration once.
 * AddParameter resolves the parameter source, rejects string types, and can leave file-data mode
 * after a Yes/No question. It registers the signal with its offset, scale and combo entry, and
 * resets start/stop conditions to manual.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;

using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

using Size = System.Drawing.Size;

#endregion

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Methods
        /// <summary>
        /// Fits the width of the combo box to its text,
        /// because the size in pixels depends on the content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void comboLineStyle_TextChanged(object sender, EventArgs e)
        {
            if (_view == null)
                return;
            if (_disposed)
                return;
            if ((_model.MonitorMode == MonitorMode.FileData))
                return;
            // The new width is the measured text width plus 20 pixels and the height is kept, so
            // text measuring 53 px gives a 73 px wide box; the handler does nothing in file-data
            // mode.
            var graphics = _view.ComboLineStyle.CreateGraphics();
            var size = graphics.MeasureString(_view.ComboLineStyle.Text, _view.PanelToolbox.Font).ToSize();
            _view.ComboLineStyle.Size = new Size(size.Width + 20, _view.ComboLineStyle.Height);
            graphics.Dispose();
            // The signal row is laid out again because the box width has just changed.
            RenewSignalPanel();
        }
        /// <summary>
        /// Fits the width of the combo box to its text,
        /// because the size in pixels depends on the content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void comboLineWidth_TextChanged(object sender, EventArgs e)
        {
            if (_view == null)
                return;
            if (_disposed)
                return;
            if ((_model.MonitorMode == MonitorMode.FileData))
                return;
            var graphics = _view.ComboLineWidth.CreateGraphics();
            var size = graphics.MeasureString(_view.ComboLineWidth.Text, _view.PanelToolbox.Font).ToSize();
            _view.ComboLineWidth.Size = new Size(size.Width + 20, _view.ComboLineWidth.Height);
            graphics.Dispose();
            RenewSignalPanel();
        }

        /// <summary>
        /// Each added signal also saves the configuration through AddParameter's true argument, and
        /// the loop ends with one more save and a full redraw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddParameters(List<ParameterBaseDTO> parameterDtoList)
        {
            if (_view == null)
                return;

            // Adding signals during a running or paused recording is refused with a logged warning
            // and an OK dialog, and nothing in the list is added.
            if (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused)
            {
                _logger.Warn(GetLangString("MSG_MIBITEMEDDED") ?? "");
                _messageWindowService.ShowDialog(DialogType.Warning,
                    new DialogConfiguration(
                            MonitorControl.GetLangString("MSG_MIBITEMEDDED"),
                            MonitorControl.GetLangString("TX_BLMONITORCONTROLEMRORQ"),
                            MessageWindowServiceIds.GeneralMessageWindowSid,
                        MessageBoxButton.OK));
                return;
            }

            foreach (var parameter in parameterDtoList)
            {
                //Check, maximum reached
                if (CheckAndDisplayExcessSignalsAddition())
                {
                    break;
                }

                var signal = AddParameter(parameter, true);

                // The colour is picked from the signal count after the add, so the third signal
                // gets GetCurveColor(3); rejected parameters return null and take no colour.
                if (signal != null)
                {
                    signal.SignalPen.Color = GetCurveColor(_model.Signals.Count);
                }
            }

            // Runs once after the loop, even if no parameter was added. Buffers are cleared and
            // the panel redrawn before the combo, legend and layout are rebuilt from the new
            // signal list.
            ReinitializeSignalData();
            ClearBuffers();
            _view.PanelActiveSignal.Invalidate();
            GraphSignalRenderer();
            RenewComboBoxSignals();
            InitLegend(false);
            OpenLegend(true);
            LayoutControls();
            SaveDefaultConfiguration(true);
        }

        /// <summary>
        /// Returns the new signal, or null on any rejection: no view, default composer version,
        /// null or unknown DTO, missing drive or parameter, string type, cancelled pause, a No
        /// answer, the signal limit, or a signal without a parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISignal AddParameter(ParameterBaseDTO parameterBaseDTO, bool saveConfiguration, IDriveParameterSource parSource = null)
        {
            ParameterDTO parameterDTO;
            ParameterViewModel parameter = null;
            AppParameterDTO appParameterDTO = null;
            List<string> paramStringRep = new List<string>();

            if (_view == null)
            {
                return null;
            }

            if (ComposerVersion == default(ComposerVersion))
            {
                return null;
            }

            if (parameterBaseDTO == null)
            {
                return null;
            }

            parameterDTO = parameterBaseDTO as ParameterDTO;

            if (parameterDTO != null)
            {
                // A supplied source is used directly. Otherwise the drive is chosen from the
                // Bluetooth connection or the OPC server by channel and node.
                if (parSource != null)
                {
                    parameter = parSource.GetParameterViewModel(parameterDTO.Group, parameterDTO.Index);
                    paramStringRep = parSource.GetParameterBitNames(parameterDTO.Group, parameterDTO.Index);
                }
                else
                {
                    IDeviceDrive parSourceDrive;

                    // A Bluetooth parameter always reads from the connected device and leaves demo
                    // or offline mode; the device is connected, so the reading loop does not try the
                    // server connection.
                    if (parameterBaseDTO.IsBluetoothDrive)
                    {
                        parSourceDrive = _bluetoothConnection.ActiveDrive;
                        IsDemoOrOffline = false;
                        _model.IsConnected = true;
                    }
                    else if (ComposerVersion == ComposerVersion.Entry && _bluetoothConnection.ActiveDrive != null)
                    {
                        parSourceDrive = _bluetoothConnection.ActiveDrive;
                    }
                    else
                    {
                        parSourceDrive = OPCServer.GetDrive(parameterDTO.Channel, parameterDTO.Node);
                    }

                    if (parSourceDrive == null)
                    {
                        return null;
                    }

                    parameter = parSourceDrive.GetParameterSource()?.GetParameterViewModel(parameterDTO.Group, parameterDTO.Index);

                    if (parameter == null)
                    {
                        return null;
                    }

                    paramStringRep = parSourceDrive.GetParameterSource()?.GetParameterBitNames(parameterDTO.Group, parameterDTO.Index);
                }

                // Covers the caller-supplied source path, whose lookup is not checked above.
                if (parameter == null)
                {
                    return null;
                }

                var parameterType = parameter.Parameter.Type;

                // Only scalar types can be plotted, so string parameters are rejected with a warning
                // (this version's parameter types hold no array, struct, domain or block type).
                if (parameterType == DriveParameterType.StringASCII
                    || parameterType == DriveParameterType.StringUTF8
                    || parameterType == DriveParameterType.ShortStringUTF8
                    || parameterType == DriveParameterType.StringAscii5
                    || parameterType == DriveParameterType.StringID)
                {
                    _logger.Info(GetLangString("OTTDMCHMAT") ?? "");
                    _messageWindowService.ShowDialog(DialogType.Warning,
                                            new DialogConfiguration(
                                                MonitorControl.GetLangString("OTTDMCHMAT"),
                                                MonitorControl.GetLangString("MSG_ADOUCPSTDTTTCATNA"),
                                                MessageWindowServiceIds.GeneralMessageWindowSid,
                                            MessageBoxButton.OK));
                    return null;
                }
            }
            else
            {
                // Only ParameterDTO and AppParameterDTO are accepted; any other subtype yields
                // null.
                appParameterDTO = parameterBaseDTO as AppParameterDTO;

                if (appParameterDTO == null)
                {
                    return null;
                }
            }

            // Cancelling the external pause prompt aborts the add before any model state changes.
            if (ProcessExternalPause(true) == MessageBoxResult.Cancel)
            {
                return null;
            }

            // Live signals cannot be mixed with file data, so the file signals are cleared once the
            // user agrees. If the user answers No, the signals and the file-data mode stay.
            if (_model.MonitorMode == MonitorMode.FileData)
            {
                _messageWindowService.ShowDialog(DialogType.Question, new DialogConfiguration(
                                            MonitorControl.GetLangString("MSG_WARNINGPARAMETER") + " " + GetLangString("IAOARU"),
                                            MonitorControl.GetLangString("TX_NSBLMOUIGBE"),
                                            MessageWindowServiceIds.GeneralMessageWindowSid,
                                            MessageBoxButton.YesNo));

                if (_messageWindowService.Result == MessageBoxResult.No)
                {
                    return null;
                }

                // On Yes, both plain and arithmetic signals are cleared, so the new signal becomes
                // index 0.
                _model.Signals.Clear();
                _model.ArithmeticSignals.Clear();
                _model.MonitorMode = MonitorMode.OnLineData;
                StopMonitoring();
            }

            _model.MonitorSettings.StartCondition = StartStopCondition.byHand;
            _model.MonitorState = MonitorState.idle;

            // By now file-data mode has already been left, so this StopMonitoring call runs only
            // when the mode was some value other than OnLineData.
            var previousMode = _model.MonitorMode;
            _model.MonitorMode = MonitorMode.OnLineData;

            if (previousMode != _model.MonitorMode)
            {
                StopMonitoring();
            }

            //Check, maximum reached
            if (CheckAndDisplayExcessSignalsAddition())
            {
                return null;
            }

            var signal = parameterDTO != null
                ? new Signal(parameterDTO, parameter.Parameter, _model.UseMonitorLogger, paramStringRep, _messageWindowService)
                : new Signal(appParameterDTO, _model.UseMonitorLogger, _messageWindowService);

            // A signal whose constructor leaves Parameter null is discarded before it touches the
            // signal list or the combo box.
            if (signal.Parameter == null)
            {
                return null;
            }

            _model.Signals.Add(signal);
            // Offset and scale are stored at the new signal's index, which is the count minus one,
            // so the third signal uses slot 2.
            _model.SignalOffsets[_model.Signals.Count - 1] = signal.Offset;
            _model.SignalScales[_model.Signals.Count - 1] = signal.Scale;

            // The key is the positional label, such as "Signal 2"; the "{1}" format uses only the
            // second argument, so the display value is the signal name.
            _view.ComboSignal.Items.Add(new KeyValuePair<string, string>(
                String.Format("Signal {0}", _model.Signals.Count - 1),
                String.Format("{1}", _model.Signals.Count - 1, signal.Name)));

            // The first signal becomes the selected combo entry and the active signal. Later adds
            // leave the current selection alone.
            if (_model.Signals.Count == 1)
            {
                _view.ComboSignal.SelectedIndex = 0;
                _model.ActiveSignal = 0;
            }

            // Both conditions are reset to manual and the state to idle, so adding a signal never
            // arms a triggered start or stop.
            _model.MonitorSettings.StartCondition = StartStopCondition.byHand;
            _model.MonitorSettings.StopCondition = StartStopCondition.byHand;
            _model.MonitorState = MonitorState.idle;

            // AddParameters passes true, so a batch saves once per added signal and once more at
            // the end.
            if (saveConfiguration)
            {
                SaveDefaultConfiguration(true);
            }

            // Application parameters have the display laid out again (the one-pixel shrink and
            // restore); drive parameters do not in this path.
            if (appParameterDTO != null)
            {
                RefreshDisplayLayout();
            }

            return signal;
        }
        #endregion
    }
}
