/*
 * Backs a card that exposes safe-torque-off parameters as bindable properties and draws their
 * curve with OxyPlot points. The five collection selections report changes to
 * OnCollectionModelSelectedPropertyChanged. The three numeric limits report to
 * _OnLimitedValuePropertyChanged, which rebuilds the plot data. RebuildChartPoints recomputes
 * Points from CurveFactory and the rectangle from HiStoCurveRectangle, then bumps
 * RefreshPlotRequestFlag. The first build happens in AfterModelLoad, so the numeric properties
 * must be set by then.
 */
using System.Collections.Generic;
using OxyPlot;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SafetySetting2.ViewModel
{
	class StoCardViewModel : CardViewModel<View.StoCardView>
	{
		public StoCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
			: base(container, safetySettingsViewModel)
		{
		}

		private CollectionModel _restartDelayForwardDirection;

		private CollectionModel _timeToZeroSpeedDisablingForwardDirection;

		private CollectionModel _restartDelayReverseDirection;

		private CollectionModel _timeToZeroSpeedDisablingReverseDirection;

		private CollectionModel _output;

		private LimitedValueModel<UInt32> _restartDelay;

		private LimitedValueModel<double> _speedScaling;

		private LimitedValueModel<UInt32> _timeToZeroSpeed;

		private IList<DataPoint> _points;

		private IList<DataPoint> _contourBetweenBarsArea;

		/// <summary>
		/// Only ever incremented here, so each rebuild yields a new value that passes the setter's
		/// equality check and raises a change notification for the view.
		/// </summary>
		private int _refreshPlotRequestFlag;

		#region Parameters
		
		[Parameter(10, 2)]
		public CollectionModel Acknowledgement
		{
			get => _restartDelayForwardDirection;
			set
			{
				// Reassigning the same instance is ignored, so no notification is raised; the same
				// guard appears in every collection setter below.
				if (ReferenceEquals(_restartDelayForwardDirection, value))
					return;

				// The change handler is passed along with the new value; the separate
				// OnPropertyChanged call follows it.
				SetField(ref _restartDelayForwardDirection, value, OnCollectionModelSelectedPropertyChanged);
				OnPropertyChanged(nameof(Acknowledgement));
			}
		}  

		public override string AutomationId => "StoCard";

		[Parameter(10, 22)]
		public CollectionModel CompletedOutput
		{
			get => _timeToZeroSpeedDisablingForwardDirection;
			set
			{
				if (ReferenceEquals(_timeToZeroSpeedDisablingForwardDirection, value))
					return;

				SetField(ref _timeToZeroSpeedDisablingForwardDirection, value, OnCollectionModelSelectedPropertyChanged);
				OnPropertyChanged(nameof(CompletedOutput));
			}
        }

		public IList<DataPoint> ContourBetweenBarsArea
		{
			get => _contourBetweenBarsArea;
			private set
			{
				if (_contourBetweenBarsArea == value)
					return;

				_contourBetweenBarsArea = value;
				OnPropertyChanged(nameof(ContourBetweenBarsArea));
			}
		}

		[Parameter(10, 11)]
		public CollectionModel InputA
		{
			get => _restartDelayReverseDirection;
			set
			{
				if (ReferenceEquals(_restartDelayReverseDirection, value))
					return;

				SetField(ref _restartDelayReverseDirection, value, OnCollectionModelSelectedPropertyChanged);
				OnPropertyChanged(nameof(InputA));
			}
		}

		[Parameter(10, 12)] 
		public CollectionModel InputB
		{
			get => _timeToZeroSpeedDisablingReverseDirection;
			set
			{
				if (ReferenceEquals(_timeToZeroSpeedDisablingReverseDirection, value))
					return;

				SetField(ref _timeToZeroSpeedDisablingReverseDirection, value, OnCollectionModelSelectedPropertyChanged);
				OnPropertyChanged(nameof(InputB));
			}
		}

		[Parameter(10, 21)]
		public CollectionModel Output
		{
			get => _output;
			set
			{
				if (ReferenceEquals(_output, value))
					return;

				SetField(ref _output, value, OnCollectionModelSelectedPropertyChanged);
				OnPropertyChanged(nameof(Output));
			}
		}

		public IList<DataPoint> Points
		{
			get => _points;
			private set
			{
				if (_points == value)
					return;

				_points = value;
				OnPropertyChanged(nameof(Points));
			}
		}

		public int RefreshPlotRequestFlag
		{
			get => _refreshPlotRequestFlag;
			set
			{
				if (_refreshPlotRequestFlag == value)
					return;
				_refreshPlotRequestFlag = value;
				OnPropertyChanged(nameof(RefreshPlotRequestFlag));
			}
		}

		[Parameter(10, 13)]
		public LimitedValueModel<UInt32> RestartDelay
		{
			get => _restartDelay;
			private set
			{
				if (ReferenceEquals(RestartDelay, value))
					return;

				// TimeAxisMaximum is derived from this value, so its notification is raised along
				// with the property's own.
				SetField(ref _restartDelay, value, _OnLimitedValuePropertyChanged);
				OnPropertyChanged(nameof(TimeAxisMaximum));
				OnPropertyChanged(nameof(RestartDelay));
			}
		}

		[Parameter(200, 202)]
		public LimitedValueModel<double> SpeedScaling
		{
			get => _speedScaling;
			private set
			{
				if (ReferenceEquals(SpeedScaling, value))
					return;

				// Unlike the two time limits, no TimeAxisMaximum notification is needed, because
				// the axis maximum does not read SpeedScaling.
				SetField(ref _speedScaling, value, _OnLimitedValuePropertyChanged);
				OnPropertyChanged(nameof(SpeedScaling));
			}
		}

		/// <summary>
		/// Adds 5% headroom past the longer time. For example, RestartDelay 200 and TimeToZeroSpeed
		/// 400 give 1.05 × 400 = 420.
		/// </summary>
		public double TimeAxisMaximum => 1.05 * Math.Max(RestartDelay.Value, TimeToZeroSpeed.Value);

		[Parameter(10, 14)]
		public LimitedValueModel<UInt32> TimeToZeroSpeed
		{
			get => _timeToZeroSpeed;
			private set
			{
				if (ReferenceEquals(TimeToZeroSpeed, value))
					return;
				SetField(ref _timeToZeroSpeed, value, _OnLimitedValuePropertyChanged);
				OnPropertyChanged(nameof(TimeAxisMaximum));
				OnPropertyChanged(nameof(TimeToZeroSpeed));
			}
		}

		#endregion
		
		/// <summary>
		/// Builds a closed outline that is RestartDelay wide and SpeedScaling high; the fifth point
		/// repeats the origin to close the shape. For example, 100 and 1.5 give (0,0), (0,1.5),
		/// (100,1.5), (100,0), (0,0).
		/// </summary>
		private IList<DataPoint> HiStoCurveRectangle()
		{
			return new List<DataPoint>
			{
				new DataPoint(0, 0),
				new DataPoint(0, SpeedScaling.Value),
				new DataPoint(RestartDelay.Value, SpeedScaling.Value),
				new DataPoint(RestartDelay.Value, 0),
				new DataPoint(0, 0),
			};
		}

		private void _OnLimitedValuePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Stops without rebuilding whenever the base handler returns false for this change.
			if (!HandleParameterValueChange(sender, e)) return;

			RebuildChartPoints();
			// Raised after the rebuild because either time limit may have moved the axis end.
			OnPropertyChanged(nameof(TimeAxisMaximum));
		}

		private void RebuildChartPoints()
		{
				// TimeAxisMaximum is read here as well, so the curve spans the same width as the
				// axis.
				Points = CurveFactory.BuildStoCurve(SpeedScaling.Value, TimeToZeroSpeed.Value, TimeAxisMaximum);
				// The old list is emptied before it is replaced, so anything still holding that
				// reference sees no points.
				ContourBetweenBarsArea?.Clear();
				ContourBetweenBarsArea = HiStoCurveRectangle();
				// Incrementing, instead of assigning a fixed value, guarantees a change
				// notification every time.
				RefreshPlotRequestFlag++;

        }

		#region IDisposable Support
		public override void Dispose()
		{
			// Each field is disposed with the same handler its setter passed to SetField, then set
			// to null. base.Dispose runs last, after all eight fields.
			DisposeField(ref _restartDelayForwardDirection, OnCollectionModelSelectedPropertyChanged);
			_restartDelayForwardDirection = null;
			DisposeField(ref _timeToZeroSpeedDisablingForwardDirection, OnCollectionModelSelectedPropertyChanged);
			_timeToZeroSpeedDisablingForwardDirection = null;
			DisposeField(ref _restartDelayReverseDirection, OnCollectionModelSelectedPropertyChanged);
			_restartDelayReverseDirection = null;
			DisposeField(ref _timeToZeroSpeedDisablingReverseDirection, OnCollectionModelSelectedPropertyChanged);
			_timeToZeroSpeedDisablingReverseDirection = null;
			DisposeField(ref _output, OnCollectionModelSelectedPropertyChanged);
			_output = null;
			DisposeField(ref _speedScaling, _OnLimitedValuePropertyChanged);
			_speedScaling = null;
			DisposeField(ref _restartDelay, _OnLimitedValuePropertyChanged);
			_restartDelay = null;
			DisposeField(ref _timeToZeroSpeed, _OnLimitedValuePropertyChanged);
			_timeToZeroSpeed = null;
			base.Dispose();
		}
		#endregion

		protected override void AfterModelLoad()
		{
			// Needs SpeedScaling, RestartDelay and TimeToZeroSpeed to be non-null, since
			// RebuildChartPoints reads their values.
			RebuildChartPoints();
		}
	}
}
