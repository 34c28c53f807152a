/*
 * Fills per-row readout labels and list view columns for a monitor control, reading samples from a
 * two-dimensional grid and formatting them per signal or per channel. Rows are indexed with
 * signals first and channels after them, so an index below the signal count selects a signal and
 * larger indexes select channel (index minus signal count). UpdateLabels reads two horizontal
 * positions, progress and track, converts each to a grid column, and writes the two values, their
 * difference and the time between them. OnLabelMouseDown maps a clicked label back to its row, and
 * RefreshListView rewrites min, max, current and average columns. Both updating methods do nothing
 * while autoStart is set.
 */
using System;
using System.Windows.Forms;

namespace MonCtrlLib {
    public partial class MonitorControl : UserControl {

        /// <summary>
        /// Refreshes the four label arrays for each row; it does nothing while autoStart is set or
        /// while dragging is in progress.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateLabels() {
            double o, s, v, aa;
            int u, w, x, y;
            string z;

            if (this.autoStart) {
                return;
            }
            if (this.IsDragging) {
                return;
            }

            // The row count is capped by three limits at once: list view items, signals plus
            // channels, and the upper bound of the grid's first dimension, so no label or grid row
            // is indexed past its end.
            for (u = 0;
                 u < GetListViewItemCount(GetListViewItems(this.itemList))
                 && u < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels())
                 && u <= GetArrayUpperBound(this.sampleGrid, 0);
                 u++) {
                // Both readings start at 9.87654321E+09, which the code below treats as having no
                // value.
                o = 9.87654321E+09;
                s = 9.87654321E+09;
                v = GetScaledRate();

                // @Sample at the progress position
                w = (int)(v * (GetControlWidth(this.graphBox) - GetProgressPosition() - this.axisStep));
                // The pixel distance from the progress position to the right edge, times the
                // scaled rate, gives w samples back from rowCount. For example, rowCount 100 and w
                // 30 give column 69; if w is 120 the result -21 is wrapped by adding columnStep.
                x = this.rowCount - w - 1;
                if (x < 0) {
                    x += this.columnStep;
                }
                // A column outside the grid, or w larger than visibleRows, leaves the reading at
                // no value.
                if (x >= 0 && x <= GetArrayUpperBound(this.sampleGrid, 1) && this.visibleRows >= w) {
                    o = GetGridValue(this.sampleGrid, u, x);
                    // Walks left past cells holding either marker value to the nearest real
                    // sample, stopping at column 0.
                    while ((o == 9.87654321E+09 || o == 1.122334455667789E+17) && x > 0) {
                        x--;
                        o = GetGridValue(this.sampleGrid, u, x);
                    }
                    // If column 0 is reached and still holds the second marker, it is treated the
                    // same as no value.
                    if (o == 1.122334455667789E+17) {
                        o = 9.87654321E+09;
                    }
                } else {
                    o = 9.87654321E+09;
                }

                // @Sample at the track position
                y = (int)(v * (GetControlWidth(this.graphBox) - GetTrackPosition() - this.axisStep));
                // Same column lookup as above, for the track position.
                x = this.rowCount - y - 1;
                if (x < 0) {
                    x += this.columnStep;
                }
                if (x >= 0 && x <= GetArrayUpperBound(this.sampleGrid, 1) && this.visibleRows >= y) {
                    s = GetGridValue(this.sampleGrid, u, x);
                    while ((s == 9.87654321E+09 || s == 1.122334455667789E+17) && x > 0) {
                        x--;
                        s = GetGridValue(this.sampleGrid, u, x);
                    }
                    if (s == 1.122334455667789E+17) {
                        s = 9.87654321E+09;
                    }
                } else {
                    s = 9.87654321E+09;
                }

                // @Values
                z = (string)FormatItem(16642);
                // The first value is shown only when the progress position is not negative.
                // Otherwise the default text from FormatItem stays.
                if (GetProgressPosition() >= 0 && o != 9.87654321E+09) {
                    if (u < GetSignalCount(GetSignals())) {
                        z = (string)ScaleSampleValue(GetSignals()[u], o);
                    } else {
                        z = (string)ScaleAlternateSample(GetChannels()[u - GetSignalCount(GetSignals())], o);
                    }
                }
                SetControlCaption(this.valueLabels[u], z);

                z = (string)FormatItem(16642);
                // Unlike the first value, the second value does not depend on the progress
                // position.
                if (s != 9.87654321E+09) {
                    if (u < GetSignalCount(GetSignals())) {
                        z = (string)ScaleSampleValue(GetSignals()[u], s);
                    } else {
                        z = (string)ScaleAlternateSample(GetChannels()[u - GetSignalCount(GetSignals())], s);
                    }
                }
                SetControlCaption(this.valueLabels2[u], z);

                // @Difference
                z = (string)FormatItem(16642);
                // The difference is track minus progress, formatted by the same signal or channel
                // scaler as the values. It needs both readings present.
                if (GetProgressPosition() >= 0 && o != 9.87654321E+09 && s != 9.87654321E+09) {
                    if (u < GetSignalCount(GetSignals())) {
                        z = (string)ScaleSampleValue(GetSignals()[u], s - o);
                    } else {
                        z = (string)ScaleAlternateSample(GetChannels()[u - GetSignalCount(GetSignals())], s - o);
                    }
                }
                SetControlCaption(this.nameLabels[u], z);

                // @Time
                z = (string)FormatItem(16642);
                if (GetProgressPosition() >= 0) {
                    // The time label is set only when the track position lies after the progress
                    // position and the progress position's scaled value is not negative.
                    aa = ComputeScaledValue(GetTrackPosition()) - ComputeScaledValue(GetProgressPosition());
                    if (aa > 0d && ComputeScaledValue(GetProgressPosition()) >= 0d) {
                        // The format is picked by the largest power of ten, from 1000000 down to
                        // 10, that divides the sample interval. For example, an interval of 2500
                        // fails the tests for 1000000 through 1000 and passes the test for 100, so
                        // it uses the format from FormatItem(272).
                        if (GetSampleInterval(this.tickCounter) % 1000000 == 0) {
                            z = aa.ToString((string)FormatItem(240), (IFormatProvider)GetInvariantCulture());
                        } else if (GetSampleInterval(this.tickCounter) % 100000 == 0) {
                            z = aa.ToString((string)FormatItem(248), (IFormatProvider)GetInvariantCulture());
                        } else if (GetSampleInterval(this.tickCounter) % 10000 == 0) {
                            z = aa.ToString((string)FormatItem(256), (IFormatProvider)GetInvariantCulture());
                        } else if (GetSampleInterval(this.tickCounter) % 1000 == 0) {
                            z = aa.ToString((string)FormatItem(264), (IFormatProvider)GetInvariantCulture());
                        } else if (GetSampleInterval(this.tickCounter) % 100 == 0) {
                            z = aa.ToString((string)FormatItem(272), (IFormatProvider)GetInvariantCulture());
                        } else if (GetSampleInterval(this.tickCounter) % 10 == 0) {
                            z = aa.ToString((string)FormatItem(280), (IFormatProvider)GetInvariantCulture());
                        } else {
                            z = aa.ToString((string)FormatItem(288), (IFormatProvider)GetInvariantCulture());
                        }
                    }
                }
                SetControlCaption(this.statusLabels2[u], z);
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLabelMouseDown(object o, MouseEventArgs s) {
            // @Activated by a new Selection
            Label u;
            int v;

            // The sender must be a Label, or this cast throws.
            u = (Label)o;
            for (v = 0; v < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); v++) {
                // The sender is matched by reference against all four label arrays for each row.
                // The first match sets currentIndex and invalidates the list so that it redraws.
                if (object.ReferenceEquals(u, this.valueLabels[v])
                    || object.ReferenceEquals(u, this.valueLabels2[v])
                    || object.ReferenceEquals(u, this.nameLabels[v])
                    || object.ReferenceEquals(u, this.statusLabels2[v])) {
                    this.currentIndex = v;
                    InvalidateControl(this.itemList);
                    break;
                }
            }
            // The list gets focus even when no label matched.
            FocusControl(this.itemList);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshListView() {
            string o;
            int s;
            int c;

            // Like UpdateLabels, this method skips all work while autoStart is set.
            if (this.autoStart) {
                return;
            }

            // Unlike UpdateLabels, this loop is not bounded by the sample grid, because the values
            // come directly from the signals and channels.
            for (s = 0;
                 s < GetListViewItemCount(GetListViewItems(this.itemList))
                 && s < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels());
                 s++) {
                var subItems = GetListViewSubItems(GetListViewItemAt(GetListViewItems(this.itemList), s));
                if (s < GetSignalCount(GetSignals())) {
                    // @Min
                    o = (string)ScaleSampleValue(GetSignals()[s], GetChannelMinValue(GetSignals()[s]));
                    // Each column is written only when its text differs from the new string.
                    // Subitem indexes 5, 6, 11 and 12 are fixed column positions.
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 5)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 5), o);
                    }
                    // @Max
                    o = (string)ScaleSampleValue(GetSignals()[s], GetChannelMaxValue(GetSignals()[s]));
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 6)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 6), o);
                    }
                    // @Current
                    o = (string)ScaleSampleValue(GetSignals()[s], GetSignalValue(GetSignals()[s]));
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 11)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 11), o);
                    }
                    // @Average
                    o = (string)ScaleSampleValue(GetSignals()[s], GetSignalAverage(GetSignals()[s]));
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 12)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 12), o);
                    }
                } else {
                    // Channel rows use an offset past the signals, and only their min and max
                    // columns are updated. Columns 11 and 12 are left as they are.
                    c = s - GetSignalCount(GetSignals());
                    // @Min
                    o = (string)ScaleAlternateSample(GetChannels()[c], GetSignalMinValue(GetChannels()[c]));
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 5)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 5), o);
                    }
                    // @Max
                    o = (string)ScaleAlternateSample(GetChannels()[c], GetSignalMaxValue(GetChannels()[c]));
                    if (IsNotEqual(GetSubItemText(GetListViewSubItemAt(subItems, 6)), o)) {
                        SetSubItemText(GetListViewSubItemAt(subItems, 6), o);
                    }
                }
            }
        }
    }
}
