/*
 * Lays out and resizes the right-hand vertical scale of the monitor chart whenever it repaints.
 * For each shown signal it stacks three labels (top, middle and bottom), colours them with the
 * signal's pen and fills them with the values at the chart's top edge, bottom edge and their
 * midpoint. The label sizes depend on how many signals are shown. The panel is then resized to the
 * widest label and the layout is redone. A mouse press only moves focus to the scale, and both
 * handlers do nothing once the presenter has been disposed.
 */
#nullable enable

#region using

using System;
using System.Windows.Forms;

#endregion

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void vertScaleRight_Paint(object sender, PaintEventArgs e)
        {
            if (_view == null)
            {
                return;
            }

            if (e == null)
            {
                return;
            }

            if (_model.DesignMode || _disposed || _model.IsEmptyVertScale)
            {
                return;
            }

            _view.VertScaleRight.Font = MonCtrlStyle.YScaleFont;

            // The shown count covers both signals and arithmetic signals, so every label stack is
            // sized for all visible rows. Checkbox lookups that throw are simply not counted.
            int visibleCount = 0;
            for (int x = 0; x < _model.Signals.Count + _model.ArithmeticSignals.Count; x++)
            {
                try
                {
                    if (_model.CheckBoxShowSignal[x].Checked)
                    {
                        visibleCount++;
                    }
                }
                catch
                {
                }
            }

            int fontSize = 14;
            if (visibleCount > 0)
            {
                // Three stacks share the panel height less a 10 px margin. For example, a height
                // of 130 with 4 shown signals gives 120 / 12 = 10. A height of 310 with 3 signals
                // gives 33, which is then capped at 14.
                fontSize = (_view.VertScaleRight.Height - 10) / (3 * visibleCount);
            }

            if (fontSize > 14)
            {
                fontSize = 14;
            }

            // Starts from a minimum panel width of 30 px and grows to each shown label's width
            // plus 10.
            int requiredWidth = 30;
            // Counts only shown signals, so hidden ones leave no gap in the stacks.
            int row = 0;
            for (int y = 0; y < _model.Signals.Count; y++)
            {
                // An exception for one signal is swallowed, so the remaining rows are still laid
                // out.
                try
                {
                    var topLabel = _model.TopLabels[y];
                    var bottomLabel = _model.BottomLabels[y];
                    var middleLabel = _model.MiddleLabels[y];

                    topLabel.Height = fontSize;
                    topLabel.Left = 2;
                    topLabel.Top = 2 + row * topLabel.Height;

                    bottomLabel.Height = fontSize;
                    bottomLabel.Left = 2;
                    // The bottom stack ends 2 px above the panel's lower edge. With height 200,
                    // two shown rows and a label height of 14, row 0 sits at 170 and row 1 at 184.
                    bottomLabel.Top = _view.VertScaleRight.Height - 2 - visibleCount * bottomLabel.Height + row * bottomLabel.Height;

                    middleLabel.Height = fontSize;
                    middleLabel.Left = 2;
                    // The middle stack is centred vertically. With the same numbers, row 0 sits at
                    // 86 and row 1 at 100.
                    middleLabel.Top = _view.VertScaleRight.Height / 2 - visibleCount * middleLabel.Height / 2 + row * middleLabel.Height;

                    if (y < _model.Signals.Count + _model.ArithmeticSignals.Count && _model.CheckBoxShowSignal[y].Checked)
                    {
                        topLabel.Visible = true;
                        bottomLabel.Visible = true;
                        middleLabel.Visible = true;

                        // Pixel positions on the chart control are turned into values, with its
                        // height being the bottom edge and 0 the top edge.
                        double bottomValue = GetValueAtPosition(y, _view.ChartCtrl.Height);
                        double topValue = GetValueAtPosition(y, 0d);

                        if (y < _model.Signals.Count)
                        {
                            var signal = _model.Signals[y];
                            topLabel.ForeColor = signal.SignalPen.Color;
                            bottomLabel.ForeColor = signal.SignalPen.Color;
                            middleLabel.ForeColor = signal.SignalPen.Color;
                            bottomLabel.Text = signal.GetValueAsString(bottomValue);
                            topLabel.Text = signal.GetValueAsString(topValue);
                            // The middle label shows the arithmetic mean of the top and bottom
                            // values.
                            middleLabel.Text = signal.GetValueAsString((bottomValue + topValue) / 2d);
                        }
                        else
                        {
                            var arithmeticSignal = _model.ArithmeticSignals[y - _model.Signals.Count];
                            topLabel.ForeColor = arithmeticSignal.SignalPen.Color;
                            bottomLabel.ForeColor = arithmeticSignal.SignalPen.Color;
                            middleLabel.ForeColor = arithmeticSignal.SignalPen.Color;
                            bottomLabel.Text = arithmeticSignal.GetValueAsString(bottomValue);
                            topLabel.Text = arithmeticSignal.GetValueAsString(topValue);
                            middleLabel.Text = arithmeticSignal.GetValueAsString((bottomValue + topValue) / 2d);
                        }

                        // Each measured text width gets 10 px of padding so the text is not
                        // clipped.
                        bottomLabel.Width = (int)e.Graphics.MeasureString(bottomLabel.Text, bottomLabel.Font).Width + 10;
                        topLabel.Width = (int)e.Graphics.MeasureString(topLabel.Text, topLabel.Font).Width + 10;
                        middleLabel.Width = (int)e.Graphics.MeasureString(middleLabel.Text, middleLabel.Font).Width + 10;

                        if (bottomLabel.Width + 10 > requiredWidth)
                        {
                            requiredWidth = bottomLabel.Width + 10;
                        }

                        if (topLabel.Width + 10 > requiredWidth)
                        {
                            requiredWidth = topLabel.Width + 10;
                        }

                        if (middleLabel.Width + 10 > requiredWidth)
                        {
                            requiredWidth = middleLabel.Width + 10;
                        }

                        row++;
                    }
                    else
                    {
                        // Hidden labels shrink and never raise the required width.
                        bottomLabel.Width = 10;
                        topLabel.Width = 10;
                        middleLabel.Width = 10;
                        bottomLabel.Visible = false;
                        topLabel.Visible = false;
                        middleLabel.Visible = false;
                    }
                }
                catch
                {
                }
            }

            // The panel only changes width when it is too narrow or more than 10 px too wide, so
            // small changes in label width do not trigger a relayout. A 60 px panel needing 55 px
            // stays as it is, but a 70 px panel shrinks to 55 px.
            if (_view.VertScaleRight.Width < requiredWidth || _view.VertScaleRight.Width - requiredWidth > 10)
            {
                _view.VertScaleRight.Width = requiredWidth;
                // The other controls are repositioned around the scale's new width.
                LayoutControls();
            }
        }

        public void vertScaleRight_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null)
            {
                return;
            }

            if (_disposed)
            {
                return;
            }

            // Focus is taken only when the scale has content.
            if (!_model.IsEmptyVertScale)
            {
                _view.VertScaleRight.Focus();
            }
        }
    }
}
