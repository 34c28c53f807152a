/*
 * Fills and places the two pairs of text labels that follow the left and right chart cursors, and
 * handles the toolbox button that opens the arithmetic-signal dialog. UpdateCursorLabels reads the
 * cursor pixel positions from GetFirstCursor and GetSecondCursor and turns them into seconds with
 * GetTimeAtPosition. It rewrites label text only on a forced refresh or when a position or time
 * differs from what the model kept from the previous call, but it recomputes label placement on
 * every call. It then stores the new positions and times on the model for the next comparison.
 * FormatCursorTime picks the number format for the time from the model's sample interval.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region [ 繪製曲線 ]

        /// <summary>
        /// Each cursor has two stacked labels: the first holds the selected signal's text with a
        /// date and a time, and the second holds the formatted time followed by a legend label's
        /// text. Passing true for forceRefresh rewrites the text even when nothing has moved.
        /// </summary>
        private void UpdateCursorLabels(bool forceRefresh)
        {
            string leftText = "";
            string rightText = "";
            double leftTime;
            double rightTime;
            int labelLeft;
            int labelWidth;

            // Without a view the method returns before anything is stored, so the previous values
            // on the model stay as they were.
            if (_view == null)
            {
                return;
            }

            // The fonts are copied from the view on every call, so the labels pick up any change
            // to the view's font.
            _view.LabelLeftCursor.Font = _view.Font;
            _view.LabelLeftCursor2.Font = _view.Font;
            _view.LabelRightCursor.Font = _view.Font;
            _view.LabelRightCursor2.Font = _view.Font;

            #region 左方游標
            // The time is computed before the visibility test and stored at the end even when the
            // left labels are hidden.
            leftTime = GetTimeAtPosition(GetFirstCursor());

            // A negative first-cursor position hides both left labels and leaves their text
            // unchanged.
            if (GetFirstCursor() < 0)
            {
                _view.LabelLeftCursor.Visible = false;
                _view.LabelLeftCursor2.Visible = false;
            }
            else
            {
                if (forceRefresh ||
                    leftTime != _model.OldSecondsLeft ||
                    GetFirstCursor() != _model.OldCursorLeft)
                {
                    leftText = "";

                    // With no signals the first label's text stays an empty string.
                    if (_model.Signals.Count > 0)
                    {
                        // SelectedSignal indexes a combined list with plain signals first and
                        // arithmetic signals after them. With 3 signals, SelectedSignal 4 selects
                        // ArithmeticSignals[1].
                        if (_model.SelectedSignal >= _model.Signals.Count)
                        {
                            leftText = _model.ArithmeticSignals[_model.SelectedSignal - _model.Signals.Count].ToString();
                        }
                        else
                        {
                            leftText = _model.Signals[_model.SelectedSignal].ToString();
                        }

                        // The parts are joined as signal text, date and time, separated by
                        // hyphens. The date and time are StartTime plus the cursor's seconds.
                        string[] chrs = new string[5];

                        chrs[0] = leftText;
                        chrs[1] = "-";
                        chrs[2] = _model.StartTime.AddSeconds(leftTime).ToShortDateString();
                        chrs[3] = "-";
                        chrs[4] = _model.StartTime.AddSeconds(leftTime).ToLongTimeString();

                        leftText = String.Concat(chrs);
                    }

                    _view.LabelLeftCursor.Text = leftText;
                    _view.LabelLeftCursor.Top = 0;
                    _view.LabelLeftCursor.Visible = true;
                    _view.LabelLeftCursor.BackColor = Color.Transparent;
                    _view.LabelLeftCursor.BorderStyle = BorderStyle.None;

                    // Using the first label's Bottom stacks the second label directly under it.
                    _view.LabelLeftCursor2.Top = _view.LabelLeftCursor.Bottom;
                    _view.LabelLeftCursor2.Visible = true;
                    _view.LabelLeftCursor2.BackColor = Color.Transparent;
                    _view.LabelLeftCursor2.BorderStyle = BorderStyle.None;

                    leftText = "";
                    leftText += FormatCursorTime(leftTime);
                    // The selected row's value at this cursor is the text of its legend label
                    // (ValueLabels, column 7; UnitLabels, column 8, for the right cursor).
                    leftText = String.Concat(leftText, "", _model.ValueLabels[_model.SelectedSignal].Text);

                    _view.LabelLeftCursor2.Text = leftText;
                }

                labelLeft = 0;

                // The wider label sets the offset, so both labels end at least 10 px left of the
                // cursor. For example, with ChartCtrl.Left 50, cursor 200 and widths 120 and 80,
                // labelLeft = 50 + 200 - 10 - 120 = 120.
                if (_view.LabelLeftCursor.Width > _view.LabelLeftCursor2.Width)
                {
                    labelLeft = _view.ChartCtrl.Left + GetFirstCursor() - 10 - _view.LabelLeftCursor.Width;
                }
                else
                {
                    labelLeft = _view.ChartCtrl.Left + GetFirstCursor() - 10 - _view.LabelLeftCursor2.Width;
                }

                // Clamping to 0 keeps the labels inside the parent when the cursor is near the
                // chart's left edge.
                if (labelLeft < 0)
                {
                    labelLeft = 0;
                }

                _view.LabelLeftCursor.Left = labelLeft;
                _view.LabelLeftCursor2.Left = labelLeft;
            }
            #endregion

            #region 右方游標
            rightTime = GetTimeAtPosition(GetSecondCursor());

            // A second cursor at or beyond the chart width counts as off the chart, and both right
            // labels are hidden.
            if (GetSecondCursor() >= _view.ChartCtrl.Width)
            {
                _view.LabelRightCursor.Visible = false;
                _view.LabelRightCursor2.Visible = false;
            }
            else
            {
                // Any change to either cursor rewrites the right text. The Old values still hold
                // the previous call's data here because they are only updated at the end of the
                // method.
                if (forceRefresh ||
                    rightTime != _model.OldSecondsRight ||
                    leftTime != _model.OldSecondsLeft ||
                    GetFirstCursor() != _model.OldCursorLeft ||
                    GetSecondCursor() != _model.OldCursorRight)
                {
                    rightText = "";

                    if (_model.Signals.Count > 0)
                    {
                        if (_model.SelectedSignal >= _model.Signals.Count)
                        {
                            rightText = _model.ArithmeticSignals[_model.SelectedSignal - _model.Signals.Count].ToString();
                        }
                        else
                        {
                            rightText = _model.Signals[_model.SelectedSignal].ToString();
                        }

                        string[] chrs = new string[5];

                        chrs[0] = rightText;
                        chrs[1] = "-";
                        chrs[2] = _model.StartTime.AddSeconds(rightTime).ToShortDateString();
                        chrs[3] = "-";
                        chrs[4] = _model.StartTime.AddSeconds(rightTime).ToLongTimeString();

                        rightText = String.Concat(chrs);
                    }

                    _view.LabelRightCursor.Text = rightText;
                    _view.LabelRightCursor.Top = 0;
                    _view.LabelRightCursor.Visible = true;
                    _view.LabelRightCursor.BackColor = Color.Transparent;
                    _view.LabelRightCursor.BorderStyle = BorderStyle.None;

                    _view.LabelRightCursor2.Top = _view.LabelRightCursor.Bottom;
                    _view.LabelRightCursor2.Visible = true;
                    _view.LabelRightCursor2.BackColor = Color.Transparent;
                    _view.LabelRightCursor2.BorderStyle = BorderStyle.None;

                    rightText = "";
                    rightText += FormatCursorTime(rightTime);
                    // The second right label ends with the text of the selected row's UnitLabels
                    // entry.
                    rightText = String.Concat(rightText, "", _model.UnitLabels[_model.SelectedSignal].Text);

                    _view.LabelRightCursor2.Text = rightText;
                }

                // The wider of the two right labels decides whether they fit.
                labelWidth = _view.LabelRightCursor2.Width;

                if (_view.LabelRightCursor.Width > _view.LabelRightCursor2.Width)
                {
                    labelWidth = _view.LabelRightCursor.Width;
                }

                // The labels go right of the cursor when the space up to the chart width plus
                // GraphRightMargin leaves 20 px spare. For example, with width 500, margin 40,
                // cursor 400 and labelWidth 100, 40 + 500 - 400 - 20 = 120, which is at least 100,
                // so Left = ChartCtrl.Left + 410. Otherwise they go left of the cursor if they fit
                // between the two cursors. If neither fits, they still go on the right.
                if (_model.GraphRightMargin + _view.ChartCtrl.Width - GetSecondCursor() - 20 >= labelWidth)
                {
                    _view.LabelRightCursor.Left = _view.ChartCtrl.Left + GetSecondCursor() + 10;
                }
                else if (GetSecondCursor() - GetFirstCursor() - 20 >= labelWidth)
                {
                    _view.LabelRightCursor.Left = _view.ChartCtrl.Left + GetSecondCursor() - 10 - labelWidth;
                }
                else
                {
                    _view.LabelRightCursor.Left = _view.ChartCtrl.Left + GetSecondCursor() + 10;
                }

                // The second label shares the first label's Left, so the pair stays aligned.
                _view.LabelRightCursor2.Left = _view.LabelRightCursor.Left;
            }
            #endregion

            // These are stored whether or not the labels are visible, so the next call compares
            // against this call's positions.
            _model.OldSecondsLeft = leftTime;
            _model.OldSecondsRight = rightTime;
            _model.OldCursorLeft = GetFirstCursor();
            _model.OldCursorRight = GetSecondCursor();
        }

        /// <summary>
        /// The divisibility tests run from the largest power of ten down, and the first match wins.
        /// An interval of 250000 fails the 1000000 and 100000 tests and matches the 10000 test.
        /// Only a multiple of 1000000 uses the default ToString.
        /// </summary>
        private string FormatCursorTime(double time)
        {
            int interval = Convert.ToInt32(_model.MonitorSettings.SampleInterval);

            if (interval % 1000000 == 0)
            {
                return time.ToString();
            }
            if (interval % 100000 == 0)
            {
                return time.ToString("");
            }
            if (interval % 10000 == 0)
            {
                return time.ToString("");
            }
            if (interval % 1000 == 0)
            {
                return time.ToString("");
            }
            if (interval % 100 == 0)
            {
                return time.ToString("");
            }
            if (interval % 10 == 0)
            {
                return time.ToString("");
            }
            return time.ToString("");
        }

        /// <summary>
        /// Reads and writes go straight through to the model.
        /// </summary>
        public Core.Lib.Interface.IDeviceDrive DriveOfSignals
        {
            get => _model.DriveOfSignals;
            set => this._model.DriveOfSignals = value;
        }

        #endregion

        #region ArithmeticSignals
        /// <summary>
        /// The dialog opens only when the view exists, _disposed is false, the model is not busy
        /// and the button is enabled.
        /// </summary>
        public void toolboxButtonArithmeticSignals_Click(object sender, EventArgs e)
        {
            // Without a view the handler does nothing at all.
            if (_view != null)
            {
                if (_disposed)
                {
                    return;
                }

                if (_model.IsLocked)
                {
                    return;
                }

                if (!_view.ToolboxButtonArithmeticSignals.Enabled)
                {
                    return;
                }

                // The dialog's signals are refreshed before it is shown, so it lists the current
                // set.
                DialogArithmeticSignals.UpdateSignals();

                if (DialogArithmeticSignals.ShowDialog() == DialogResult.OK)
                {
                    // The buffers are reset first, then the display buffer is refilled and the
                    // graph redrawn, so the redraw sees data for the new signals.
                    ClearBuffers();

                    FetchDataIntoDisplayBuffer(-1);

                    RefreshView();
                }

                // These run whether or not the dialog returned OK: the dialog is dropped (the next
                // click builds it anew), and the toolbar and legend are refreshed even after a cancel.
                _model.DlgArithmeticSignals = null;
                UpdateToolboxButtons();
                InitLegend(false);
            }
        }
        #endregion
    }
}
