/*
 * Lays out overlay controls on the legend list view and handles keys typed into the low-alarm text
 * box. AdjustLabels builds a snapshot from the first item's bounds, the signal count, the list
 * view size and the selected signal, and compares it with values cached in the model. It returns
 * early when nothing changed, unless select is true. Otherwise it stores the new snapshot, resets
 * label styling, hides unused rows, and places icons, labels and editor boxes over the subitem
 * cells. The key handler hides the box on Enter, and on Escape also refreshes the legend and
 * repaints the chart.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Private Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustLabels(bool select)
        {
            // Nothing is laid out without a view, or while the model is disposing, the presenter
            // is disposed, or the model is locked.
            if (_view == null || _model.IsDisposing || _disposed || _model.IsLocked)
            {
                return;
            }

            ListView listView = _view.ListViewLegend;
            // The first item's bounds are the change marker, so an empty list cannot continue;
            // layout is also skipped while the splitter is hovered.
            if (listView.Items.Count == 0 || _model.IsSplitterHovered)
            {
                return;
            }

            // Item bounds are in client coordinates, so this rectangle moves when the list scrolls
            // or resizes.
            Rectangle rect = listView.Items[0].Bounds;
            int signalCount = _model.Signals.Count + _model.ArithmeticSignals.Count;

            // Passing select as true forces a relayout even when every cached value matches.
            if (!select
                && rect == _model.LastItemBounds
                && _model.LastSignalCount == signalCount
                && _model.ListViewHeight == listView.Height
                && _model.ListViewWidth == listView.Width
                && _model.SelectedSignal == _model.LastSelectedIndex)
            {
                return;
            }

            // The snapshot is saved before laying out so the next call compares against this
            // state.
            _model.LastSelectedIndex = _model.SelectedSignal;
            _model.ListViewHeight = listView.Height;
            _model.ListViewWidth = listView.Width;
            _model.LastItemBounds = rect;
            _model.LastSignalCount = signalCount;

            // Every slot up to MaxNumberOfSignals is visited, so each label and icon array must
            // hold at least that many entries; colors and font are reset before any row is placed.
            for (int row = 0; row < _model.MaxNumberOfSignals; row++)
            {
                _model.ValueLabels[row].BackColor = MonCtrlStyle.LegendBackGroundColor;
                _model.ValueLabels[row].ForeColor = MonCtrlStyle.LegendTextColor;
                _model.UnitLabels[row].BackColor = MonCtrlStyle.LegendBackGroundColor;
                _model.UnitLabels[row].ForeColor = MonCtrlStyle.LegendTextColor;
                _model.MinimumLabels[row].BackColor = MonCtrlStyle.LegendBackGroundColor;
                _model.MinimumLabels[row].ForeColor = MonCtrlStyle.LegendTextColor;
                _model.MaximumLabels[row].BackColor = MonCtrlStyle.LegendBackGroundColor;
                _model.MaximumLabels[row].ForeColor = MonCtrlStyle.LegendTextColor;
                _model.ValueLabels[row].Font = MonCtrlStyle.LegendTextFont;

                // Example: with 3 signals, 2 arithmetic signals and 8 slots, rows 5 to 7 have all
                // their overlays hidden.
                if (row >= listView.Items.Count || row >= _model.Signals.Count + _model.ArithmeticSignals.Count)
                {
                    _model.AlarmIcons[row].Visible = false;
                    _model.StatusIcons[row].Visible = false;
                    _model.ValueLabels[row].Visible = false;
                    _model.UnitLabels[row].Visible = false;
                    _model.MinimumLabels[row].Visible = false;
                    _model.MaximumLabels[row].Visible = false;
                    continue;
                }

                // rect now holds each cell's bounds in turn, which is safe because the first
                // item's bounds were already cached.
                for (int column = 0; column < listView.Items[row].SubItems.Count; column++)
                {
                    rect = listView.Items[row].SubItems[column].Bounds;

                    if (row == _model.SelectedSignal)
                    {
                        // Editors scrolled out of the visible area are hidden
                        if (rect.Top < 20 || rect.Top >= listView.Height)
                        {
                            _view.TextBoxMinValue.Visible = false;
                            _view.TextBoxMaxValue.Visible = false;
                            _view.TextBoxAlarmLow.Visible = false;
                            _view.TextBoxAlarmHigh.Visible = false;
                        }

                        // Only the selected row gets editors: columns 5, 6, 11 and 12 map to the
                        // min, max, alarm-low and alarm-high boxes.
                        Control editor = null;
                        switch (column)
                        {
                            case 5:
                                editor = _view.TextBoxMinValue;
                                break;
                            case 6:
                                editor = _view.TextBoxMaxValue;
                                break;
                            case 11:
                                editor = _view.TextBoxAlarmLow;
                                break;
                            case 12:
                                editor = _view.TextBoxAlarmHigh;
                                break;
                        }

                        if (editor != null)
                        {
                            // Parenting the editor to the list view lets the cell rectangle be
                            // used directly as its position.
                            editor.Parent = listView;
                            editor.Left = rect.Left;
                            editor.Top = rect.Top;
                            editor.Width = rect.Width;
                            editor.Height = rect.Height;
                        }
                    }

                    // Columns 2 and 4 hold the status and alarm icons.
                    Control icon = null;
                    if (column == 2)
                    {
                        icon = _model.StatusIcons[row];
                    }
                    else if (column == 4)
                    {
                        icon = _model.AlarmIcons[row];
                    }

                    if (icon != null)
                    {
                        icon.Top = rect.Top + 2;
                        // The icon is centred horizontally: a cell at left 100 with width 40 and
                        // an icon width of 16 gives a left of 112.
                        icon.Left = rect.Left + (rect.Width - icon.Width) / 2;
                        icon.BringToFront();
                        // Icons whose cell top is above 10 pixels are hidden.
                        icon.Visible = rect.Top >= 10;
                    }

                    // Columns 7 to 10 get labels inset by one pixel on each side, so a 60x17 cell
                    // gives a 58x15 label.
                    Control label = null;
                    switch (column)
                    {
                        case 7:
                            label = _model.ValueLabels[row];
                            break;
                        case 8:
                            label = _model.UnitLabels[row];
                            break;
                        case 9:
                            label = _model.MinimumLabels[row];
                            break;
                        case 10:
                            label = _model.MaximumLabels[row];
                            break;
                    }

                    if (label != null)
                    {
                        label.Left = rect.Left + 1;
                        label.Top = rect.Top + 1;
                        label.Width = rect.Width - 2;
                        label.Height = rect.Height - 2;
                        label.BringToFront();
                        label.Visible = rect.Top >= 10;
                    }
                }
            }
        }

        #endregion Private Members

        /// <summary>
        /// Handler for the Enter and Escape keys in the textBoxAlarmLow text box
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">key press event arguments</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void textBoxAlarmLow_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A key is ignored when there is no view, the presenter is disposed, the model is
            // locked or no event arguments were passed.
            if (_view == null || _disposed || _model.IsLocked || e == null)
            {
                return;
            }

            // On Enter the box is only hidden; unlike Escape, no legend refresh or repaint is done
            // here.
            if (e.KeyChar == '\r')
            {
                _view.TextBoxAlarmLow.Hide();
            }

            // Character 27 is Escape: the box is hidden, the edit is dropped and the chart is
            // redrawn.
            if (e.KeyChar == (char)27)
            {
                // The flag is true only while the visibility is being changed, so anything reading
                // it during that assignment sees true.
                _hasCorrectedInput = true;
                _view.TextBoxAlarmLow.Visible = false;
                _hasCorrectedInput = false;
                // The legend values are refreshed first, then the chart is invalidated so it
                // repaints with them.
                UpdateLegendValues();
                _view.ChartCtrl.Invalidate();
            }
        }
    }
}
