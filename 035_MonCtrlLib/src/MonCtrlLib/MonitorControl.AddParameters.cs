/*
 * Handles colour choice for the monitor's chart pens, sizes its selector combo boxes to their
 * captions, and adds drive parameters as signals. DeviceSelector's index addresses one list made
 * of the plain signals followed by the combined channels. UpdatePreview writes the ColorBox choice
 * into the selected item's chart pen, and RecolorChangedItems goes the other way, selecting the
 * ColorBox entry that matches that pen. AddParameters is refused while monitoring is running or
 * paused; otherwise it builds the signals, rebuilds buffers, tables and controls, and saves the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Core.Lib.BaseClass;
using Core.Lib;
using App.Drives.Parameters;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Applies the colour chosen in ColorBox to the pen of the item selected in DeviceSelector,
        /// then redraws the chart. Indices from the signal count upward refer to channels, so with
        /// 3 signals, index 4 maps to channel 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatePreview(object o, EventArgs s)
        {
            int i;
            string fi;

            i = GetSelectedIndex(DeviceSelector);

            // An out-of-range selection, including -1 when nothing is selected, leaves every pen
            // unchanged and skips the redraw.
            if (i < 0 || i >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
            {
                return;
            }

            fi = GetSelectedItem(ColorBox).ToString();

            if (i >= GetSignalCount(GetSignals()))
            {
                SetPenColor(GetChartPen(GetResult(GetChannels()[i - GetSignalCount(GetSignals())])), ParseColor(fi));
            }
            else
            {
                SetPenColor(GetChartPen(GetDisplayText(GetSignals()[i])), ParseColor(fi));
            }

            // Repainting the chart here makes the new pen colour visible at once.
            InvalidateControl(graphBox);
        }

        /// <summary>
        /// Selects the ColorBox entry whose colour equals the selected item's current pen. Only
        /// red, green and blue are compared, so alpha is ignored. The first match wins, and if
        /// nothing matches, the current selection stays as it was.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecolorChangedItems()
        {
            int i, j;
            Color color;
            Color colorStd;

            i = GetSelectedIndex(DeviceSelector);

            // This uses the same index range and signal-then-channel mapping as UpdatePreview.
            if (i < 0 || i >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))
            {
                return;
            }

            for (j = 0; j < GetComboBoxItemCount(GetComboBoxItems(ColorBox)); j += 1)
            {
                color = ParseColor(GetComboBoxItem(GetComboBoxItems(ColorBox), j).ToString());

                if (i >= GetSignalCount(GetSignals()))
                {
                    colorStd = GetPenColor(GetChartPen(GetResult(GetChannels()[i - GetSignalCount(GetSignals())])));
                }
                else
                {
                    colorStd = GetPenColor(GetChartPen(GetDisplayText(GetSignals()[i])));
                }

                if (color.R == colorStd.R)
                {
                    if (color.G == colorStd.G)
                    {
                        if (color.B == colorStd.B)
                        {
                            SetListSelectedIndex(ColorBox, j);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Widens DeviceSelector to its caption's measured width plus 20 pixels and keeps its
        /// height. A caption measuring 84 pixels gives a width of 104.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeFirstCombo(object o, EventArgs s)
        {
            object c = CreateControlGraphics(DeviceSelector);
            Size size = MeasureStringSize(c, GetControlCaption(DeviceSelector), GetControlFont(DeviceSelector)).ToSize();
            SetControlSize(DeviceSelector, new Size(size.Width + 20, GetControlHeightValue(DeviceSelector)));

            // The measuring graphics object is released before the refresh that follows.
            DisposeGraphics(c);
            RefreshDisplay();
        }

        /// <summary>
        /// Fits ColorBox the same way, with 50 pixels of padding instead of 20; the text is
        /// measured with DeviceSelector's font.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeValueCombo(object o, EventArgs s)
        {
            object c = CreateControlGraphics(ColorBox);
            Size size = MeasureStringSize(c, GetControlCaption(ColorBox), GetControlFont(DeviceSelector)).ToSize();
            SetControlSize(ColorBox, new Size(size.Width + 50, GetControlHeightValue(ColorBox)));
            
            DisposeGraphics(c);
            RefreshDisplay();
        }

        /// <summary>
        /// Fits DashStyleBox to its caption with 20 pixels of padding, measured with
        /// DeviceSelector's font.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeSecondCombo(object o, EventArgs s)
        {
            object c = CreateControlGraphics(DashStyleBox);
            Size size = MeasureStringSize(c, GetControlCaption(DashStyleBox), GetControlFont(DeviceSelector)).ToSize();
            SetControlSize(DashStyleBox, new Size(size.Width + 20, GetControlHeightValue(DashStyleBox)));

            DisposeGraphics(c);
            RefreshDisplay();
        }

        /// <summary>
        /// Fits FourthCombo to its caption with 20 pixels of padding, measured with
        /// DeviceSelector's font.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeThirdCombo(object o, EventArgs s)
        {
            object c = CreateControlGraphics(FourthCombo);
            Size size = MeasureStringSize(c, GetControlCaption(FourthCombo), GetControlFont(DeviceSelector)).ToSize();
            SetControlSize(FourthCombo, new Size(size.Width + 20, GetControlHeightValue(FourthCombo)));

            DisposeGraphics(c);
            RefreshDisplay();
        }

        /// <summary>
        /// Adds each parameter as a signal, then rebuilds the monitor's buffers, table, lists and
        /// layout around the new set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddParameters(List<ParameterBaseDTO> parameterDtoList)
        {
            // While monitoring is running or paused, adding is refused: a message box is shown and
            // nothing else changes.
            if (monitorState == MonitorState.running
                || monitorState == MonitorState.paused)
            {
                MessageBox.Show(Translate(ResourceStrings.ResourceStrings.GetString(17262)),
                    Translate(ResourceStrings.ResourceStrings.GetString(17342)),
                    MessageBoxButtons.OK);
                return;
            }

            foreach (ParameterBaseDTO parameterDto in parameterDtoList)
            {
                // A null result gets no colour; otherwise the colour comes from GetSignalColor,
                // keyed by the signal count at that moment.
                DriveParameterView control = BuildSignal(parameterDto, true, null);

                if (control != null)
                {
                    control.GetParameterState().Color = GetSignalColor(GetSignals().Count);
                }
            }

            // Buffers and the signal table are rebuilt once, after the whole list has been
            // processed. An empty list still runs this rebuild.
            InitializeBuffers();
            InitializeSignalTable();

            ControlPanel.Invalidate();

            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);

            LayoutControls();
            // Settings are saved only after the signals, controls and layout above have been
            // updated.
            SaveSettings();
        }
    }
}
