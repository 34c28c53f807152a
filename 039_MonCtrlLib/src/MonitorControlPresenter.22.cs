using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region [ 繪製曲線 ]

        private void UpdateCursorLabels(bool forceRefresh)
        {
            string leftText = "";
            string rightText = "";
            double leftTime;
            double rightTime;
            int labelLeft;
            int labelWidth;

            if (YGYGTE29gB == null)
            {
                return;
            }

            YGYGTE29gB.LeftCursorTimeLabel.Font = YGYGTE29gB.Font;
            YGYGTE29gB.LeftCursorValueLabel.Font = YGYGTE29gB.Font;
            YGYGTE29gB.RightCursorTimeLabel.Font = YGYGTE29gB.Font;
            YGYGTE29gB.RightCursorValueLabel.Font = YGYGTE29gB.Font;

            #region 左方游標
            // The left labels are hidden only while the cursor sits left of the panel (x < 0); any
            // x from 0 upward shows them.
            leftTime = PositionToTime(GetLeftCursorX());

            if (GetLeftCursorX() < 0)
            {
                YGYGTE29gB.LeftCursorTimeLabel.Visible = false;
                YGYGTE29gB.LeftCursorValueLabel.Visible = false;
            }
            else
            {
                // Label text is rebuilt only when forced or when the cursor time or x changed
                // since the last call; otherwise the old text stays and only the position below is
                // recomputed.
                if (forceRefresh ||
                    leftTime != kBQGRInkuY.LastLeftCursorTime ||
                    GetLeftCursorX() != kBQGRInkuY.LastLeftCursorX)
                {
                    leftText = "";

                    // With no plain signals the time label text stays empty, even if arithmetic
                    // signals exist.
                    if (kBQGRInkuY.Signals.Count > 0)
                    {
                        // SelectedSignalIndex spans plain signals first, then arithmetic signals.
                        // With 3 signals, index 4 selects ArithmeticSignals[1].
                        if (kBQGRInkuY.SelectedSignalIndex >= kBQGRInkuY.Signals.Count)
                        {
                            leftText = kBQGRInkuY.ArithmeticSignals[kBQGRInkuY.SelectedSignalIndex - kBQGRInkuY.Signals.Count].ToString();
                        }
                        else
                        {
                            leftText = kBQGRInkuY.Signals[kBQGRInkuY.SelectedSignalIndex].ToString();
                        }

                        string[] chrs = new string[5];

                        chrs[0] = leftText;
                        chrs[1] = "-";
                        chrs[2] = kBQGRInkuY.StartTime.AddSeconds(leftTime).ToShortDateString();
                        chrs[3] = "-";
                        chrs[4] = kBQGRInkuY.StartTime.AddSeconds(leftTime).ToLongTimeString();

                        leftText = String.Concat(chrs);
                    }

                    YGYGTE29gB.LeftCursorTimeLabel.Text = leftText;
                    YGYGTE29gB.LeftCursorTimeLabel.Top = 0;
                    YGYGTE29gB.LeftCursorTimeLabel.Visible = true;
                    YGYGTE29gB.LeftCursorTimeLabel.BackColor = Color.Transparent;
                    YGYGTE29gB.LeftCursorTimeLabel.BorderStyle = BorderStyle.None;

                    YGYGTE29gB.LeftCursorValueLabel.Top = YGYGTE29gB.LeftCursorTimeLabel.Bottom;
                    YGYGTE29gB.LeftCursorValueLabel.Visible = true;
                    YGYGTE29gB.LeftCursorValueLabel.BackColor = Color.Transparent;
                    YGYGTE29gB.LeftCursorValueLabel.BorderStyle = BorderStyle.None;

                    leftText = "";
                    leftText += FormatCursorTime(leftTime);
                    // LeftCursorValues is indexed with the same SelectedSignalIndex, so it must
                    // hold an entry for every plain and arithmetic signal.
                    leftText = String.Concat(leftText, "", kBQGRInkuY.LeftCursorValues[kBQGRInkuY.SelectedSignalIndex].ToString());

                    YGYGTE29gB.LeftCursorValueLabel.Text = leftText;
                }

                // The labels sit 10 px left of the cursor, aligned on the wider of the two. With
                // GraphLeft 40, cursor x 100 and width 80, Left is 50.
                labelLeft = 0;

                if (YGYGTE29gB.LeftCursorTimeLabel.Width > YGYGTE29gB.LeftCursorValueLabel.Width)
                {
                    labelLeft = kBQGRInkuY.GraphLeft + GetLeftCursorX() - 10 - YGYGTE29gB.LeftCursorTimeLabel.Width;
                }
                else
                {
                    labelLeft = kBQGRInkuY.GraphLeft + GetLeftCursorX() - 10 - YGYGTE29gB.LeftCursorValueLabel.Width;
                }

                // Clamped to 0 so the labels never start outside the chart's left edge.
                if (labelLeft < 0)
                {
                    labelLeft = 0;
                }

                YGYGTE29gB.LeftCursorTimeLabel.Left = labelLeft;
                YGYGTE29gB.LeftCursorValueLabel.Left = labelLeft;
            }
            #endregion

            #region 右方游標
            rightTime = PositionToTime(GetRightCursorX());

            // The right labels are hidden once the cursor reaches or passes the panel width.
            if (GetRightCursorX() >= YGYGTE29gB.GraphPanel.Width)
            {
                YGYGTE29gB.RightCursorTimeLabel.Visible = false;
                YGYGTE29gB.RightCursorValueLabel.Visible = false;
            }
            else
            {
                // The left cursor's time and x also count here, because the right labels can be
                // placed against the left cursor below.
                if (forceRefresh ||
                    rightTime != kBQGRInkuY.LastRightCursorTime ||
                    leftTime != kBQGRInkuY.LastLeftCursorTime ||
                    GetLeftCursorX() != kBQGRInkuY.LastLeftCursorX ||
                    GetRightCursorX() != kBQGRInkuY.LastRightCursorX)
                {
                    rightText = "";

                    if (kBQGRInkuY.Signals.Count > 0)
                    {
                        if (kBQGRInkuY.SelectedSignalIndex >= kBQGRInkuY.Signals.Count)
                        {
                            rightText = kBQGRInkuY.ArithmeticSignals[kBQGRInkuY.SelectedSignalIndex - kBQGRInkuY.Signals.Count].ToString();
                        }
                        else
                        {
                            rightText = kBQGRInkuY.Signals[kBQGRInkuY.SelectedSignalIndex].ToString();
                        }

                        string[] chrs = new string[5];

                        chrs[0] = rightText;
                        chrs[1] = "-";
                        chrs[2] = kBQGRInkuY.StartTime.AddSeconds(rightTime).ToShortDateString();
                        chrs[3] = "-";
                        chrs[4] = kBQGRInkuY.StartTime.AddSeconds(rightTime).ToLongTimeString();

                        rightText = String.Concat(chrs);
                    }

                    YGYGTE29gB.RightCursorTimeLabel.Text = rightText;
                    YGYGTE29gB.RightCursorTimeLabel.Top = 0;
                    YGYGTE29gB.RightCursorTimeLabel.Visible = true;
                    YGYGTE29gB.RightCursorTimeLabel.BackColor = Color.Transparent;
                    YGYGTE29gB.RightCursorTimeLabel.BorderStyle = BorderStyle.None;

                    YGYGTE29gB.RightCursorValueLabel.Top = YGYGTE29gB.RightCursorTimeLabel.Bottom;
                    YGYGTE29gB.RightCursorValueLabel.Visible = true;
                    YGYGTE29gB.RightCursorValueLabel.BackColor = Color.Transparent;
                    YGYGTE29gB.RightCursorValueLabel.BorderStyle = BorderStyle.None;

                    rightText = "";
                    rightText += FormatCursorTime(rightTime);
                    rightText = String.Concat(rightText, "", kBQGRInkuY.RightCursorValues[kBQGRInkuY.SelectedSignalIndex].ToString());

                    YGYGTE29gB.RightCursorValueLabel.Text = rightText;
                }

                // The wider label sets the width used for placement.
                labelWidth = YGYGTE29gB.RightCursorValueLabel.Width;

                if (YGYGTE29gB.RightCursorTimeLabel.Width > YGYGTE29gB.RightCursorValueLabel.Width)
                {
                    labelWidth = YGYGTE29gB.RightCursorTimeLabel.Width;
                }

                // First choice: 10 px right of the cursor, if the space to the panel's right edge
                // plus the right margin, minus 20 px of padding, fits the labels.
                if (kBQGRInkuY.GraphRightMargin + YGYGTE29gB.GraphPanel.Width - GetRightCursorX() - 20 >= labelWidth)
                {
                    YGYGTE29gB.RightCursorTimeLabel.Left = kBQGRInkuY.GraphLeft + GetRightCursorX() + 10;
                }
                else if (GetRightCursorX() - GetLeftCursorX() - 20 >= labelWidth)
                {
                    YGYGTE29gB.RightCursorTimeLabel.Left = kBQGRInkuY.GraphLeft + GetRightCursorX() - 10 - labelWidth;
                }
                else
                {
                    YGYGTE29gB.RightCursorTimeLabel.Left = kBQGRInkuY.GraphLeft + GetRightCursorX() + 10;
                }

                // Both right labels share one Left so they stay stacked in a column.
                YGYGTE29gB.RightCursorValueLabel.Left = YGYGTE29gB.RightCursorTimeLabel.Left;
            }
            #endregion

            // Saving these after both sections lets the next call skip rebuilding text while
            // nothing has moved.
            kBQGRInkuY.LastLeftCursorTime = leftTime;
            kBQGRInkuY.LastRightCursorTime = rightTime;
            kBQGRInkuY.LastLeftCursorX = GetLeftCursorX();
            kBQGRInkuY.LastRightCursorX = GetRightCursorX();
        }

        /// <summary>
        /// The format depends on which power of ten divides the sampling interval, tested from the
        /// largest down. The interval is rounded to int first, and 0 matches the first test.
        /// </summary>
        private string FormatCursorTime(double time)
        {
            int interval = Convert.ToInt32(kBQGRInkuY.SamplingInterval);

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

        public Core.Lib.Interface.IDeviceDrive DriveOfSignals
        {
            get => (Core.Lib.Interface.IDeviceDrive) kBQGRInkuY.Signals_DriveOfSignals;
            set => this.kBQGRInkuY.Signals_DriveOfSignals = value;
        }

        #endregion

        #region ArithmeticSignals
        /// <summary>
        /// The dialog opens only when the view exists, TVNGQ70rM6 is false, the model is not busy
        /// and the button is enabled.
        /// </summary>
        public void toolboxButtonArithmeticSignals_Click(object sender, EventArgs e)
        {
            if (YGYGTE29gB != null)
            {
                if (TVNGQ70rM6)
                {
                    return;
                }

                if (kBQGRInkuY.IsBusy)
                {
                    return;
                }

                if (!YGYGTE29gB.ArithmeticSignalsButton.Enabled)
                {
                    return;
                }

                // LoadSignals runs before ShowDialog so the dialog starts from the current signal
                // set.
                GetArithmeticSignalsForm().LoadSignals();

                if (GetArithmeticSignalsForm().ShowDialog() == DialogResult.OK)
                {
                    // The new signals are applied first, then the display buffer is refilled and
                    // the graph redrawn, so the redraw sees data for them.
                    ApplyArithmeticSignals();

                    FetchDataIntoDisplayBuffer(-1);

                    RefreshGraph();
                }

                // These run whether or not the dialog returned OK, so the toolbar and legend are
                // refreshed even after a cancel.
                CloseArithmeticSignalsForm();
                UpdateToolStrip();
                InitLegend(false);
            }
        }
        #endregion
    }
}
