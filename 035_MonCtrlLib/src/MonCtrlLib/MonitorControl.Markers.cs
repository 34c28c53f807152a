/*
 * Lets the user drag two vertical markers, start and stop, across graphBox, and shows a pair of
 * labels on RulerBox beside each marker. PictureBoxMove uses dataOffset to share state across
 * events: while no button is held it records which marker is under the pointer, and during a
 * left-button drag it moves that marker so that start stays left of stop. PictureBoxMouseUp clears
 * that state. UpdateMarkerLabels turns each marker position into a scaled value and places and
 * fills the labels. It caches the last positions and values so that label text is rebuilt only on
 * change or when forced. A marker dragged off the graph is hidden: start takes -1 and stop takes
 * the graph width.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using App.SignalDialogs;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Creates the SignalConfigDialog on first read and keeps it in cursorInfo. Setting the
        /// property to null makes the next read create a new dialog for this control.
        /// </summary>
        private SignalConfigDialog ConfigDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (cursorInfo == null)
                {
                    cursorInfo = new SignalConfigDialog(this);
                }
                return cursorInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cursorInfo = value;
            }
        }

        #region MouseEvent

        /// <summary>
        /// Ends a marker drag by releasing mouse capture on RulerBox and clearing dataOffset. After
        /// this, further moves only do hover detection until the left button is pressed again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PictureBoxMouseUp(object sender, MouseEventArgs e)
        {
            SetControlCursor(RulerBox, GetArrowCursor());
            SetControlCapture(RulerBox, false);
            dataOffset = 0;
            InvalidateControl(RulerBox);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PictureBoxMove(object sender, MouseEventArgs e)
        {
            // The pointer position is converted into graphBox client coordinates, so it compares
            // directly with the marker positions, which are graphBox x values.
            Point u = PointToClientOf(graphBox, GetMousePosition());

            if (GetMouseButton(e) != MouseButtons.Left)
            {
                // near a marker the cursor shows that it can be dragged
                if (AbsValue(u.X - GetTrackPosition()) < 6)
                {
                    // The stop marker is tested before the start marker. When both lie within 5
                    // pixels of the pointer, the stop marker is the one that gets dragged.
                    dataOffset = 2;
                    SetControlCursor(RulerBox, GetResizeCursor());
                }
                else if (AbsValue(u.X - GetProgressPosition()) < 6)
                {
                    dataOffset = 1;
                    SetControlCursor(RulerBox, GetResizeCursor());
                }
                else
                {
                    dataOffset = 0;
                    SetControlCursor(RulerBox, GetHoverCursor());
                }
            }
            else if (dataOffset == 1)
            {
                // drag the start marker
                SetProgressPosition(u.X);
                // Leaving the graph on either side parks the start marker at -1, which
                // UpdateMarkerLabels treats as hidden.
                if (GetProgressPosition() < 0 || GetProgressPosition() >= GetControlWidth(graphBox))
                {
                    SetProgressPosition(-1);
                }
                if (GetProgressPosition() > GetTrackPosition())
                {
                    // Keeps start strictly left of stop. With stop at 300 and the pointer at 350,
                    // start becomes 299.
                    SetProgressPosition(GetTrackPosition() - 1);
                }
            }
            else if (dataOffset == 2)
            {
                // drag the stop marker
                SetTrackPosition(u.X);
                if (GetTrackPosition() < 0 || GetTrackPosition() >= GetControlWidth(graphBox))
                {
                    // Leaving the graph parks the stop marker at the graph width.
                    // UpdateMarkerLabels treats a value of width or more as hidden.
                    SetTrackPosition(GetControlWidth(graphBox));
                }
                if (GetProgressPosition() > GetTrackPosition())
                {
                    // Keeps stop strictly right of start. With start at 100 and the pointer at 50,
                    // stop becomes 101.
                    SetTrackPosition(GetProgressPosition() + 1);
                }
            }

            if (dataOffset == 0)
            {
                SetControlCursor(RulerBox, GetArrowCursor());
            }
            // Both boxes are repainted because the markers are drawn over the graph and the ruler
            // shows their labels.
            InvalidateControl(RulerBox);
            InvalidateControl(graphBox);
        }

        #endregion

        #region GUIHandling

        /// <summary>
        /// Fills and positions minLabel and maxLabel for the start marker, and scaleLabel and
        /// footerLabel for the stop marker. Passing force rebuilds the text even when nothing has
        /// changed. The four cached fields are updated at the end of every call, including when
        /// labels are hidden.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMarkerLabels(bool force)
        {
            double startValue;
            double stopValue;
            int left;
            string text;
            int width;

            // Once parented to RulerBox, the labels' Left and Top values are RulerBox coordinates.
            SetControlParent(minLabel, RulerBox);
            SetControlParent(maxLabel, RulerBox);
            SetControlParent(scaleLabel, RulerBox);
            SetControlParent(footerLabel, RulerBox);

            // labels of the start marker
            startValue = ComputeScaledValue(GetProgressPosition());
            // A start position of -1, set while dragging off the graph, hides both start labels.
            if (GetProgressPosition() < 0)
            {
                SetControlVisible(minLabel, false);
                SetControlVisible(maxLabel, false);
            }
            else
            {
                // Text is rebuilt only when forced or when the start value or start position
                // differs from the previous call. Positioning below runs either way, so a width
                // change still moves the labels.
                if (force || startValue != lastPosition || GetProgressPosition() != lastIndex)
                {
                    text = "";
                    if (GetSignalCount(GetSignals()) > 0)
                    {
                        // The index runs over the signals first and then over the channels. With 3
                        // signals, an index of 4 picks channel 1.
                        if (GsKWSPkitR < GetSignalCount(GetSignals()))
                        {
                            text = (string)GetChannelLabel(GetSignals()[GsKWSPkitR]);
                        }
                        else
                        {
                            text = (string)GetSignalName(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())]);
                        }
                        // The first line is the name followed by the date and time reached by
                        // adding the marker value, in seconds, to lastUpdateTime.
                        text = (string)JoinStrings(new string[]
                        {
                            text,
                            (string)FormatItem(92),
                            lastUpdateTime.AddSeconds(startValue).ToShortDateString(),
                            (string)FormatItem(92),
                            lastUpdateTime.AddSeconds(startValue).ToLongTimeString()
                        });
                    }
                    SetControlCaption(minLabel, text);
                    SetControlTop(minLabel, 0);
                    SetControlVisible(minLabel, true);
                    SetControlBackColor(minLabel, GetWhiteColor());
                    SetLabelBorderStyle(minLabel, BorderStyle.None);

                    // maxLabel is stacked directly under minLabel.
                    SetControlTop(maxLabel, GetControlHeightValue(minLabel));
                    SetControlVisible(maxLabel, true);
                    SetControlBackColor(maxLabel, GetWhiteColor());
                    SetLabelBorderStyle(maxLabel, BorderStyle.None);

                    text = (string)FormatItem(16818);
                    // The number format depends on the largest power of ten, up to a million, that
                    // divides the sample interval. An interval of 5000 fails the 1000000, 100000
                    // and 10000 tests and passes the 1000 test, so the 16848 format is used. An
                    // interval divisible by a million uses plain ToString.
                    if (GetSampleInterval(tickCounter) % 1000000 == 0)
                        text = (string)JoinTwo(text, startValue.ToString());
                    else if (GetSampleInterval(tickCounter) % 100000 == 0)
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16828)));
                    else if (GetSampleInterval(tickCounter) % 10000 == 0)
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16838)));
                    else if (GetSampleInterval(tickCounter) % 1000 == 0)
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16848)));
                    else if (GetSampleInterval(tickCounter) % 100 == 0)
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16858)));
                    else if (GetSampleInterval(tickCounter) % 10 == 0)
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16868)));
                    else
                        text = (string)JoinTwo(text, startValue.ToString((string)FormatItem(16878)));

                    // The second line ends with the caption of the matching entry in valueLabels.
                    text = (string)JoinThree(text, FormatItem(16888), GetControlCaption(valueLabels[GsKWSPkitR]));
                    SetControlCaption(maxLabel, text);
                }

                // the labels stand left of the start marker, aligned by the wider one
                if (GetControlWidth(minLabel) > GetControlWidth(maxLabel))
                {
                    // The right edge of the wider label sits 10 pixels left of the marker, shifted
                    // by displayMode. With displayMode 40, start at 200 and widths 120 and 90,
                    // left becomes 110.
                    left = displayMode + GetProgressPosition() - 10 - GetControlWidth(minLabel);
                }
                else
                {
                    left = displayMode + GetProgressPosition() - 10 - GetControlWidth(maxLabel);
                }
                // Clamping keeps the labels from running off the left edge when the start marker
                // is near the graph's left side.
                if (left < 0)
                {
                    left = 0;
                }
                SetControlLeft(minLabel, left);
                SetControlLeft(maxLabel, left);
            }

            // labels of the stop marker
            stopValue = ComputeScaledValue(GetTrackPosition());
            // A stop position at or past the graph width hides both stop labels.
            if (GetTrackPosition() >= GetControlWidth(graphBox))
            {
                SetControlVisible(scaleLabel, false);
                SetControlVisible(footerLabel, false);
            }
            else
            {
                // The stop text is also rebuilt when the start value or start position changes,
                // not only when the stop changes.
                if (force || stopValue != lastRate || startValue != lastPosition ||
                    GetProgressPosition() != lastIndex || GetTrackPosition() != savedCount)
                {
                    text = "";
                    if (GetSignalCount(GetSignals()) > 0)
                    {
                        if (GsKWSPkitR < GetSignalCount(GetSignals()))
                        {
                            text = (string)GetChannelLabel(GetSignals()[GsKWSPkitR]);
                        }
                        else
                        {
                            text = (string)GetSignalName(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())]);
                        }
                        text = (string)JoinStrings(new string[]
                        {
                            text,
                            (string)FormatItem(92),
                            lastUpdateTime.AddSeconds(stopValue).ToShortDateString(),
                            (string)FormatItem(92),
                            lastUpdateTime.AddSeconds(stopValue).ToLongTimeString()
                        });
                    }
                    SetControlCaption(scaleLabel, text);
                    SetControlTop(scaleLabel, 0);
                    SetControlVisible(scaleLabel, true);
                    SetControlBackColor(scaleLabel, GetWhiteColor());
                    SetLabelBorderStyle(scaleLabel, BorderStyle.None);

                    SetControlTop(footerLabel, GetControlHeightValue(scaleLabel));
                    SetControlVisible(footerLabel, true);
                    SetControlBackColor(footerLabel, GetWhiteColor());
                    SetLabelBorderStyle(footerLabel, BorderStyle.None);

                    text = (string)FormatItem(16900);
                    if (GetSampleInterval(tickCounter) % 1000000 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString());
                    else if (GetSampleInterval(tickCounter) % 100000 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16828)));
                    else if (GetSampleInterval(tickCounter) % 10000 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16838)));
                    else if (GetSampleInterval(tickCounter) % 1000 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16848)));
                    else if (GetSampleInterval(tickCounter) % 100 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16858)));
                    else if (GetSampleInterval(tickCounter) % 10 == 0)
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16868)));
                    else
                        text = (string)JoinTwo(text, stopValue.ToString((string)FormatItem(16878)));

                    text = (string)JoinThree(text, FormatItem(16910), GetControlCaption(valueLabels2[GsKWSPkitR]));
                    SetControlCaption(footerLabel, text);
                }

                // Placement uses the wider of the two stop labels.
                width = GetControlWidth(footerLabel);
                if (GetControlWidth(scaleLabel) > GetControlWidth(footerLabel))
                {
                    width = GetControlWidth(scaleLabel);
                }

                // right of the stop marker if there is room, else left of it if it fits between the markers
                if (columnCount2 + GetControlWidth(graphBox) - GetTrackPosition() - 20 >= width)
                {
                    // Room to the right is tested first. With columnCount2 at 0, a width of 400,
                    // stop at 350 and labels 100 wide, only 30 pixels remain, so this branch is
                    // skipped.
                    SetControlLeft(scaleLabel, displayMode + GetTrackPosition() + 10);
                }
                else if (GetTrackPosition() - GetProgressPosition() - 20 >= width)
                {
                    // Used when the labels fit between the markers with 10 pixels to spare on each
                    // side. With start at 100 and stop at 350, the gap of 230 fits 100, so left
                    // becomes displayMode plus 240.
                    SetControlLeft(scaleLabel, displayMode + GetTrackPosition() - 10 - width);
                }
                else
                {
                    // When neither side has room, the labels go right of the marker anyway.
                    SetControlLeft(scaleLabel, displayMode + GetTrackPosition() + 10);
                }
                // footerLabel is left-aligned with scaleLabel.
                SetControlLeft(footerLabel, GetControlLeft(scaleLabel));
            }

            // These cached values are what the next call's change checks compare against.
            lastPosition = startValue;
            lastRate = stopValue;
            lastIndex = GetProgressPosition();
            savedCount = GetTrackPosition();
        }

        #endregion
    }
}
