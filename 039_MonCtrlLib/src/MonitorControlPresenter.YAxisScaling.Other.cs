// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
		/// <summary>
		/// Maps time offset e of signal c onto its value range: e equal to TimeOffsetSec gives the
		/// lower bound and e of 0 the upper; with range 0..100, TimeOffsetSec 10 and e 2.5 it
		/// returns 75.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double FileWertLesen(int c, double e)
		{
			double i;
			double o;
			double s;
			double x;
			double y;

			if (this._view == null)
			{
				return 0;
			}
			if (this._model.Signals.Count == 0)
			{
				return 0; // keine Daten verfuegbar
			}

			i = X6kGGuZuL7().ZoomFactor * this._view.Settings.TimeOffsetSec;
			o = this.ActualMax[c] - this.ActualMin[c];
			s = Convert.ToInt32(this._view.Delay);
			x = this.ActualMin[c];
			y = this.ActualMax[c];

			// Above zoom 1 the window narrows to span/ZoomFactor: zoom 2, TimeOffsetSec 10, Delay
			// 5 and range 0..100 give upper 75, then lower 25.
			if (X6kGGuZuL7().ZoomFactor > 1)
			{
				double upper = x + (i - s) * o / i;
				if (upper < y)
				{
					y = upper;
				}
				double lower = y - o / X6kGGuZuL7().ZoomFactor;
				if (lower > x)
				{
					x = lower;
				}
			}

			return x + (y - x) * (this._view.Settings.TimeOffsetSec - e) / this._view.Settings.TimeOffsetSec;
		}

		/// <summary>
		/// Computes 1e6·ViewHeight/(SampleInterval·StepSize·DataSize); ViewHeight 400,
		/// SampleInterval 1000, StepSize 2 and DataSize 4 give 50000.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetYAxisScale()
		{
			if (this._view == null)
			{
				return 1.0;
			}
			else
			{
				return (1000000.0 * this.MonCtrlStyle.ViewHeight / (this._model.MonitorSettings.SampleInterval * X6kGGuZuL7().StepSize * this._view.Settings.DataSize));
			}
		}

		/// <summary>
		/// Same quotient without the DataSize divisor, so in that example it is 200000, four times
		/// GetYAxisScale.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetYAxisScaleWithoutRange()
		{
			return (1000000.0 * this.MonCtrlStyle.ViewHeight / (this._model.MonitorSettings.SampleInterval * X6kGGuZuL7().StepSize));
		}

		/// <summary>
		/// For each shown signal, it rescans an inverted range, skips the signal if the range is
		/// still inverted, widens it by 1% of its span on each side and pads it to a span of at
		/// least 2.0; 10..10.5 becomes 9.995..10.505, then 9.25..11.25.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Y_Skalierung()
		{
			int c;
			double e;

			for (c = 0; c < this._model.MaxNumberOfSignals && c < this._model.Signals.Count; c++)
			{
				if (((double[])this._model.ActualMin)[c] > ((double[])this._model.ActualMax)[c])
				{
					Y_Korrektur(c);
				}

				if (((double[])this._model.ActualMin)[c] > ((double[])this._model.ActualMax)[c])
				{
					continue;
				}

				e = ((double[])this._model.ActualMax)[c] - ((double[])this._model.ActualMin)[c];
				this.ActualMin[c] = ((double[])this._model.ActualMin)[c] - 0.01 * e;
				this.ActualMax[c] = ((double[])this._model.ActualMax)[c] + 0.01 * e;

				e = this.ActualMax[c] - this.ActualMin[c];
				if (e < 2.0)
				{
					this.ActualMin[c] = this.ActualMin[c] - ((2.0 - e) / 2.0);
					this.ActualMax[c] = this.ActualMax[c] + ((2.0 - e) / 2.0);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Y_Korrektur(int c)
		{
			int e;
			int i;

			if (this._model.DataCount == 0)
			{
				return;
			}

			double[] minValues = (double[])this._model.ActualMin;
			double[] maxValues = (double[])this._model.ActualMax;

			// These sentinels let the first value read replace both bounds; if YHeight is not
			// positive, min stays above max and the signal is skipped.
			minValues[c] = 9.99999E9;
			maxValues[c] = -9.99999E9;

			i = this._model.YMinRange;
			e = this._model.YHeight;
			// Walks YHeight values backwards from YMinRange and wraps to ValueCount-1 whenever the
			// index drops below 0.
			while (e > 0)
			{
				if (i < 0)
				{
					i = this._model.ValueCount - 1;
				}

				double value = this._model.DataFilesHandler.GetCurrentBoardedRangeMeasuringValues(c, i);
				if (value > maxValues[c])
				{
					maxValues[c] = value;
				}
				if (value < minValues[c])
				{
					minValues[c] = value;
				}

				i = i - 1;
				e = e - 1;
			}
		}

    }
}
