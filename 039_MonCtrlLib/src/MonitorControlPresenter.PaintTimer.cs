/*
 * Runs the monitor display's periodic work on each timer tick, doing nothing until a view exists,
 * the model is initialized, the presenter is not disposed and the model is not locked. On the
 * first tick that passes these checks, it loads or saves the signal setup, builds the combo boxes,
 * menus and legend, and offers to reopen the newest temporary log directory. Each passing tick
 * then handles pending search requests and auto-scaling, shows the start/stop message or checks
 * for a timed stop, and redraws legend highlights and scales. It also refreshes texts after a
 * language change, syncs the time scale and decides whether the title is visible, and finally
 * calls HandleDataloggerData. All state lives in _model and _view, where flags such as FirstTime,
 * AskedToSearch and LanguageChanged act as one-shot requests that this method clears.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Paint display
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PaintTimer_Tick(object sender, EventArgs e)
        {
            string data;
            string[] tokenData;
            string[] tmpData;
            int nDataSetPosition, divider;
            int ttLogHours, ttLogMinutes;
            string dispstr;
            bool isVisible;
            bool isDataloggingView;
            Rectangle d;
            Rectangle rect;

            // Each guard ends the tick without any effect. Because a locked model returns here,
            // the IsLocked check further down can only see a lock that was taken during this same
            // tick.
            if (_view == null)
            {
                return;
            }

            if (!_model.IsInitialized)
            {
                return;
            }

            if (_disposed)
            {
                return;
            }

            if (_model.IsLocked)
            {
                return;
            }

            if (_model.FirstTime)
            {
                // The flag is cleared before setup starts, so the setup below runs at most once,
                // even if one of its calls throws.
                _model.FirstTime = false;

                // If signals already exist, they are saved as the default configuration. Otherwise
                // ReadClick2Xml(true) is called, and any nonzero result clears both the arithmetic
                // and the ordinary signal lists, so setup goes on with no signals.
                if (_model.Signals.Count != 0)
                {
                    SaveDefaultConfiguration(true);
                }
                else if (ReadClick2Xml(true) != 0)
                {
                    _model.ArithmeticSignals.Clear();
                    _model.Signals.Clear();
                }

                GraphSignalRenderer();
                RenewComboBoxSignals();
                populateLineStyleCombobox();
                populateLineWidthCombobox();
                InitializeMenus();
                PopulateColorCombobox();
                InitChList();
                ReinitializeSignalData();
                ClearBuffers();
                InitLegend(false);
                OpenLegend(true);

                isDataloggingView = false;

                if (_fileSystem.Directory.Exists(_model.MonitorSettings.PathOfTemporaryFiles))
                {
                    // Collects the subdirectories of the temporary-file path that match the
                    // pattern given by MDrmLDNy8GE604ofLp1(18192).
                    tokenData = _fileSystem.Directory.GetDirectories(_model.MonitorSettings.PathOfTemporaryFiles, MDrmLDNy8GE604ofLp1(18192));

                    if (tokenData.Length != 0)
                    {
                        data = tokenData[0];

                        // Picks the directory name that sorts last under the culture-sensitive
                        // string.Compare. For example, with ...\A, ...\C and ...\B, data ends as
                        // ...\C. The first pass compares the entry with itself and changes
                        // nothing.
                        for (nDataSetPosition = 0; nDataSetPosition < tokenData.Length; nDataSetPosition++)
                        {
                            if (string.Compare(data, tokenData[nDataSetPosition]) < 0)
                            {
                                data = tokenData[nDataSetPosition];
                            }
                        }

                        // Only when the chosen directory holds files matching this pattern is the
                        // user asked, with Yes/No, whether to reopen it.
                        tmpData = _fileSystem.Directory.GetFiles(data, MDrmLDNy8GE604ofLp1(18236));

                        if (tmpData.Length != 0)
                        {
                            _messageWindowService.ShowDialog(DialogType.Warning,
                                                    new DialogConfiguration(GetLangString(MDrmLDNy8GE604ofLp1(18268)),
                                                        GetLangString(MDrmLDNy8GE604ofLp1(18312)), new Guid(MDrmLDNy8GE604ofLp1(18364)),
                                                            MessageBoxButton.YesNo, null, null,
                                                            ContentDisplayMethod.Text, null, null, null));

                            if (_messageWindowService.Result == MessageBoxResult.Yes)
                            {
                                // Buffers and signal data are reset before the old log is loaded,
                                // so nothing from the current session mixes into it.
                                ClearBuffers();
                                ReinitializeSignalData();

                                if (_model.Signals.Count > 0)
                                {
                                    // Integer division: 10 files with 3 signals gives 3 files.
                                    // With no signals the count is set to 0, which avoids dividing
                                    // by zero.
                                    _model.NumberOfFiles = tmpData.Length / _model.Signals.Count;
                                }
                                else
                                {
                                    _model.NumberOfFiles = 0;
                                }

                                // The chosen directory becomes the current file name before
                                // FetchDataIntoDisplayBuffer(-1) loads it. The monitor state is
                                // then set to stopped.
                                _model.FileName = data;
                                FetchDataIntoDisplayBuffer(-1);
                                _model.MonitorState = MonCtrlLib.MonitorState.stopped;

                                isDataloggingView = true;
                            }
                        }
                    }
                }

                // Old temporary files are deleted; the current directory too unless a log was
                // reopened from it above. The extra step below runs only when no log was reopened.
                if (isDataloggingView)
                {
                    StopAndDeleteTemporaryFiles(false, false);
                }
                else
                {
                    StopAndDeleteTemporaryFiles(false, true);
                    InitializeLogFile();
                }
            }

            if (_model.PanelSizeMonitor > 0)
            {
                // Counts down by Interval / 50 on each tick. With an interval of 100 the step is
                // 2, so a value of 10 reaches zero after 5 ticks, and then the view is shown and
                // laid out. An interval below 50 gives a step of zero, so the count then stays
                // where it is.
                _model.PanelSizeMonitor = _model.PanelSizeMonitor - _view.PaintTimer.Interval / 50;

                if (_model.PanelSizeMonitor <= 0)
                {
                    _view.Visible = true;
                    LayoutControls();
                }
            }

            if (_model.IsLocked)
            {
                _view.Enabled = false;
            }
            else
            {
                _view.Enabled = true;
            }

            // A value of 1 starts a search with false and a value of 2 with true. The value is
            // reset to 0 first, so each request fires once; any other value is left alone.
            if (_model.AskedToSearch == 1)
            {
                _model.AskedToSearch = 0;
                StartSearch(false);
            }

            if (_model.AskedToSearch == 2)
            {
                _model.AskedToSearch = 0;
                StartSearch(true);
            }

            // While auto-scaling is on, each tick takes the ranges from the displayed values.
            if (_model.AutoScale)
            {
                AutoScaleSignals();
            }

            if (_model.Signals.Count == 0)
            {
                // Nothing in this method makes the legend or the signal panel visible again once
                // signals exist.
                _view.ListViewLegend.Visible = false;
                _view.SignalPanel.Visible = false;
            }

            dispstr = "";

            // The message label is used only in online mode while the monitor is stopped and the
            // start condition is not by hand. Its text is built from localized strings joined by
            // separators from MDrmLDNy8GE604ofLp1.
            if (_model.MonitorMode == MonCtrlLib.MonitorMode.OnLineData &&
                _model.MonitorState == MonCtrlLib.MonitorState.stopped &&
                _model.MonitorSettings.StartCondition != StartStopCondition.byHand)
            {
                if (_model.MonitorSettings.StartCondition == StartStopCondition.byTime)
                {
                    _model.MessageLabel.BackColor = _view.ChartCtrl.BackColor;
                    _model.MessageLabel.ForeColor = _view.ChartCtrl.ForeColor;

                    dispstr = string.Concat(dispstr, GetLangString(MDrmLDNy8GE604ofLp1(18440)), MDrmLDNy8GE604ofLp1(92), _model.MonitorSettings.StartTime.ToString());
                    dispstr = string.Concat(dispstr, MDrmLDNy8GE604ofLp1(18122), GetLangString(MDrmLDNy8GE604ofLp1(18494)), MDrmLDNy8GE604ofLp1(6));
                }

                if (_model.MonitorSettings.StopCondition != StartStopCondition.byHand)
                {
                    // Splits the duration into hours and minutes. For example, 5430 seconds gives
                    // 5430 / 3600 = 1 hour and 5430 % 3600 / 60 = 1830 / 60 = 30 minutes; the
                    // remaining 30 seconds are not shown.
                    ttLogHours = _model.MonitorSettings.MeasurementDurationInSeconds / 3600;
                    ttLogMinutes = _model.MonitorSettings.MeasurementDurationInSeconds % 3600 / 60;

                    dispstr = string.Concat(new string[]
                    {
                        dispstr, MDrmLDNy8GE604ofLp1(18568), GetLangString(MDrmLDNy8GE604ofLp1(18652)), MDrmLDNy8GE604ofLp1(92),
                        ttLogHours.ToString(), MDrmLDNy8GE604ofLp1(92), GetLangString(MDrmLDNy8GE604ofLp1(18704)), MDrmLDNy8GE604ofLp1(92),
                        ttLogMinutes.ToString(), MDrmLDNy8GE604ofLp1(92), GetLangString(MDrmLDNy8GE604ofLp1(18732)), MDrmLDNy8GE604ofLp1(6)
                    });
                    dispstr = string.Concat(dispstr, MDrmLDNy8GE604ofLp1(16426), GetLangString(MDrmLDNy8GE604ofLp1(18764)), MDrmLDNy8GE604ofLp1(6));
                }
                else
                {
                    dispstr = string.Concat(dispstr, MDrmLDNy8GE604ofLp1(18568), GetLangString(MDrmLDNy8GE604ofLp1(18576)), MDrmLDNy8GE604ofLp1(6));
                }

                _model.MessageLabel.Text = dispstr;
                _model.MessageLabel.Show();

                // Once the start time has been reached, the online line diagram is shown and the
                // start condition is switched to by hand. This makes the enclosing condition
                // false, so later ticks take the else branch instead.
                if (_model.MonitorSettings.StartCondition == StartStopCondition.byTime &&
                    DateTime.Now >= _model.MonitorSettings.StartTime)
                {
                    ShowOnlineLineDiagram();
                    _model.MonitorSettings.StartCondition = StartStopCondition.byHand;
                }
            }
            else
            {
                _model.MessageLabel.Hide();

                // The chart is redrawn while running with the scrollbar at position 0, or when the
                // selected signal has changed since the last tick.
                if ((_view.HScrollBar.Value == 0 &&
                     _model.MonitorState == MonCtrlLib.MonitorState.running) ||
                    _model.OldSelectedSignal != _model.SelectedSignal)
                {
                    _view.ChartCtrl.Invalidate();
                }

                if (_model.MonitorState == MonCtrlLib.MonitorState.running ||
                    _model.MonitorState == MonCtrlLib.MonitorState.paused)
                {
                    if (_model.MonitorSettings.StopCondition == StartStopCondition.byTime)
                    {
                        divider = 1000000;

                        // Elapsed seconds are measurement index × SampleInterval / 1000000. For
                        // example, index 50000 with an interval of 1000 gives 50, so the stop
                        // fires once the duration is 50 seconds or less.
                        if (GetMeasurementIndex() * _model.MonitorSettings.SampleInterval / divider >= _model.MonitorSettings.MeasurementDurationInSeconds)
                        {
                            StopMonitorExternal();
                            // Setting the stop condition to by hand keeps this timed stop from
                            // firing again on later ticks. The stop is then logged, reported in a
                            // dialog, and the chart is redrawn.
                            _model.MonitorSettings.StopCondition = StartStopCondition.byHand;
                            _logger.Info(string.Concat(GetLangString(MDrmLDNy8GE604ofLp1(18838)), MDrmLDNy8GE604ofLp1(11778), GetLangString(MDrmLDNy8GE604ofLp1(18880))));

                            _messageWindowService.ShowDialog(DialogType.Information,
                                                    new DialogConfiguration(GetLangString(MDrmLDNy8GE604ofLp1(18880)),
                                                        GetLangString(MDrmLDNy8GE604ofLp1(18838)), new Guid(MDrmLDNy8GE604ofLp1(18938)),
                                                            MessageBoxButton.OK, null, null,
                                                            ContentDisplayMethod.Text, null, null, null));

                            _view.ChartCtrl.Invalidate();
                        }
                    }
                }
            }

            // If the legend has shrunk below the old index, the old index is reset to -1, so the
            // change handling below neither reads a missing row nor skips a needed redraw.
            if (_model.OldSelectedSignal >= _view.ListViewLegend.Items.Count)
            {
                _model.OldSelectedSignal = -1;
            }

            // When the selected position changes, the second cell of the old and of the new row is
            // redrawn. The value -1 means no row, and out-of-range indices are skipped. The new
            // position is then stored so the next tick only acts on a further change.
            if (_model.OldSelectedSignal != _model.SelectedSignal)
            {
                d = new Rectangle(0, 0, 1, 1);

                if (_model.SelectedSignal != -1 &&
                    _model.SelectedSignal < _view.ListViewLegend.Items.Count)
                {
                    d = _view.ListViewLegend.Items[_model.SelectedSignal].SubItems[1].Bounds;
                    _view.ListViewLegend.Invalidate(d);
                }

                if (_model.OldSelectedSignal != -1 &&
                    _model.OldSelectedSignal < _view.ListViewLegend.Items.Count)
                {
                    d = _view.ListViewLegend.Items[_model.OldSelectedSignal].SubItems[1].Bounds;
                    _view.ListViewLegend.Invalidate(d);
                }

                _model.OldSelectedSignal = _model.SelectedSignal;
            }

            // These three updates run on every tick that passes the early guards, whatever the
            // monitor state.
            _view.HorzScale.Invalidate();
            AdjustLabels(false);
            UpdateFileInfo();

            // After a language change, the tooltips, legend, label texts and menus are rebuilt.
            // The flag is cleared last, so the refresh runs once per change.
            if (_model.LanguageChanged)
            {
                InitializeToolTips();
                InitLegend(true);
                _view.LabelActiveSignal.Text = GetLangString(MDrmLDNy8GE604ofLp1(19014));
                _view.LabelScaleX.Text = GetLangString(MDrmLDNy8GE604ofLp1(19052));
                _view.LabelSearch.Text = GetLangString(MDrmLDNy8GE604ofLp1(19076));
                _view.CheckBoxDisablePolling.Text = GetLangString(MDrmLDNy8GE604ofLp1(19100));
                InitializeMenus();
                _model.LanguageChanged = false;
            }

            // The style's time scale length is copied and the X-scale box updated only when it has
            // changed, which avoids setting the text on every tick.
            if (GetTimeScaleLength(_model) != this.MonCtrlStyle.TimeScaleLength)
            {
                SetModelTimeScaleLength(_model, this.MonCtrlStyle.TimeScaleLength);
                _view.TextBoxScaleX.Text = GetTimeScaleLength(_model).ToString();
            }

            // The title stays visible only when its bounds intersect none of the four cursor
            // labels; any non-empty overlap hides it.
            isVisible = true;

            // Both bounds are converted to screen coordinates, so labels with different parent
            // controls can be compared in one coordinate space.
            rect = Rectangle.Intersect(_view.LabelTitle.RectangleToScreen(_view.LabelTitle.ClientRectangle), _view.LabelLeftCursor.RectangleToScreen(_view.LabelLeftCursor.ClientRectangle));
            if (!rect.IsEmpty)
            {
                isVisible = false;
            }

            rect = Rectangle.Intersect(_view.LabelTitle.RectangleToScreen(_view.LabelTitle.ClientRectangle), _view.LabelLeftCursor2.RectangleToScreen(_view.LabelLeftCursor2.ClientRectangle));
            if (!rect.IsEmpty)
            {
                isVisible = false;
            }

            rect = Rectangle.Intersect(_view.LabelTitle.RectangleToScreen(_view.LabelTitle.ClientRectangle), _view.LabelRightCursor.RectangleToScreen(_view.LabelRightCursor.ClientRectangle));
            if (!rect.IsEmpty)
            {
                isVisible = false;
            }

            rect = Rectangle.Intersect(_view.LabelTitle.RectangleToScreen(_view.LabelTitle.ClientRectangle), _view.LabelRightCursor2.RectangleToScreen(_view.LabelRightCursor2.ClientRectangle));
            if (!rect.IsEmpty)
            {
                isVisible = false;
            }

            _view.LabelTitle.Visible = isVisible;

            // Datalogger data is handled only after all display updates for this tick are done.
            HandleDataloggerData();
        }
    }
}
