/*
 * Forwards the min/max arrays and measuring-point flags to the model, maps a chart pixel position
 * to a time in seconds, and snaps that time down or up to a grid derived from the sample interval.
 * GetTimeAtPosition combines the horizontal scroll value, data count, time scale length, chart
 * width and X zoom, and the two raster methods round its result. It also picks a curve color from
 * a fixed palette, skipping colors that any signal pen already uses.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
		#region IMonitorControlPresenter implementation

		/// <summary>
		/// Each accessor here passes straight through to the model with no checks of its own.
		/// </summary>
		public double[] ActualMin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._model.ActualMin; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._model.ActualMin = value; }
		}

		public double[] ActualMax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._model.ActualMax; }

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






		// C = Signal-Index, e = Zeitpunkt in [s] zu dem der Wert gehört


		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetRasterDivisor()
		{
			// Finds the coarsest power-of-ten step that divides the sample interval and returns
			// how many grid steps fit in one second. For example, 250000 is not a multiple of
			// 1000000 or 100000, but is a multiple of 10000, so 100 is returned and the grid is
			// 0.01 s; 0 stands for whole seconds.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetLowerRasterTime(double c)
		{
			double e = GetTimeAtPosition(c);
			int i = GetRasterDivisor();

			// A divisor of 0 would divide by zero, so whole seconds use a plain Floor instead.
			// Example: e = 3.456 and i = 100 give Floor(345.6) = 345, which is then 3.45.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private double GetUpperRasterTime(double c)
		{
			double e = GetTimeAtPosition(c);
			int i = GetRasterDivisor();

			if (i != 0)
			{
				// Same as the lower raster but rounds up, so 3.456 with i = 100 becomes 3.46.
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

			// Without a view there is no scroll bar or chart width, so every raster time falls to
			// 0.
			if (this._view == null)
			{
				return 0;
			}

			// The scroll value moves the right edge back by that many samples from the newest one.
			e = this._view.HScrollBar.Value;

			i = 1000000.0;
			o = this._model.DataCount;
			s = this.MonCtrlStyle.TimeScaleLength;

			// The newest sample, at index DataCount - 1 less the scroll position, is converted
			// from Timebase units by dividing by 1e6. The offset of the position within the view
			// is then subtracted.
			return this._model.MonitorSettings.SampleInterval * (o - 1 - e) / i - (this._view.ChartCtrl.Width - c) * s / (this._view.ChartCtrl.Width * DialogZoom.ZoomFactorX);
		}

		/// <summary>
		/// Samples per chart pixel: the time scale (s) in sample intervals (us) over the X zoom
		/// and the chart width. The scroll step is the same without the width.
		/// </summary>
		private double GetSamplesPerPixel()
		{
			return GetScrollStep() / this._view.ChartCtrl.Width;
		}

		private double GetScrollStep()
		{
			// Samples covered by one visible time span. For example, 10 s at 1000 us and zoom 1
			// gives 10000.
			return 1e6 * this.MonCtrlStyle.TimeScaleLength / (this._model.MonitorSettings.SampleInterval * DialogZoom.ZoomFactorX);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]
		private Color GetCurveColor(int c)
		{
			int i;
			Color Color;
			// Index 0 takes the default branch, so Red is tried first, followed by White through
			// LightBlue. When every palette color is taken, Red is returned.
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

			// Color.Equals also compares how the color was created, so a named color does not
			// match the same ARGB value.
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
