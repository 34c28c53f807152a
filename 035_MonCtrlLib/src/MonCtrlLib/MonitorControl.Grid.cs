/*
 * Arranges the monitor control's child controls, draws a sample line in the selected trace's pen
 * style, and keeps a selector combo box and per-item check boxes in step. Items share one index
 * range: indexes below the signal count refer to signals, and higher ones refer to combined
 * channels at index minus signal count. LayoutControls, DrawGrid, SyncCheckBoxes2 and RefreshItems
 * all rely on that order. LayoutControls sets sizes that later steps read, so its order of steps
 * matters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        /// <summary>
        /// Works left to right, then top to bottom; each step reads positions set by earlier ones,
        /// so reordering would read stale values.
        /// </summary>
        private void LayoutControls ()
        {
            bool anyChecked = false;
            SetControlLeft(headerPanel, 0);
            // headerPanel and FirstPanel share the left column with only one shown; later steps
            // copy FirstPanel's height onto headerPanel.
            SetControlVisible(headerPanel, !IsControlVisible(FirstPanel));
            // size & positioning
            SetControlTop(timeScrollBar, GetControlHeightPixels(this) - GetControlHeightValue(timeScrollBar) - 3);
            SetControlTop(OverlayBox, P9nIVC3sk8PKSw9DyUg(timeScrollBar) - GetControlHeightValue(OverlayBox));
            SetControlLeft(timeScrollBar, GetControlRight(itemList));
            // footerPanel is 3 pixels wider than FirstPanel, or 6 wider than ToolButton21 when
            // FirstPanel is hidden.
            if (IsControlVisible(FirstPanel)) {
                SetControlLeft(ilelCJw8Z2, GetControlRight(FirstPanel));
                SetControlWidth(footerPanel, GetControlWidth(FirstPanel) + 3);
            } else {
                SetControlWidth(footerPanel, GetControlWidth(ToolButton21) + 6);
                SetControlLeft(ilelCJw8Z2, GetControlRight(headerPanel));
            }
            SetControlLeft(graphBox, GetControlRight(ilelCJw8Z2));
            SetControlLeft(OverlayBox, GetControlLeft(graphBox));
            SetControlLeft(timeScrollBar, GetControlLeft(graphBox));
            SetControlTop(detailPanel, P9nIVC3sk8PKSw9DyUg(itemList));
            // Stops at the first checked box; secondaryCheckBoxes needs an entry for every signal
            // and combined channel.
            for (int i = 0; i < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()); i++) {
                if (IsChecked(secondaryCheckBoxes[i])) {
                    anyChecked = true;
                    break;
                }
            }
            SetControlVisible(iconPicture, anyChecked);
            // graphBox fills the width left after its left edge, 1 pixel, verticalScroll and, if
            // shown, iconPicture; for example 800 - 1 - 40 - 17 - 200 gives 542, or 582 with no
            // icon.
            if (IsControlVisible(iconPicture)) {
                SetControlWidth(graphBox, GetControlWidthPixels(this) - 1 - GetControlWidth(iconPicture) -
                    GetControlWidth(verticalScroll) - GetControlLeft(graphBox));
            } else {
                SetControlWidth(graphBox, GetControlWidthPixels(this) - 1 - GetControlWidth(verticalScroll) -
                    GetControlLeft(graphBox));
            }
            SetControlWidth(itemList, GetControlLeft(graphBox) - GetControlLeft(itemList) + GetControlWidth(graphBox) +
                GetControlRightBound(this) - GetControlRight(graphBox) - 1);
            SetControlWidth(timeScrollBar, GetControlWidth(graphBox));
            SetControlWidth(OverlayBox, GetControlWidth(graphBox));
            SetControlTop(bottomPicture, GetControlBottom(itemList));
            // RulerBox sits 5 pixels below bottomPicture when itemList shows, otherwise directly
            // under detailPanel.
            if (IsControlVisible(itemList)) {
                SetControlTop(RulerBox, GetControlBottom(bottomPicture) + 5);
            } else {
                SetControlTop(RulerBox, GetControlBottom(detailPanel));
            }
            SetControlTop(graphBox, GetControlBottom(RulerBox));
            // graphBox reaches down to OverlayBox; the next lines give ilelCJw8Z2, iconPicture and
            // verticalScroll the same top and height so the columns line up.
            SetControlHeight(graphBox, P9nIVC3sk8PKSw9DyUg(OverlayBox) - P9nIVC3sk8PKSw9DyUg(graphBox));
            SetControlTop(ilelCJw8Z2, P9nIVC3sk8PKSw9DyUg(graphBox));
            SetControlHeight(ilelCJw8Z2, GetControlHeightValue(graphBox));
            SetControlLeft(iconPicture, GetControlRight(graphBox));
            SetControlTop(iconPicture, P9nIVC3sk8PKSw9DyUg(graphBox));
            SetControlHeight(iconPicture, GetControlHeightValue(graphBox));
            SetControlTop(verticalScroll, P9nIVC3sk8PKSw9DyUg(graphBox));
            SetControlHeight(verticalScroll, GetControlHeightValue(graphBox));
            SetControlTop(ToolButton14, P9nIVC3sk8PKSw9DyUg(ToolButton13));
            SetControlLeft(ToolButton14, GetControlLeft(ToolButton13));
            SetControlTop(FirstPanel, P9nIVC3sk8PKSw9DyUg(graphBox));
            SetControlTop(headerPanel, P9nIVC3sk8PKSw9DyUg(graphBox));
            // Stores graphBox's left margin and the width to the right of graphBox in these
            // fields.
            displayMode = GetControlLeft(graphBox);
            columnCount2 = GetControlWidthPixels(this) - GetControlRight(graphBox);
            SetControlTop(footerPanel, P9nIVC3sk8PKSw9DyUg(OverlayBox) + 3);
            // clearButton and refreshButton share one spot, and exactly one of them shows.
            SetControlVisible(clearButton, !IsControlVisible(FirstPanel));
            SetControlVisible(refreshButton, IsControlVisible(FirstPanel));
            SetControlTop(refreshButton, P9nIVC3sk8PKSw9DyUg(clearButton));
            SetControlLeft(refreshButton, GetControlLeft(clearButton));
            // FirstPanel stops 10 pixels above footerPanel.
            SetControlHeight(FirstPanel, P9nIVC3sk8PKSw9DyUg(footerPanel) - P9nIVC3sk8PKSw9DyUg(FirstPanel) - 10);
            SetControlHeight(headerPanel, GetControlHeightValue(FirstPanel));
            // Centers the caption: with width 800 and caption 120, it sits 340 pixels past
            // GetControlLeft2(this).
            SetControlLeft(caption, GetControlLeft2(this) + (GetControlWidthPixels(this) - GetControlWidth(caption)) / 2);
            SetControlTop(caption, P9nIVC3sk8PKSw9DyUg(RulerBox) + 5);
            //
            InvalidateControl(RulerBox);
            InvalidateControl(graphBox);
        }

        /// <summary>
        /// Paint handler drawing a 30-pixel line to the right of titleLabel with the pen of the
        /// item at index GsKWSPkitR.
        /// </summary>
        private void DrawGrid (object o, PaintEventArgs s)
        {
            Pen pen;
            // With no signals nothing is drawn, even if combined channels exist.
            if (GetSignalCount(GetSignals()) == 0) {
                return;
            }
            // An out-of-range index is reset to 0 in the field itself, so later paints also use 0.
            if (GsKWSPkitR >= GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels())) {
                GsKWSPkitR = 0;
            }
            // With 3 signals and 2 channels, index 4 selects channel 4 - 3 = 1.
            if (GsKWSPkitR < GetSignalCount(GetSignals())) {
                pen = new Pen(
                    GetPenColor(GetChartPen(GetDisplayText(GetSignals()[GsKWSPkitR]))),
                    GetTraceWidth(GetDisplayText(GetSignals()[GsKWSPkitR])));
                SetPenDashStyle(pen, GetPenDashStyle(GetChartPen(GetDisplayText(GetSignals()[GsKWSPkitR]))));
            } else {
                pen = new Pen(
                    GetTraceColor(GetResult(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())])),
                    GetTraceWidth(GetResult(GetChannels()[GsKWSPkitR - GetSignalCount(GetSignals())])));
                SetPenDashStyle(pen, GetTraceDashStyle(GetResult(GetChannels()[GsKWSPkitR -
                    GetSignalCount(GetSignals())])));
            }
            // y is half of titleLabel's height added to the value P9nIVC3sk8PKSw9DyUg gives for
            // titleLabel.
            int x = GetControlRight(titleLabel) + 2;
            int y = P9nIVC3sk8PKSw9DyUg(titleLabel) + GetControlHeightValue(titleLabel) / 2;
            DrawPenLine(GetPaintGraphics(s), pen, new Point(x, y), new Point(x + 30, y));
            // A new pen is made on every paint, so it is disposed here.
            DisposePen(pen);
        }

        /// <summary>
        /// Copies EnabledCheck's state to the channel check box at the selector's index; indexes
        /// outside the combined range are ignored.
        /// </summary>
        private void SyncCheckBoxes2 (object o, EventArgs s)
        {
            int i = Sgljtp3rtR9Kkbfdx33(DeviceSelector);
            if ((i >= 0) && (i < GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()))) {
                SetChecked(channelCheckBoxes[i], IsChecked(EnabledCheck));
            }
        }

        /// <summary>
        /// Refills the selector with signals first, then channels, matching the combined index
        /// order.
        /// </summary>
        private void RefreshItems ()
        {
            ClearComboBoxItems(GetComboBoxItems(DeviceSelector));
            for (int i = 0; i < GetSignalCount(GetSignals()); i++) {
                InsertComboBoxItem(GetComboBoxItems(DeviceSelector),
                    GetComboBoxItemCount(GetComboBoxItems(DeviceSelector)), GetChannelLabel(GetSignals()[i]));
            }
            for (int i = 0; i < GetCombinedCount(GetChannels()); i++) {
                AddComboBoxItem(GetComboBoxItems(DeviceSelector), GetSignalName(GetChannels()[i]));
            }
            // Selects the first item only when signals exist; with only channels, no selection is
            // set.
            if (GetSignalCount(GetSignals()) > 0) {
                SetListSelectedIndex(DeviceSelector, 0);
            }
        }
    }
}
