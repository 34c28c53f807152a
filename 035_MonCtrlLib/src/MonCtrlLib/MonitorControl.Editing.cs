/*
 * Lays out the per-row overlay controls (check boxes, value, name and status labels, and the
 * in-place edit text boxes) over the sub-item cells of the itemList list view, and commits or
 * cancels the two numeric in-place edits. LayoutControls stores the geometry it last laid out
 * against and returns early when nothing has changed. txtValue and txtName edit the row at
 * currentIndex: a signal row gets its scale or offset set, and a channel row gets its low or high
 * alarm set. The editCancelPending flag is shared between the key-press and leave handlers so that
 * Escape hides a box without its text being applied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Moves and shows or hides every overlay slot so it matches the cell bounds the list view
        /// reports; passing true for bSignalSelPrior skips the unchanged-geometry check and forces
        /// a full relayout.
        /// </summary>
        private void LayoutControls(bool bSignalSelPrior)
        {
            if (autoStart)
                return;
            if (itemList.Items.Count == 0)
                return;
            if (ShowSelection)
                return;

            // The first item's bounds change whenever the list scrolls or its columns resize, so
            // they act as a cheap signature of the current layout.
            Rectangle rectangle = itemList.Items[0].Bounds;
            // Nothing is redone unless a relayout is forced, or the first-item bounds, row count,
            // list size or current row differ from the stored values; plotWidth holds the
            // signal-plus-channel count and plotHeight holds the last currentIndex.
            if (!bSignalSelPrior
                && rectangle == plotArea
                && plotWidth == GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels())
                && lastItemCount == itemList.Height
                && lastViewWidth == itemList.Width
                && currentIndex == plotHeight)
                return;

            // Update the stored values before laying out, so the next call with the same geometry
            // returns early.
            plotHeight = currentIndex;
            lastItemCount = itemList.Height;
            lastViewWidth = itemList.Width;
            plotArea = rectangle;
            plotWidth = GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels());

            // Every slot up to MaxNumberOfSignals is visited, including unused ones, so that
            // surplus controls are hidden.
            for (int index1 = 0; index1 < MaxNumberOfSignals; index1++)
            {
                valueLabels[index1].BackColor = GetBackColor(GetConversionSettings());
                valueLabels[index1].ForeColor = GetForeColor(GetConversionSettings());
                valueLabels2[index1].BackColor = GetBackColor(GetConversionSettings());
                valueLabels2[index1].ForeColor = GetForeColor(GetConversionSettings());
                nameLabels[index1].BackColor = GetBackColor(GetConversionSettings());
                nameLabels[index1].ForeColor = GetForeColor(GetConversionSettings());
                statusLabels2[index1].BackColor = GetBackColor(GetConversionSettings());
                statusLabels2[index1].ForeColor = GetForeColor(GetConversionSettings());
                valueLabels[index1].Font = GetLabelFont(GetConversionSettings());

                // A slot gets no row when it is past the list's items or past signals plus
                // channels; with 3 signals and 2 channels, slots 5 and up are hidden.
                if (index1 >= itemList.Items.Count
                    || index1 >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
                {
                    secondaryCheckBoxes[index1].Visible = false;
                    channelCheckBoxes[index1].Visible = false;
                    valueLabels[index1].Visible = false;
                    valueLabels2[index1].Visible = false;
                    nameLabels[index1].Visible = false;
                    statusLabels2[index1].Visible = false;
                    continue;
                }

                // Each sub-item column has a fixed overlay: 2 and 4 hold the check boxes, 5 and 6
                // hold txtTimebase and titleTextBox, 7 to 10 hold the labels, and 11 and 12 hold
                // the edit boxes txtValue and txtName.
                for (int index2 = 0; index2 < itemList.Items[index1].SubItems.Count; index2++)
                {
                    rectangle = itemList.Items[index1].SubItems[index2].Bounds;

                    if (index1 == currentIndex)
                    {
                        // When any cell of the current row lies in the top 20 pixels or at or
                        // below the list's bottom edge, the edit boxes are hidden. They are still
                        // moved afterwards, so they are already in place if shown again.
                        if (rectangle.Top < 20 || rectangle.Top >= itemList.Height)
                        {
                            txtTimebase.Visible = false;
                            titleTextBox.Visible = false;
                            txtValue.Visible = false;
                            txtName.Visible = false;
                        }

                        if (index2 == 5)
                        {
                            // Parenting to itemList makes the copied cell coordinates, which are
                            // relative to the list view, position the box directly.
                            txtTimebase.Parent = itemList;
                            txtTimebase.Left = rectangle.Left;
                            txtTimebase.Top = rectangle.Top;
                            txtTimebase.Width = rectangle.Width;
                            txtTimebase.Height = rectangle.Height;
                        }
                        if (index2 == 6)
                        {
                            titleTextBox.Parent = itemList;
                            titleTextBox.Left = rectangle.Left;
                            titleTextBox.Top = rectangle.Top;
                            titleTextBox.Width = rectangle.Width;
                            titleTextBox.Height = rectangle.Height;
                        }
                        if (index2 == 11)
                        {
                            txtValue.Parent = itemList;
                            txtValue.Left = rectangle.Left;
                            txtValue.Top = rectangle.Top;
                            txtValue.Width = rectangle.Width;
                            txtValue.Height = rectangle.Height;
                        }
                        if (index2 == 12)
                        {
                            txtName.Parent = itemList;
                            txtName.Left = rectangle.Left;
                            txtName.Top = rectangle.Top;
                            txtName.Width = rectangle.Width;
                            txtName.Height = rectangle.Height;
                        }
                    }

                    if (index2 == 2)
                    {
                        channelCheckBoxes[index1].Top = rectangle.Top + 2;
                        // Centres the check box in its cell; a cell at Left 100 and Width 40 with
                        // a 14-pixel-wide box gives Left 113.
                        channelCheckBoxes[index1].Left = rectangle.Left + (rectangle.Width - channelCheckBoxes[index1].Width) / 2;
                        channelCheckBoxes[index1].BringToFront();
                        // Cells whose top is above 10 pixels are treated as scrolled out of view
                        // and their overlay is hidden.
                        channelCheckBoxes[index1].Visible = rectangle.Top >= 10;
                    }
                    if (index2 == 4)
                    {
                        secondaryCheckBoxes[index1].Top = rectangle.Top + 2;
                        secondaryCheckBoxes[index1].Left = rectangle.Left + (rectangle.Width - secondaryCheckBoxes[index1].Width) / 2;
                        secondaryCheckBoxes[index1].BringToFront();
                        secondaryCheckBoxes[index1].Visible = rectangle.Top >= 10;
                    }
                    if (index2 == 7)
                    {
                        // Labels are inset one pixel on each side, so a 60×17 cell at (200, 40)
                        // yields a 58×15 label at (201, 41).
                        valueLabels[index1].Left = rectangle.Left + 1;
                        valueLabels[index1].Top = rectangle.Top + 1;
                        valueLabels[index1].Width = rectangle.Width - 2;
                        valueLabels[index1].Height = rectangle.Height - 2;
                        valueLabels[index1].BringToFront();
                        valueLabels[index1].Visible = rectangle.Top >= 10;
                    }
                    if (index2 == 8)
                    {
                        valueLabels2[index1].Left = rectangle.Left + 1;
                        valueLabels2[index1].Top = rectangle.Top + 1;
                        valueLabels2[index1].Width = rectangle.Width - 2;
                        valueLabels2[index1].Height = rectangle.Height - 2;
                        valueLabels2[index1].BringToFront();
                        valueLabels2[index1].Visible = rectangle.Top >= 10;
                    }
                    if (index2 == 9)
                    {
                        nameLabels[index1].Left = rectangle.Left + 1;
                        nameLabels[index1].Top = rectangle.Top + 1;
                        nameLabels[index1].Width = rectangle.Width - 2;
                        nameLabels[index1].Height = rectangle.Height - 2;
                        nameLabels[index1].BringToFront();
                        nameLabels[index1].Visible = rectangle.Top >= 10;
                    }
                    if (index2 == 10)
                    {
                        statusLabels2[index1].Left = rectangle.Left + 1;
                        statusLabels2[index1].Top = rectangle.Top + 1;
                        statusLabels2[index1].Width = rectangle.Width - 2;
                        statusLabels2[index1].Height = rectangle.Height - 2;
                        statusLabels2[index1].BringToFront();
                        statusLabels2[index1].Visible = rectangle.Top >= 10;
                    }
                }
            }
        }

        /// <summary>
        /// Set only while an edit box is being hidden for Escape, so a leave handler that runs
        /// during that hide returns without applying the text.
        /// </summary>
        private bool editCancelPending;

        /// <summary>
        /// Enter only hides txtValue, and the value is applied by the leave handling. Escape sets
        /// the cancel flag around the hide, then clears it and redraws the list and picInfo.
        /// </summary>
        private void HandleEditKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                txtValue.Hide();
            if (e.KeyChar == (char)27)
            {
                editCancelPending = true;
                txtValue.Visible = false;
                editCancelPending = false;
                RefreshListView();
                picInfo.Invalidate();
            }
        }

        /// <summary>
        /// Parses txtValue with the row's own ParseValue. Rows below the signal count are signals,
        /// and the rest index channels by the remainder: with 4 signals, currentIndex 5 is channel
        /// 1.
        /// </summary>
        private void HandleEditLeave(object sender, EventArgs e)
        {
            double result = 0d;
            // The box is hidden before the cancel check, so it closes whether or not the edit is
            // applied.
            txtValue.Visible = false;
            if (editCancelPending)
                return;
            if (currentIndex < GetSignalCount(GetSignals()))
            {
                // A non-zero ParseValue result means the text was rejected; the message is shown
                // and no scale is set and no redraw happens.
                if (GetSignals()[currentIndex].ParseValue(txtValue.Text, out result) != 0)
                {
                    ShowMessage(ConvertValue(FormatItem(18940)));
                    return;
                }
                SetSignalScale(GetSignals()[currentIndex], result);
            }
            else
            {
                if (GetChannels()[currentIndex - GetSignalCount(GetSignals())].ParseValue(txtValue.Text, out result) != 0)
                {
                    ShowMessage(ConvertValue(FormatItem(18940)));
                    return;
                }
                // For channel rows the first edit box sets the low alarm instead of a scale.
                SetAlarmLow(GetChannels()[currentIndex - GetSignalCount(GetSignals())], result);
            }
            RefreshListView();
            picInfo.Invalidate();
        }

        /// <summary>
        /// Mirrors HandleEditKeyPress for txtName, sharing the same cancel flag.
        /// </summary>
        private void HandleCancelKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
                txtName.Hide();
            if (e.KeyChar == (char)27)
            {
                editCancelPending = true;
                txtName.Visible = false;
                editCancelPending = false;
                RefreshListView();
                picInfo.Invalidate();
            }
        }

        /// <summary>
        /// Like HandleEditLeave but for txtName, setting offset or high alarm. It hides the box
        /// only after a successful parse, so after a rejected entry the box stays visible with its
        /// text.
        /// </summary>
        private void HandleSecondEditLeave(object sender, EventArgs e)
        {
            double result = 0d;
            if (editCancelPending)
                return;
            if (currentIndex < GetSignalCount(GetSignals()))
            {
                if (GetSignals()[currentIndex].ParseValue(txtName.Text, out result) != 0)
                {
                    ShowMessage(ConvertValue(FormatItem(18940)));
                    return;
                }
                SetSignalOffset(GetSignals()[currentIndex], result);
            }
            else
            {
                if (GetChannels()[currentIndex - GetSignalCount(GetSignals())].ParseValue(txtName.Text, out result) != 0)
                {
                    ShowMessage(ConvertValue(FormatItem(18940)));
                    return;
                }
                // For channel rows the second edit box sets the high alarm, with the same
                // signal-count offset into GetChannels().
                SetAlarmHigh(GetChannels()[currentIndex - GetSignalCount(GetSignals())], result);
            }
            // Hiding and redrawing happen only here, after the value has been stored.
            txtName.Visible = false;
            RefreshListView();
            picInfo.Invalidate();
        }
    }
}
