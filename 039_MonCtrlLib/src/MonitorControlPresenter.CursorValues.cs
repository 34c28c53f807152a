 /*
  * Turns the ring-buffered display samples under two chart cursors into per-signal label text, and
  * maps clicks on those labels to a selected signal. UpdateCursorValues converts each cursor's
  * pixel position into a sample index counted back from the model's write index. It reads each
  * signal row of DisplayBuffer at that index and fills the cursor, delta and time labels held in
  * the model. Rows cover the plain signals first and the arithmetic signals after them.
  * OnSignalLabelMouseClick looks a clicked label up in the same four label lists to find its row,
  * and both methods return early without a view or while the model is locked.
  */
 using System;
using System.Globalization;
using System.Windows.Forms;

///*********************************************************************************************
namespace MonCtrlLib
{
    //===============================================================
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    
    //===============================================================
    {
#pragma warning disable IDE1006

        #region methodes
        //==========================
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void UpdateCursorValues()
        {
            // Sentinel values in DisplayBuffer, matched by exact equality: NoValue marks a missing
            // sample and also means "nothing to show", while GapValue marks a gap and is turned
            // into NoValue if the backward scan ends on it.
            const double NoValue = 9.87654321e+09;
            const double GapValue = 1.122334455667789e+17;

            if (_view == null)
            {
                return;
            }

            // While paused the labels keep their last text.
            if ((_model.MonitorState == MonitorState.paused))
            {
                return;
            }

            if (_model.IsLocked)
            {
                return;
            }

            double firstCursorValue = 0d;
            double secondCursorValue = 0d;
            string text;

            // Each row i is one signal; the loop stops at the smallest of the panel's control
            // count, the plain plus arithmetic signal count and the buffer's row count, so no list
            // is indexed past its end.
            for (int i = 0;
                 i < _view.SignalPanel.Controls.Count
                 && i < _model.Signals.Count + _model.ArithmeticSignals.Count
                 && i <= _model.DisplayBuffer.GetUpperBound(0);
                 i++)
            {
                firstCursorValue = NoValue;
                secondCursorValue = NoValue;
                double samplesPerPixel = GetSamplesPerPixel();

                // The pixel distance from the cursor to the chart's right edge, less PlotOffset,
                // scaled to samples gives how far back from the newest sample the cursor sits;
                // width 500, cursor 100, offset 0 and 2 samples per pixel give offset1 800.
                int offset1 = (int)(samplesPerPixel * (_view.ChartCtrl.Width - GetFirstCursor() - _model.PlotOffset));
                int index = _model.WriteIndex - offset1 - 1;
                if (index < 0)
                {
                    // One wrap of the ring buffer: with WriteIndex 300 and BufferSize 1000, 300 -
                    // 800 - 1 = -501 becomes 499; an index still negative fails the range check
                    // below.
                    index += _model.BufferSize;
                }

                // SampleCount must reach offset1, otherwise the cursor points before the first
                // recorded sample and the value stays NoValue.
                if (index >= 0 && index <= _model.DisplayBuffer.GetUpperBound(1) && _model.SampleCount >= offset1)
                {
                    firstCursorValue = _model.DisplayBuffer[i, index];
                    // Steps back to the nearest real sample; the scan stops at index 0 and does
                    // not wrap, so a marker found there is kept.
                    while ((firstCursorValue == NoValue || firstCursorValue == GapValue) && index > 0)
                    {
                        index--;
                        firstCursorValue = _model.DisplayBuffer[i, index];
                    }

                    if (firstCursorValue == GapValue)
                    {
                        firstCursorValue = NoValue;
                    }
                }
                else
                {
                    firstCursorValue = NoValue;
                }

                // Same lookup as for the first cursor, using the second cursor's position.
                int offset2 = (int)(samplesPerPixel * (_view.ChartCtrl.Width - GetSecondCursor() - _model.PlotOffset));
                index = _model.WriteIndex - offset2 - 1;
                if (index < 0)
                {
                    index += _model.BufferSize;
                }

                if (index >= 0 && index <= _model.DisplayBuffer.GetUpperBound(1) && _model.SampleCount >= offset2)
                {
                    secondCursorValue = _model.DisplayBuffer[i, index];
                    while ((secondCursorValue == NoValue || secondCursorValue == GapValue) && index > 0)
                    {
                        index--;
                        secondCursorValue = _model.DisplayBuffer[i, index];
                    }

                    if (secondCursorValue == GapValue)
                    {
                        secondCursorValue = NoValue;
                    }
                }
                else
                {
                    secondCursorValue = NoValue;
                }

                // value at the first cursor
                text = "";
                // A negative first-cursor position blanks this label along with the delta and time
                // labels; the second-cursor label does not depend on it.
                if (GetFirstCursor() >= 0 && firstCursorValue != NoValue)
                {
                    // Rows past Signals.Count belong to ArithmeticSignals, shifted down by
                    // Signals.Count, and each signal formats its own value.
                    text = i < _model.Signals.Count
                        ? _model.Signals[i].GetValueAsString(firstCursorValue)
                        : _model.ArithmeticSignals[i - _model.Signals.Count].GetValueAsString(firstCursorValue);
                }

                // The label is always written, so empty text clears a value left from an earlier
                // update.
                _model.Cursor1Labels[i].Text = text;

                // value at the second cursor
                text = "";
                if (secondCursorValue != NoValue)
                {
                    text = i < _model.Signals.Count
                        ? _model.Signals[i].GetValueAsString(secondCursorValue)
                        : _model.ArithmeticSignals[i - _model.Signals.Count].GetValueAsString(secondCursorValue);
                }

                _model.Cursor2Labels[i].Text = text;

                // difference between the cursors
                text = "";
                if (GetFirstCursor() >= 0 && firstCursorValue != NoValue && secondCursorValue != NoValue)
                {
                    // The difference is second minus first, formatted by the same signal, so it is
                    // negative when the first cursor holds the larger value.
                    text = i < _model.Signals.Count
                        ? _model.Signals[i].GetValueAsString(secondCursorValue - firstCursorValue)
                        : _model.ArithmeticSignals[i - _model.Signals.Count].GetValueAsString(secondCursorValue - firstCursorValue);
                }

                _model.DeltaLabels[i].Text = text;

                // time between the cursors
                text = "";
                if (GetFirstCursor() >= 0)
                {
                    double timeSpan = GetTimeAtPosition(GetSecondCursor()) - GetTimeAtPosition(GetFirstCursor());
                    // Time text appears only when the second cursor lies later in time than the
                    // first and the first cursor's time is not negative; otherwise the label is
                    // cleared.
                    if (timeSpan > 0d && GetTimeAtPosition(GetFirstCursor()) >= 0d)
                    {
                        // Every branch below formats the span with the current culture's default
                        // number format.
                        long sampleRate = Convert.ToInt64(_model.SampleRate);
                        if (sampleRate % 1000000 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else if (sampleRate % 100000 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else if (sampleRate % 10000 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else if (sampleRate % 1000 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else if (sampleRate % 100 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else if (sampleRate % 10 == 0)
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            text = timeSpan.ToString("", CultureInfo.CurrentCulture);
                        }
                    }
                }

                // Each row receives the same time span text.
                _model.TimeLabels[i].Text = text;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnSignalLabelMouseClick(object sender, MouseEventArgs e)
        {
            // Clicks are ignored without a view, when _disposed is set, or while locked.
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

            // The sender must be a Label, otherwise the cast throws InvalidCastException.
            Label label = (Label)sender;
            for (int index = 0;
                 index < _model.Signals.Count + _model.ArithmeticSignals.Count;
                 index++)
            {
                // A click on any of the four labels of a row selects that row, and the first
                // matching row wins.
                if (label == _model.Cursor1Labels[index]
                    || label == _model.Cursor2Labels[index]
                    || label == _model.DeltaLabels[index]
                    || label == _model.TimeLabels[index])
                {
                    _model.SelectedSignal = index;
                    // Invalidate asks the panel to repaint so it can reflect the new
                    // SelectedSignal.
                    _view.SignalPanel.Invalidate();
                    break;
                }
            }

            // Focus moves to the signal panel after every click that passes the checks above, even
            // when no row matched.
            _view.SignalPanel.Focus();
        }
        #endregion //methodes
    }
}
