/*
 * Paints the left vertical value scale of the monitor control and keeps its width fitted to the
 * labels. The paint handler stops early when there is no view, the presenter is disposed, the
 * model is locked or the scale is empty. Otherwise it takes the colour of the signal picked by
 * CurrentRightPanel, looking in Signals first and then in ArithmeticSignals. For each grid-line
 * height it asks GetValueAtPosition for a value, formats it through that signal and draws it
 * right-aligned, then resizes the control and calls LayoutControls when the labels need a
 * different width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void vertScaleLeft_Paint(object sender, PaintEventArgs e)
        {
            if (_view == null)
            {
                return;
            }
            if (_disposed)
            {
                return;
            }
            if (_model.IsLocked)
            {
                return;
            }
            if (e == null)
            {
                return;
            }
            if (_model.IsEmptyVertScale)
            {
                return;
            }
            // The background is set before the signal-count check, so a scale with no signals is
            // still painted in the style colour.
            _view.VertScaleLeft.BackColor = MonCtrlStyle.YScaleBackgroundColor;
            if (_model.Signals.Count == 0)
            {
                return;
            }

            // With no grid lines configured the scale uses 4 steps; otherwise it uses one step
            // more than the grid-line count, so labels sit on both edges and on every grid line.
            int steps = 4;
            if (MonCtrlStyle.HorizontalGridLines > 0)
            {
                steps = MonCtrlStyle.HorizontalGridLines + 1;
            }
            // Starting width for the scale; labels can only widen it from here.
            int scaleWidth = 30;

            // CurrentRightPanel indexes Signals first and then continues into ArithmeticSignals;
            // an index past both lists means nothing is drawn. A colour that cannot be read falls
            // back to black.
            int currentPanel = _model.CurrentRightPanel;
            Color color;
            if (currentPanel < _model.Signals.Count)
            {
                try
                {
                    color = Color.FromArgb(_model.Signals[currentPanel].SignalPen.Color.ToArgb());
                }
                catch
                {
                    color = Color.Black;
                }
            }
            else if (currentPanel < _model.Signals.Count + _model.ArithmeticSignals.Count)
            {
                try
                {
                    color = Color.FromArgb(_model.ArithmeticSignals[currentPanel - _model.Signals.Count].SignalPen.Color.ToArgb());
                }
                catch
                {
                    color = Color.Black;
                }
            }
            else
            {
                return;
            }

            // The brush is disposed in the finally block, so it is released even if measuring or
            // drawing throws.
            SolidBrush dataBrush = new SolidBrush(color);
            try
            {
                Control scale = _view.VertScaleLeft;
                List<string> list = new List<string>();
                // The first pass draws only the top and bottom labels and the second pass draws
                // all of them. Because repeated strings are skipped, the edge labels win whenever
                // a middle label formats to the same text.
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j <= steps; j++)
                    {
                        if (i == 0 && j > 0 && j < steps)
                        {
                            continue;
                        }
                        // Example: with 3 grid lines and a height of 200, the five positions are
                        // 0, 50, 100, 150 and 200 pixels.
                        Point p = new Point(scale.Width, j * scale.Height / (MonCtrlStyle.HorizontalGridLines + 1));
                        double position = (double)(j * scale.Height) / (MonCtrlStyle.HorizontalGridLines + 1);
                        double value = GetValueAtPosition(_model.CurrentRightPanel, position);
                        string label;
                        if (_model.CurrentRightPanel < _model.Signals.Count)
                        {
                            try
                            {
                                // A label that cannot be formatted becomes an empty string and is
                                // still drawn and measured.
                                label = _model.Signals[_model.CurrentRightPanel].GetValueAsString(value);
                            }
                            catch
                            {
                                label = "";
                            }
                        }
                        else
                        {
                            try
                            {
                                label = _model.ArithmeticSignals[_model.CurrentRightPanel - _model.Signals.Count].GetValueAsString(value);
                            }
                            catch
                            {
                                label = "";
                            }
                        }

                        // Only the first occurrence of each label text is drawn, so a flat range
                        // does not print the same number over and over.
                        bool alreadyListed = false;
                        foreach (string item in list)
                        {
                            if (item == label)
                            {
                                alreadyListed = true;
                            }
                        }
                        if (!alreadyListed)
                        {
                            list.Add(label);
                            SizeF sizeF = e.Graphics.MeasureString(label, MonCtrlStyle.YScaleFont);
                            if (j == steps)
                            {
                                // The bottom label is lifted by the font height plus 3 pixels so
                                // it stays inside the control; other labels hang down from their
                                // line. All labels end 3 pixels left of the right edge.
                                e.Graphics.DrawString(label, MonCtrlStyle.YScaleFont, dataBrush, p.X - sizeF.Width - 3f, p.Y - MonCtrlStyle.YScaleFont.Height - 3);
                            }
                            else
                            {
                                e.Graphics.DrawString(label, MonCtrlStyle.YScaleFont, dataBrush, p.X - sizeF.Width - 3f, p.Y);
                            }
                            // The needed width is the widest label plus 10 pixels, but never less
                            // than 30.
                            if (sizeF.Width + 10f > scaleWidth)
                            {
                                scaleWidth = (int)sizeF.Width + 10;
                            }
                        }
                    }
                }
                if (scaleWidth > scale.Width)
                {
                    scale.Width = scaleWidth;
                    // The width has changed, so the layout is refreshed for the new size.
                    LayoutControls();
                }
                else if (scale.Width - scaleWidth > 10)
                {
                    // The scale only shrinks once more than 10 pixels are unused. This keeps small
                    // changes in label width from resizing and re-laying out the control on every
                    // paint.
                    scale.Width = scaleWidth;
                    LayoutControls();
                }
            }
            finally
            {
                dataBrush?.Dispose();
            }
        }

        /// <summary>
        /// A mouse press gives the left scale input focus, unless there is no view, the presenter
        /// is disposed or the model is locked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void vertScaleLeft_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null)
            {
                return;
            }
            if (_disposed)
            {
                return;
            }
            if (_model.IsLocked)
            {
                return;
            }
            _view.VertScaleLeft.Focus();
        }
    }
}
