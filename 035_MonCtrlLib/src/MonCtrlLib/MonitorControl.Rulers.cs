/*
 * Draws the two scale strips beside the chart and keeps the channel selector in step with the
 * channel check boxes. PaintRuler fills the time ruler with evenly spaced grid lines and numeric
 * labels. PaintLabelBox writes value labels for the one channel picked by GsKWSPkitR down
 * ilelCJw8Z2 and resizes that box to fit them. SyncCheckBoxes rebuilds FirstCombo from the checked
 * boxes, and OnLoadSettings reads the chosen index back from the combo text and repaints every
 * area. Indices count signals first, then combined channels offset by the signal count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Paints the time ruler; nothing is drawn until the control is initialized or while
        /// autoStart is set.
        /// </summary>
        private void PaintRuler(object sender, PaintEventArgs e)
        {
            if (!isInitialized)
            {
                return;
            }
            if (autoStart)
            {
                return;
            }
            // One pixel wider than the box so the background also covers the rightmost column.
            Rectangle r = new Rectangle(0, 0, OverlayBox.Width + 1, OverlayBox.Height);
            SolidBrush brGray = new SolidBrush(GetTimeScaleBackgroundColor(GetConversionSettings()));
            e.Graphics.FillRectangle(brGray, r);
            brGray.Dispose();
            // There are count intervals and count + 1 tick positions. With no vertical grid
            // setting there are 10 intervals; with 4 grid lines, count is 5, and for a 401-pixel
            // box x = i * 400 / 5 gives 0, 80, 160 … 400.
            int count = 10;
            if (GetVerticalGridLines(GetConversionSettings()) > 0)
            {
                count = GetVerticalGridLines(GetConversionSettings()) + 1;
            }
            GetScaledRate();
            for (int i = 0; i <= count; i++)
            {
                int x = i * (OverlayBox.Width - 1) / count;
                Point p = new Point(x, OverlayBox.Height);
                Point top = new Point(x, 0);
                // The left edge gets a label but no line.
                if (i > 0)
                {
                    e.Graphics.DrawLine(GetChartPen(GetTimeScaleLinePen(GetConversionSettings())), p, top);
                }
                double nVal = ComputeRoundedValue(p.X);
                string sVal = "";
                // Decimal places follow the largest power of ten that divides the sample interval.
                // For example, 2500 is first divisible by 100 and gets "0.0000", 5000 is divisible
                // by 1000 and gets "0.000", and 20000 is divisible by 10000 and gets "0.0".
                if (GetSampleInterval(tickCounter) % 1000000 == 0)
                {
                    sVal = nVal.ToString(@"0.000", CultureInfo.InvariantCulture);
                }
                else if (GetSampleInterval(tickCounter) % 100000 == 0)
                {
                    sVal = nVal.ToString(@"0.00", CultureInfo.InvariantCulture);
                }
                else if (GetSampleInterval(tickCounter) % 10000 == 0)
                {
                    sVal = nVal.ToString(@"0.0", CultureInfo.InvariantCulture);
                }
                else if (GetSampleInterval(tickCounter) % 1000 == 0)
                {
                    sVal = nVal.ToString(@"0.000", CultureInfo.InvariantCulture);
                }
                else if (GetSampleInterval(tickCounter) % 100 == 0)
                {
                    sVal = nVal.ToString(@"0.0000", CultureInfo.InvariantCulture);
                }
                else if (GetSampleInterval(tickCounter) % 10 == 0)
                {
                    sVal = nVal.ToString(@"0.00000", CultureInfo.InvariantCulture);
                }
                else
                {
                    sVal = nVal.ToString(@"0.000000", CultureInfo.InvariantCulture);
                }
                // Negative values get no label, but their grid line has already been drawn.
                if (nVal < 0)
                {
                    continue;
                }
                // The last label is right-aligned 3 pixels inside the tick so it stays within the
                // box; all the others start at their tick.
                if (i == count)
                {
                    SizeF size = e.Graphics.MeasureString(sVal, GetTimeScaleFont(GetConversionSettings()));
                    SolidBrush brWhite = new SolidBrush(GetTimeScaleTextColor(GetConversionSettings()));
                    e.Graphics.DrawString(sVal, GetTimeScaleFont(GetConversionSettings()), brWhite, top.X - size.Width - 3f, 1f);
                    brWhite.Dispose();
                }
                else
                {
                    SolidBrush brWhite = new SolidBrush(GetTimeScaleTextColor(GetConversionSettings()));
                    e.Graphics.DrawString(sVal, GetTimeScaleFont(GetConversionSettings()), brWhite, top.X, 1f);
                    brWhite.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints value labels for the channel selected by GsKWSPkitR and widens or narrows
        /// ilelCJw8Z2 to fit the widest label. The background color is set even when there are no
        /// signals.
        /// </summary>
        private void PaintLabelBox(object sender, PaintEventArgs e)
        {
            if (autoStart)
            {
                return;
            }
            ilelCJw8Z2.BackColor = GetYScaleBackgroundColor(GetConversionSettings());
            if (GetSignalCount(GetSignals()) == 0)
            {
                return;
            }
            // Level_count intervals and Level_count + 1 label rows. With the default of 4 and a
            // height of 200, rows fall at y = 0, 50, 100, 150 and 200.
            int Level_count = 4;
            if (GetHorizontalGridLines(GetConversionSettings()) > 0)
            {
                Level_count = GetHorizontalGridLines(GetConversionSettings()) + 1;
            }
            // Minimum width of the label box. It grows to the widest label plus 10 pixels.
            int width = 30;
            Color color;
            // Indices below the signal count pick a signal's pen color, and the next range picks a
            // combined channel's. Any other index leaves the box without labels. If reading the
            // pen throws, Aquamarine is used instead.
            if (GsKWSPkitR < GetSignalCount(GetSignals()))
            {
                try
                {
                    color = GetChartPen(GetDisplayText(GetSignals()[GsKWSPkitR])).Color;
                }
                catch
                {
                    color = Color.Aquamarine;
                }
            }
            else if (GsKWSPkitR < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
            {
                try
                {
                    color = GetChartPen(GetResult(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())])).Color;
                }
                catch
                {
                    color = Color.Aquamarine;
                }
            }
            else
            {
                return;
            }
            SolidBrush brush = new SolidBrush(color);
            try
            {
                List<string> a = new List<string>();
                // Pass 0 draws only the top and bottom rows, and pass 1 draws the rest. Because
                // text already in the list is skipped, the end labels take priority, and a middle
                // row whose text matches a label already drawn is dropped.
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int i = 0; i <= Level_count; i++)
                    {
                        if ((pass != 0) || (i <= 0) || (i >= Level_count))
                        {
                            Point p = new Point(ilelCJw8Z2.Width, i * ilelCJw8Z2.Height / Level_count);
                            double relative = (double)(i * ilelCJw8Z2.Height) / (double)Level_count;
                            double level = InterpolateLevel(GsKWSPkitR, relative);
                            string sVal = "";
                            if (GsKWSPkitR < GetSignalCount(GetSignals()))
                            {
                                try
                                {
                                    sVal = ScaleSampleValue(GetSignals()[GsKWSPkitR], level);
                                }
                                catch
                                {
                                    sVal = FormatItem(16642);
                                }
                            }
                            else
                            {
                                try
                                {
                                    sVal = ScaleAlternateSample(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())], level);
                                }
                                catch
                                {
                                    sVal = FormatItem(16642);
                                }
                            }
                            bool blnBreak = false;
                            foreach (string j in a)
                            {
                                if (j.Equals(sVal))
                                {
                                    blnBreak = true;
                                    break;
                                }
                            }
                            if (!blnBreak)
                            {
                                a.Add(sVal);
                                {
                                    var withBlock = e.Graphics;
                                    Font font = GetYScaleFont(GetConversionSettings());
                                    SizeF sizeF = withBlock.MeasureString(sVal, font);
                                    // The bottom label is lifted by the font height plus 3 pixels
                                    // so it stays inside the box.
                                    if (i == Level_count)
                                    {
                                        withBlock.DrawString(sVal, font, brush, p.X - sizeF.Width - 3f, p.Y - font.Height - 3);
                                    }
                                    else
                                    {
                                        withBlock.DrawString(sVal, font, brush, p.X - sizeF.Width - 3f, p.Y);
                                    }
                                    if (sizeF.Width + 10f > width)
                                    {
                                        width = (int)sizeF.Width + 10;
                                    }
                                }
                            }
                        }
                    }
                }
                // The width is changed only when labels overflow or the box is more than 10 pixels
                // wider than needed, so slack of up to 10 pixels leaves the layout alone.
                // LayoutControls then arranges the controls for the new width.
                if (width > ilelCJw8Z2.Width)
                {
                    ilelCJw8Z2.Width = width;
                    LayoutControls();
                    return;
                }
                if (ilelCJw8Z2.Width - width > 10)
                {
                    ilelCJw8Z2.Width = width;
                    LayoutControls();
                }
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
        }

        private void HandleLabelClick(object sender, MouseEventArgs e)
        {
            ilelCJw8Z2.Focus();
        }

        #region Methods
        /// <summary>
        /// Refills FirstCombo with one entry per checked box: signals first, then combined
        /// channels. Each entry is the index, then FormatItem(92), then the label. The entry
        /// matching GsKWSPkitR is selected. The check box list must have at least signal count plus
        /// combined count entries.
        /// </summary>
        private void SyncCheckBoxes()
        {
            int selected = 0;
            FirstCombo.Items.Clear();
            for (int i = 0; i < GetSignalCount(GetSignals()); i++)
            {
                if (channelCheckBoxes[i].Checked)
                {
                    FirstCombo.Items.Insert(FirstCombo.Items.Count, string.Concat(i.ToString(), FormatItem(92), GetChannelLabel(GetSignals()[i])));
                    selected = i;
                    if (i == GsKWSPkitR)
                    {
                        FirstCombo.SelectedIndex = FirstCombo.Items.Count - 1;
                    }
                }
            }
            for (int j = 0; j < GetCombinedCount(GetChannels()); j++)
            {
                if (channelCheckBoxes[GetSignalCount(GetSignals()) + j].Checked)
                {
                    FirstCombo.Items.Insert(FirstCombo.Items.Count, string.Concat((GetSignalCount(GetSignals()) + j).ToString(), FormatItem(92), GetSignalName(GetChannels()[j])));
                    selected = GetSignalCount(GetSignals()) + j;
                    if (GetSignalCount(GetSignals()) + j == GsKWSPkitR)
                    {
                        FirstCombo.SelectedIndex = FirstCombo.Items.Count - 1;
                    }
                }
            }
            // When exactly one box is checked, that channel becomes the current one even if
            // GsKWSPkitR pointed elsewhere. With no boxes checked, the combo stays empty and
            // GsKWSPkitR is unchanged.
            if (FirstCombo.Items.Count == 1)
            {
                GsKWSPkitR = selected;
                FirstCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes the channel index from the first two characters of the combo text and falls back
        /// to 0 if parsing throws, for example when the text is shorter than two characters. It
        /// then invalidates every area and redraws.
        /// </summary>
        private void OnLoadSettings(object sender, EventArgs e)
        {
            try
            {
                GsKWSPkitR = int.Parse(FirstCombo.Text.Substring(0, 2));
            }
            catch (Exception ex)
            {
                GsKWSPkitR = 0;
            }
            try
            {
                itemList.Invalidate();
                ilelCJw8Z2.Invalidate();
                ControlPanel.Invalidate();
                RulerBox.Invalidate();
                // Runs the queued repaints before the graph is invalidated, so that a width change
                // made while painting the label box is laid out before UpdateDisplay runs. Any
                // exception from the redraw is ignored.
                Application.DoEvents();
                graphBox.Invalidate();
                UpdateDisplay(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills EndComboBox with three fixed entries and selects the first. Sorting is turned off
        /// so index 0 stays the first entry added.
        /// </summary>
        private void PopulateUnitCombo()
        {
            EndComboBox.Sorted = false;
            EndComboBox.Items.Clear();
            EndComboBox.Items.Add(ConvertValue(FormatItem(16750)));
            EndComboBox.Items.Add(ConvertValue(FormatItem(16772)));
            EndComboBox.Items.Add(ConvertValue(FormatItem(16794)));
            EndComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Clicking the ruler gives focus to OverlayBox, just as clicking the label box gives focus
        /// to ilelCJw8Z2.
        /// </summary>
        private void HandleRulerClick(object sender, MouseEventArgs e)
        {
            OverlayBox.Focus();
        }
        #endregion
    }
}
