using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
		#region IMonitorControlPresenter implementation

		public double[] ActualMin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double[])this._model.ActualMin; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._model.ActualMin = value; }
		}

		public double[] ActualMax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (double[])this._model.ActualMax; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._model.ActualMax = value; }
		}

		public bool ShowMeasuringPoints
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._model.ShowMeasuringPoints; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._model.ShowMeasuringPoints = value; }
		}

		public bool ShowMeasuringPointValues
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._model.ShowMeasuringPointValues; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._model.ShowMeasuringPointValues = value; }
		}
		#endregion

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


		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetYAxisScaleWithoutRange()
		{
			return (1000000.0 * this.MonCtrlStyle.ViewHeight / (this._model.MonitorSettings.SampleInterval * X6kGGuZuL7().StepSize));
		}



		// C = Signal-Index, e = Zeitpunkt in [s] zu dem der Wert gehört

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

			// When zoomed in, the full range is narrowed to a window of height o / ZoomFactor. The
			// top is shifted down by the delay and never lies above ActualMax, and the bottom
			// never lies below ActualMin.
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

			// Maps time e linearly from y at e = 0 down to x at e = TimeOffsetSec. TimeOffsetSec
			// must not be zero.
			return x + (y - x) * (this._view.Settings.TimeOffsetSec - e) / this._view.Settings.TimeOffsetSec;
		}

		/// <summary>
		/// Returns how many grid steps fit into one second, based on the finest decimal digit of
		/// Timebase. A Timebase of 250000 gives 10, so the grid is 0.1 s. Zero means whole seconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetRasterDivisor()
		{
			if ((this._model.MonitorSettings.SampleInterval % 1000000) == 0)
			{
				return 0;
			}
			if ((this._model.MonitorSettings.SampleInterval % 100000) == 0)
			{
				return 10;
			}
			if ((this._model.MonitorSettings.SampleInterval % 10000) == 0)
			{
				return 100;
			}
			if ((this._model.MonitorSettings.SampleInterval % 1000) == 0)
			{
				return 1000;
			}
			if ((this._model.MonitorSettings.SampleInterval % 100) == 0)
			{
				return 10000;
			}
			if ((this._model.MonitorSettings.SampleInterval % 10) == 0)
			{
				return 100000;
			}
			return 1000000;
		}

		/// <summary>
		/// Snaps the time at a position down to the timebase grid. For a divisor of 10 and a time
		/// of 1.37 s, the result is 1.3 s.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetLowerRasterTime(double c)
		{
			double e = GetTimeAtPosition(c);
			int i = GetRasterDivisor();

			if (i != 0)
			{
				e = Math.Floor(i * e);
				e /= i;
			}
			else
			{
				e = Math.Floor(e);
			}
			return e;
		}

		/// <summary>
		/// This is the same as GetLowerRasterTime, but it rounds up. For the same example, the
		/// result is 1.4 s.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetUpperRasterTime(double c)
		{
			double e = GetTimeAtPosition(c);
			int i = GetRasterDivisor();

			if (i != 0)
			{
				e = Math.Ceiling(i * e);
				e /= i;
			}
			else
			{
				e = Math.Ceiling(e);
			}
			return e;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetTimeAtPosition(double c)
		{
			int e;
			double i;
			double o;
			double s;

			if (this._view == null)
			{
				return 0;
			}

			e = 0;
			if (this._view.TriggerPosition.HasValue)
			{
				e = Convert.ToInt32(this._view.TriggerPosition);
			}

			i = 1000000.0;
			o = this._model.DataCount;
			s = this.MonCtrlStyle.ViewHeight;

			// The newest sample, at index DataCount - 1 less the trigger position, is converted
			// from Timebase units by dividing by 1e6. The offset of the position within the view
			// is then subtracted.
			return this._model.MonitorSettings.SampleInterval * (o - 1 - e) / i - (this._view.Settings.DataSize - c) * s / (this._view.Settings.DataSize * X6kGGuZuL7().StepSize);
		}

		/// <summary>
		/// Only channels that exist both in ChannelCount and in Signals are scaled.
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

				// This is checked again because Y_Korrektur can leave the range inverted, either
				// when there is no data or when no values were read.
				if (((double[])this._model.ActualMin)[c] > ((double[])this._model.ActualMax)[c])
				{
					continue;
				}

				// Pads the range by 1% on each side, then widens it to at least 2.0 around its
				// centre. For min 0 and max 1, the padding gives -0.01 to 1.01, which is widened
				// to -0.5 to 1.5.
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


		/// <summary>
		/// Recomputes the recorded min and max of signal c by walking YHeight values backwards from
		/// YMinRange, wrapping to ValueCount - 1 once the index drops below zero. Nothing changes
		/// when DataCount is zero.
		/// </summary>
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

			// These sentinels lose to any real value, so after at least one read min <= max. If
			// YHeight is zero or less they stay inverted, and Y_Skalierung skips the channel.
			minValues[c] = 9.99999E9;
			maxValues[c] = -9.99999E9;

			i = this._model.YMinRange;
			e = this._model.YHeight;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Color GetCurveColor(int c)
		{
			int i;
			Color Color;
			// The order of the candidates sets which colour is preferred. Index 0 falls to the
			// default, which is red. If every candidate is already used, the method returns red.
			for (i = 0; i < 9; i++)
			{
				switch (i)
				{
					case 1:
						Color = Color.White;
						break;
					case 2:
						Color = Color.Lime;
						break;
					case 3:
						Color = Color.Yellow;
						break;
					case 4:
						Color = Color.Orange;
						break;
					case 5:
						Color = Color.Magenta;
						break;
					case 6:
						Color = Color.Cyan;
						break;
					case 7:
						Color = Color.Red;
						break;
					case 8:
						Color = Color.LightBlue;
						break;
					default:
						Color = Color.Red;
						break;
				}

				// Farbe darf nicht schon als Signalfarbe verwendet werden
				if (!CheckForSignalColor(Color))
				{
					return Color;
				}
			}
			return Color.Red;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckForSignalColor(Color c)
		{
			int i;

			for (i = 0; i < this._model.Signals.Count; i++)
			{
				if (this._model.Signals[i].SignalPen.Color.Equals(c))
				{
					return true;
				}
			}
			return false;
		}
	}
}
