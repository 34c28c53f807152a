/*
 * Searches one channel of the sample grid for the next crossing of a level on a chosen edge,
 * scrolling the time view until a crossing is found or the scroll range runs out. ApplyState reads
 * the level from the text box and prepares the scroll bar. It then calls RefreshPlot with the
 * channel and edge picked in the two combo boxes, keeping both buttons disabled meanwhile.
 * RefreshPlot shares IsDragging, lastPosition2, the progress position and the scroll bar with the
 * rest of the control, and pumps pending events between scroll steps so the graph repaints during
 * a long search. The other handlers record a button mode and copy the control's screen image to
 * the clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Scans one row at a time in sampleGrid for the channel, starting next to the row under
        /// the progress cursor; edge 0 matches rising crossings, 1 falling and 2 either. On a match
        /// the cursor moves to that row's pixel and the method returns; otherwise the time bar
        /// scrolls by one rate step and the scan repeats.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RefreshPlot(bool searchBack, int channel, double level, int edge)
        {
            // IsDragging stops a second search from starting while this one pumps events.
            if (IsDragging)
                return;
            if (channel > GetArrayUpperBound(sampleGrid, 0))
                return;
            if (!IsControlVisible(timeScrollBar))
                return;

            IsDragging = true;
            IsBusy = false;
            // Nothing in this method sets IsBusy to true, so apart from code run during
            // ProcessPendingEvents the loop ends only through one of the returns below.
            while (!IsBusy)
            {
                // The cursor row is the pixels from the cursor to the right edge, times rows per
                // pixel, counted back from the last row. With width 500, cursor 399, scale 2 and
                // rowCount 1000, cursor is 200 and start is 799, then start is clamped to between
                // 1 and columnStep - 1.
                double scale = GetScaledRate();
                int cursor = (int)((GetControlWidth(graphBox) - 1 - GetProgressPosition()) * scale);
                int start = rowCount - 1 - cursor;
                if (start < 1)
                    start = 1;
                if (start >= columnStep)
                    start = columnStep - 1;
                // first is the row at the graph's left edge; with the numbers above, 999 - 1000
                // gives -1, which is clamped to 0.
                int first = rowCount - 1 - (int)(scale * GetControlWidth(graphBox));
                if (first < 0)
                    first = 0;

                if (searchBack)
                {
                    double previous = sampleGrid[channel, start];
                    // The backward scan runs down from start - 1 and stops before first.
                    for (int row = start - 1; row > first; row--)
                    {
                        if (row < 0 || row > GetArrayUpperBound(sampleGrid, 1))
                            continue;
                        double current = sampleGrid[channel, row];
                        // Samples equal to either fixed value are skipped, and a previous value
                        // equal to the second one is replaced by the current sample so no crossing
                        // is reported against it.
                        if (current == 1.122334455667789e+17 || current == 9.87654321e+09)
                            continue;
                        if (previous == 9.87654321e+09)
                            previous = current;

                        // A crossing needs one side strictly past level: with level 5, going from
                        // 4 to 5 or from 5 to 6 is rising, while 5 to 5 is neither.
                        bool rising = (previous <= level && current > level) || (previous < level && current >= level);
                        bool falling = (previous >= level && current < level) || (previous > level && current <= level);
                        if ((rising && (edge == 0 || edge == 2)) || (falling && (edge == 1 || edge == 2)))
                        {
                            // Maps the row back to a pixel: row 700 with first 0 and scale 2 gives
                            // pixel 350.
                            int position = (int)((row - first) / scale);
                            // A crossing at the pixel found last time is passed over, so repeating
                            // the search moves on to the next one.
                            if (position != lastPosition2)
                            {
                                lastPosition2 = position;
                                SetProgressPosition(position);
                                IsDragging = false;
                                EvaluateFormula(-1);
                                InvalidateControl(graphBox);
                                InvalidateControl(RulerBox);
                                HideControl(MonitorGraph);
                                return;
                            }
                        }
                        previous = current;
                    }

                    int step = (int)GetRate();
                    // With maximum 1000, large change 100 and small change 1, limit is 901; from
                    // value 850 with step 100 the bar is set to 901, and the next pass that finds
                    // nothing ends the search with the cursor at -1.
                    int limit = GetScrollMaximum(timeScrollBar) - GetScrollLargeChange(timeScrollBar) + GetScrollSmallChange(timeScrollBar);
                    if (GetScrollValue(timeScrollBar) + step < limit)
                    {
                        SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) + step);
                        // With the cursor at the full width, cursor becomes zero or negative, so
                        // start lies at or past rowCount - 1 before clamping.
                        SetProgressPosition(GetControlWidth(graphBox));
                    }
                    else if (GetScrollValue(timeScrollBar) != limit)
                    {
                        SetScrollPosition(timeScrollBar, limit);
                        SetProgressPosition(GetControlWidth(graphBox));
                    }
                    else
                    {
                        IsDragging = false;
                        EvaluateFormula(-1);
                        InvalidateControl(graphBox);
                        SetProgressPosition(-1);
                        InvalidateControl(RulerBox);
                        HideControl(MonitorGraph);
                        return;
                    }
                }
                else
                {
                    double previous = sampleGrid[channel, start];
                    int row = start + 1;
                    if (row < 1)
                        row = 1;
                    // The forward scan runs from start + 1, kept at least 1, up to the last row.
                    for (; row < rowCount; row++)
                    {
                        if (row < 0 || row > GetArrayUpperBound(sampleGrid, 1))
                            continue;
                        double current = sampleGrid[channel, row];
                        if (current == 1.122334455667789e+17 || current == 9.87654321e+09)
                            continue;
                        if (previous == 9.87654321e+09)
                            previous = current;

                        bool rising = (previous <= level && current > level) || (previous < level && current >= level);
                        bool falling = (previous >= level && current < level) || (previous > level && current <= level);
                        if ((rising && (edge == 0 || edge == 2)) || (falling && (edge == 1 || edge == 2)))
                        {
                            int position = (int)((row - first) / scale);
                            if (position != lastPosition2)
                            {
                                lastPosition2 = position;
                                SetProgressPosition(position);
                                IsDragging = false;
                                EvaluateFormula(-1);
                                InvalidateControl(graphBox);
                                InvalidateControl(RulerBox);
                                HideControl(MonitorGraph);
                                return;
                            }
                        }
                        previous = current;
                    }

                    int step = (int)GetRate();
                    // With step 100, value 50 is set straight to 0, and at value 0 or 1 the search
                    // ends with the cursor at -1.
                    if (GetScrollValue(timeScrollBar) >= step)
                    {
                        SetScrollPosition(timeScrollBar, GetScrollValue(timeScrollBar) - step);
                        // With the cursor at pixel 0, start falls near first, so the next scan
                        // covers the newly shown view.
                        SetProgressPosition(0);
                    }
                    else if (GetScrollValue(timeScrollBar) >= 2)
                    {
                        SetProgressPosition(0);
                        SetScrollPosition(timeScrollBar, 0);
                    }
                    else
                    {
                        IsDragging = false;
                        EvaluateFormula(-1);
                        SetProgressPosition(-1);
                        InvalidateControl(graphBox);
                        InvalidateControl(RulerBox);
                        HideControl(MonitorGraph);
                        return;
                    }
                }

                // Redraws the overlay and MonitorGraph for the channel, then pumps events so the
                // scrolled view paints before the next pass.
                InvalidateControl(OverlayBox);
                EvaluateFormula(channel);
                ShowControl(MonitorGraph);
                ProcessPendingEvents();
            }

            // This is reached only when IsBusy turns true during the loop, and it restores the
            // same idle state as the returns above.
            HideControl(MonitorGraph);
            IsDragging = false;
            EvaluateFormula(-1);
            InvalidateControl(graphBox);
        }

        /// <summary>
        /// Records mode 2 only while the stop button is enabled, so clicks made while ApplyState
        /// has it disabled are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStopClicked(object sender, EventArgs e)
        {
            if (!StopButton.Enabled)
                return;
            buttonMode = 2;
        }

        /// <summary>
        /// Records mode 1 only while applyButton is enabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartClicked(object sender, EventArgs e)
        {
            if (!applyButton.Enabled)
                return;
            buttonMode = 1;
        }

        /// <summary>
        /// Runs one level search from the text box value. If parsing fails, an error message is
        /// shown and both buttons are re-enabled without searching.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyState(bool searchBack)
        {
            // Both buttons stay disabled until RefreshPlot returns or the level is rejected.
            SetControlEnabled(StopButton, false);
            SetControlEnabled(applyButton, false);

            double level = 0d;
            try
            {
                level = ParseDouble(GetControlCaption(ValueTextBox));
            }
            catch
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(19176)), ConvertValue(FormatItem(770)), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetControlEnabled(StopButton, true);
                SetControlEnabled(applyButton, true);
                return;
            }

            // When the bar sits at 0, it is moved to 1, a running monitor is paused and events are
            // pumped before the search; a backward search also starts with the cursor at the right
            // edge.
            if (IsControlVisible(timeScrollBar) && GetScrollValue(timeScrollBar) == 0)
            {
                if (searchBack)
                    SetProgressPosition(GetControlWidth(graphBox) - 1);
                SetScrollPosition(timeScrollBar, 1);
                if (monitorState == MonitorState.running)
                    monitorState = MonitorState.paused;
                ProcessPendingEvents();
            }

            SetTrackPosition(GetControlWidth(graphBox));
            RefreshPlot(searchBack, FirstCombo.SelectedIndex, level, EndComboBox.SelectedIndex);
            SetControlEnabled(StopButton, true);
            SetControlEnabled(applyButton, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSnapshotClicked(object sender, EventArgs e)
        {
            if (!SnapshotButton.Enabled)
                return;

            // The bitmap is sized to the control and receives the screen area that starts at the
            // control's top-left corner, then it is placed on the clipboard.
            Bitmap image = new Bitmap(GetControlWidthPixels(this), GetControlHeightPixels(this));
            CopyScreenToGraphics(CreateGraphicsFromImage(image), PointToScreen(new Point(0, 0)), new Point(0, 0), new Size(GetControlWidthPixels(this), GetControlHeightPixels(this)));
            SetClipboardData(image);
            ShowMessageWithOptions(ConvertValue(FormatItem(19234)), "", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
