/*
 * Exposes one card's safety parameters as bindable models and turns their values into the point
 * lists and axis limits of two speed-over-time plots. Each parameter setter stores its model and
 * raises change notices for the computed axis properties that read it. Value changes from the
 * limited-value models and the monitoring method reach Refresh2, which rebuilds every curve from
 * the current values and bumps RefreshPlotRequestFlag. The curve builders read the axis maxima and
 * ZeroSpeed, so all parameter models must be assigned before a rebuild runs.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OxyPlot;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

#endregion

namespace SafetySetting2.ViewModel
{
    class Ss1CardViewModel : CardViewModel<Ss1CardView>
    {
        /// <summary>
        /// Passes the container and the owning settings view model straight to the base card; no
        /// parameter models are assigned here.
        /// </summary>
        public Ss1CardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region basic members' definition

        [Parameter(10, 2)] public CollectionModel Acknowledgement
        {
            get => acknowledgement;
            // The selection handler passed here is the base collection handler, so changing this
            // selection does not rebuild the plot curves.
            set => SetField(ref acknowledgement, value, OnCollectionModelSelectedPropertyChanged);
        }

        public override string AutomationId => "WP_2_5_5_1_Ss1";

        [Parameter(21, 22)] public CollectionModel CompletedOutput
        {
            get => completedOutput;
            set => SetField(ref completedOutput, value, OnCollectionModelSelectedPropertyChanged);
        }

        public IList<DataPoint> ContourPoints
        {
            get => contourPoints;
            private set
            {
                // The guard compares references, so the change notice fires only when a different
                // list instance is assigned, which Refresh2 does on every rebuild.
                if (ContourPoints == value) return;
                contourPoints = value;
                OnPropertyChanged(nameof(ContourPoints));
            }
        }

        [Parameter(200, 202)] public LimitedValueModel<double> SpeedScaling
        {
            get => speedScaling;
            private set
            {
                // Besides storing the model, the setter notifies YAxisMaximum because the Y axis
                // top is derived from this value.
                if (SpeedScaling == value) return;
                SetField(ref speedScaling, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(YAxisMaximum));
                OnPropertyChanged(nameof(SpeedScaling));
            }
        }

        [Parameter(1, 51)] public LimitedValueModel<uint> Fsogen51
        {
            get => fsogen51;
            set
            {
                if (Fsogen51 == value) return;
                SetField(ref fsogen51, value, OnLimitedValueModelValuePropertyChanged);
                // ZeroSpeed may resolve to this model, so its readers are told to re-read it when
                // the model is replaced.
                OnPropertyChanged(nameof(ZeroSpeed));
                OnPropertyChanged(nameof(Fsogen51));
            }
        }

        [Parameter(1, 52)] public LimitedValueModel<uint> Fsogen52
        {
            get => fsogen52;
            set
            {
                if (Fsogen52 == value) return;
                SetField(ref fsogen52, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(ZeroSpeed));
                OnPropertyChanged(nameof(Fsogen52));
            }
        }

        [Parameter(40, 2)] public LimitedValueModel<uint> InitialAllowedRange
        {
            get => initialAllowedRange;
            private set
            {
                if (InitialAllowedRange == value) return;
                SetField(ref initialAllowedRange, value, OnLimitedValueModelValuePropertyChanged);
                // Replacing this model changes one of the six inputs to RampXAxisMaximum, so that
                // axis is notified too.
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(InitialAllowedRange));
            }
        }

        [Parameter(21, 11)] public CollectionModel InputA
        {
            get => inputA;
            set => SetField(ref inputA, value, OnCollectionModelSelectedPropertyChanged);
        }

        [Parameter(21, 12)] public CollectionModel InputB
        {
            get => inputB;
            set => SetField(ref inputB, value, OnCollectionModelSelectedPropertyChanged);
        }

        [Parameter(40, 22)] public LimitedValueModel<uint> MaxRampTimeToZero
        {
            get => maxRampTimeToZero;
            private set
            {
                if (MaxRampTimeToZero == value) return;
                SetField(ref maxRampTimeToZero, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(MaxRampTimeToZero));
            }
        }

        [Parameter(40, 21)] public LimitedValueModel<uint> MinRampTimeToZero
        {
            get => minRampTimeToZero;
            private set
            {
                if (MinRampTimeToZero == value) return;
                SetField(ref minRampTimeToZero, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(MinRampTimeToZero));
            }
        }

        [Parameter(21, 13)] public CollectionModel MonitoringMethod
        {
            get => monitoringMethod;
            // Unlike the other selections, this one subscribes OnMonitoringMethodPropertyChanged,
            // so a new selection also rebuilds all curves.
            set => SetField(ref monitoringMethod, value, OnMonitoringMethodPropertyChanged);
        }

        [Parameter(21, 21)] public CollectionModel Output
        {
            get => output;
            set => SetField(ref output, value, OnCollectionModelSelectedPropertyChanged);
        }

        public IList<DataPoint> RampCurvePoints
        {
            get => rampCurvePoints;
            private set
            {
                if (RampCurvePoints == value) return;
                rampCurvePoints = value;
                OnPropertyChanged(nameof(RampCurvePoints));
            }
        }

        [Parameter(200, 102)] public LimitedValueModel<uint> RampTimeToZeroSar0
        {
            get => rampTimeToZeroSar0;
            private set
            {
                if (RampTimeToZeroSar0 == value) return;
                SetField(ref rampTimeToZeroSar0, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(RampTimeToZeroSar0));
            }
        }

        [Parameter(200, 112)] public LimitedValueModel<uint> RampTimeToZeroSar1
        {
            get => rampTimeToZeroSar1;
            private set
            {
                if (RampTimeToZeroSar1 == value) return;
                SetField(ref rampTimeToZeroSar1, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(RampXAxisMaximum));
                // This is the only parameter read by both axis maxima, so both are notified.
                OnPropertyChanged(nameof(TimeXAxisMaximum));
                OnPropertyChanged(nameof(RampTimeToZeroSar1));
            }
        }

        /// <summary>
        /// Recomputed on every read from six models, none of which may be null.
        /// </summary>
        public double RampXAxisMaximum
        {
            get
            {
                var dataPoints = new List<double>
                {
                    InitialAllowedRange.Value,
                    RampTimeToZeroSar0.Value,
                    RampTimeToZeroSar1.Value,
                    RampZeroSpeedDelayForSto.Value,
                    MinRampTimeToZero.Value,
                    MaxRampTimeToZero.Value
                };
                // Example: values 100, 200, 300, 50, 150 and 400 give a maximum of 400, so the
                // axis ends at 460.
                return 1.15 * dataPoints.Max(); // multiply by 1.15 to have some space above the max value in the graph
            }
        }

        [Parameter(21, 15)] public LimitedValueModel<uint> RampZeroSpeedDelayForSto
        {
            get => rampZeroSpeedDelayForSto;
            private set
            {
                if (RampZeroSpeedDelayForSto == value) return;
                SetField(ref rampZeroSpeedDelayForSto, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(RampZeroSpeedDelayForSto));
            }
        }

        public IList<DataPoint> RampZeroSpeedHorizontalLinePoints
        {
            get => rampZeroSpeedHorizontalLinePoints;
            private set
            {
                if (RampZeroSpeedHorizontalLinePoints == value) return;
                rampZeroSpeedHorizontalLinePoints = value;
                OnPropertyChanged(nameof(RampZeroSpeedHorizontalLinePoints));
            }
        }

        /// <summary>
        /// Acts as a counter: only the fact that the value differs matters, and each Refresh2
        /// raises it by one so the view redraws even when no list reference changes.
        /// </summary>
        public int RefreshPlotRequestFlag
        {
            get => refreshPlotRequestFlag;
            set
            {
                if (refreshPlotRequestFlag == value) return;
                refreshPlotRequestFlag = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        public ParameterItem SelectedPage
        {
            get => selectedPage;
            set => SetField(ref selectedPage, value);
        }

        public IList<DataPoint> TimeCurvePoints
        {
            get => timeCurvePoints;
            private set
            {
                if (TimeCurvePoints == value) return;
                timeCurvePoints = value;
                OnPropertyChanged(nameof(TimeCurvePoints));
            }
        }

        [Parameter(21, 14)] public LimitedValueModel<uint> TimeDelay
        {
            get => timeDelay;
            private set
            {
                if (TimeDelay == value) return;
                SetField(ref timeDelay, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(TimeXAxisMaximum));
                OnPropertyChanged(nameof(TimeDelay));
            }
        }

        /// <summary>
        /// Only the time delay and the ramp time feed this axis, unlike the six inputs of the ramp
        /// axis.
        /// </summary>
        public double TimeXAxisMaximum
        {
            get
            {
                var dataPoints = new List<double>
                {
                    TimeDelay.Value,
                    RampTimeToZeroSar1.Value
                };
                // Example: TimeDelay 500 and RampTimeToZeroSar1 300 give a maximum of 500, so the
                // axis ends at 575.
                return 1.15 * dataPoints.Max(); // multiply by 1.15 to have some space above the max value in the graph
            }
        }

        public IList<DataPoint> TimeZeroSpeedHorizontalLinePoints
        {
            get => timeZeroSpeedHorizontalLinePoints;
            private set
            {
                if (TimeZeroSpeedHorizontalLinePoints == value) return;
                timeZeroSpeedHorizontalLinePoints = value;
                OnPropertyChanged(nameof(TimeZeroSpeedHorizontalLinePoints));
            }
        }

        /// <summary>
        /// Example: SpeedScaling 1500 with a ZeroSpeed value of 2000 gives 2000; with no ZeroSpeed
        /// model the axis top is the speed scaling alone.
        /// </summary>
        public double YAxisMaximum => ZeroSpeed == null
            ? SpeedScaling.Value
            : Math.Max(SpeedScaling.Value, ZeroSpeed.Value);

        /// <summary>
        /// Chosen again on every read from two parameters looked up by their number pairs, so it
        /// can switch between the two models without a setter call.
        /// </summary>
        public LimitedValueModel<uint> ZeroSpeed
        {
            get
            {
                // Fsogen52 is used only when both parameters are set.
                var enableFsogen51 = GetParameter(200, 231);
                var parameter089 = GetParameter(89, 1);
                // A parameter that cannot be found counts the same as a zero one, so Fsogen51 is
                // returned.
                if (enableFsogen51 == null || parameter089 == null) return Fsogen51;
                // The values are truncated to int before comparing, so a value of 0.9 counts as
                // zero and keeps Fsogen51.
                if ((int) enableFsogen51.ValueAsDouble != 0 && (int) parameter089.ValueAsDouble != 0)
                    return Fsogen52;
                return Fsogen51;
            }
        }

        /// <summary>
        /// Each model is handed to DisposeField together with a handler and its field is then set
        /// to null; base.Dispose runs last, after all fields are released.
        /// </summary>
        public override void Dispose()
        {
            this.DisposeField(ref acknowledgement, null);
            acknowledgement = null;
            this.DisposeField(ref completedOutput, null);
            completedOutput = null;
            this.DisposeField(ref inputA, null);
            inputA = null;
            this.DisposeField(ref inputB, null);
            inputB = null;
            this.DisposeField(ref output, null);
            output = null;
            this.DisposeField(ref monitoringMethod, OnMonitoringMethodPropertyChanged);
            monitoringMethod = null;
            this.DisposeField(ref speedScaling, OnLimitedValueModelValuePropertyChanged);
            speedScaling = null;
            this.DisposeField(ref initialAllowedRange, OnLimitedValueModelValuePropertyChanged);
            initialAllowedRange = null;
            this.DisposeField(ref timeDelay, OnLimitedValueModelValuePropertyChanged);
            timeDelay = null;
            this.DisposeField(ref rampZeroSpeedDelayForSto, OnLimitedValueModelValuePropertyChanged);
            rampZeroSpeedDelayForSto = null;
            this.DisposeField(ref fsogen51, OnLimitedValueModelValuePropertyChanged);
            fsogen51 = null;
            this.DisposeField(ref fsogen52, OnLimitedValueModelValuePropertyChanged);
            fsogen52 = null;
            this.DisposeField(ref minRampTimeToZero, OnLimitedValueModelValuePropertyChanged);
            minRampTimeToZero = null;
            this.DisposeField(ref maxRampTimeToZero, OnLimitedValueModelValuePropertyChanged);
            maxRampTimeToZero = null;
            this.DisposeField(ref rampTimeToZeroSar0, OnLimitedValueModelValuePropertyChanged);
            rampTimeToZeroSar0 = null;
            this.DisposeField(ref rampTimeToZeroSar1, OnLimitedValueModelValuePropertyChanged);
            rampTimeToZeroSar1 = null;
            base.Dispose();
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Runs Refresh after the base language handling so this card's state is read again in the
        /// new language.
        /// </summary>
        protected override void AfterLanguageChange(string language)
        {
            base.AfterLanguageChange(language);
            Refresh();
        }

        /// <summary>
        /// Refresh2 is called after the base load step so the curves and axes are built from the
        /// values in place once that step returns.
        /// </summary>
        protected override void AfterModelLoad()
        {
            Refresh();
            base.AfterModelLoad();
            Refresh2();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Draws a straight ramp from full scaled speed down to zero at the ramp time, then stays
        /// at zero to the axis end. Example: SpeedScaling 1500, RampTimeToZeroSar1 300 and an axis
        /// maximum of 460 give (0,1500), (300,0), (460,0).
        /// </summary>
        private List<DataPoint> BuildRampCurvePoints()
        {
            return new List<DataPoint>
            {
                new DataPoint(0.0, SpeedScaling.Value),
                new DataPoint(RampTimeToZeroSar1.Value, 0.0),
                new DataPoint(RampXAxisMaximum, 0.0) // the point to have vertical line full height on Graph
            };
        }

        /// <summary>
        /// Same ramp as BuildRampCurvePoints, but the flat tail ends at TimeXAxisMaximum so it fits
        /// the time plot's axis.
        /// </summary>
        private IList<DataPoint> BuildTimeCurvePoints()
        {
            return new List<DataPoint>
            {
                new DataPoint(0.0, SpeedScaling.Value),
                new DataPoint(RampTimeToZeroSar1.Value, 0.0),
                new DataPoint(TimeXAxisMaximum, 0.0) // the point to have vertical line full height on Graph
            };
        }

        /// <summary>
        /// Outlines a closed shape, since the last point repeats the first: from full speed at time
        /// zero down to zero between the min and max ramp times, then back up to full speed at the
        /// initial allowed range. Example: SpeedScaling 1500, min 200, max 400 and initial 100 give
        /// (0,1500), (200,0), (400,0), (100,1500), (0,1500).
        /// </summary>
        private List<DataPoint> BuildContourPoints()
        {
            return new List<DataPoint>
            {
                new DataPoint(0.0, SpeedScaling.Value),
                new DataPoint(MinRampTimeToZero.Value, 0.0),
                new DataPoint(MaxRampTimeToZero.Value, 0.0),
                new DataPoint(InitialAllowedRange.Value, SpeedScaling.Value),
                new DataPoint(0.0, SpeedScaling.Value)
            };
        }

        /// <summary>
        /// Returns an empty list when no ZeroSpeed model is assigned, so the plot draws no line
        /// instead of failing.
        /// </summary>
        private List<DataPoint> BuildRampZeroSpeedHorizontalLinePoints()
        {
            var points = new List<DataPoint>();
            if (ZeroSpeed == null) return points;
            points.Add(new DataPoint(0.0, ZeroSpeed.Value));
            // The line spans the whole ramp axis, from zero to RampXAxisMaximum, at the zero-speed
            // level.
            points.Add(new DataPoint(RampXAxisMaximum, ZeroSpeed.Value));
            return points;
        }

        /// <summary>
        /// Same as the ramp version, but ends at TimeXAxisMaximum.
        /// </summary>
        private List<DataPoint> BuildTimeZeroSpeedHorizontalLinePoints()
        {
            var points = new List<DataPoint>();
            if (ZeroSpeed == null) return points;
            points.Add(new DataPoint(0.0, ZeroSpeed.Value));
            points.Add(new DataPoint(TimeXAxisMaximum, ZeroSpeed.Value));
            return points;
        }

        private void Refresh()
        {
            _ = MonitoringMethod;
        }

        /// <summary>
        /// Lets the base handler process the selection change first, then rebuilds the curves from
        /// the current values.
        /// </summary>
        private void OnMonitoringMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCollectionModelSelectedPropertyChanged(sender, e);
            Refresh2();
        }


        /// <summary>
        /// Declared new and private, so the method group passed in this class's setters resolves to
        /// this version, which adds a curve rebuild after the base handling.
        /// </summary>
        private new void OnLimitedValueModelValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnLimitedValueModelValuePropertyChanged(sender, e);
            Refresh2();
        }

        /// <summary>
        /// Every curve is rebuilt as a new list, so each setter sees a different reference and
        /// raises its change notice.
        /// </summary>
        private void Refresh2()
        {
            try
            {
                // The old list is emptied before it is replaced, so anything still holding the
                // previous instance sees it become empty.
                RampCurvePoints?.Clear();
                TimeCurvePoints?.Clear();
                RampCurvePoints = BuildRampCurvePoints();
                TimeCurvePoints = BuildTimeCurvePoints();
                ContourPoints?.Clear();
                ContourPoints = BuildContourPoints();
                RampZeroSpeedHorizontalLinePoints?.Clear();
                RampZeroSpeedHorizontalLinePoints = BuildRampZeroSpeedHorizontalLinePoints();
                TimeZeroSpeedHorizontalLinePoints?.Clear();
                TimeZeroSpeedHorizontalLinePoints = BuildTimeZeroSpeedHorizontalLinePoints();
            }
            finally
            {
                // In finally, so the axes are notified and the redraw counter is raised even if
                // building a curve throws partway through.
                OnPropertyChanged(nameof(TimeXAxisMaximum));
                OnPropertyChanged(nameof(RampXAxisMaximum));
                OnPropertyChanged(nameof(YAxisMaximum));
                // The counter is incremented in an unchecked context, so at int.MaxValue it wraps
                // to a negative value, which still differs from the previous one and still
                // triggers the notice.
                RefreshPlotRequestFlag++;
            }
        }

        #endregion

        #region private fields

        private CollectionModel acknowledgement;
        private CollectionModel completedOutput;
        private CollectionModel monitoringMethod;
        private CollectionModel output;
        private CollectionModel inputA;
        private CollectionModel inputB;
        private LimitedValueModel<uint> fsogen51;
        private LimitedValueModel<uint> fsogen52;
        private LimitedValueModel<uint> timeDelay;
        private LimitedValueModel<uint> rampTimeToZeroSar0;
        private LimitedValueModel<uint> rampTimeToZeroSar1;
        private LimitedValueModel<uint> rampZeroSpeedDelayForSto;
        private LimitedValueModel<uint> initialAllowedRange;
        private LimitedValueModel<uint> maxRampTimeToZero;
        private LimitedValueModel<uint> minRampTimeToZero;
        private ParameterItem selectedPage;
        private LimitedValueModel<double> speedScaling;

        /// <summary>
        /// The curve lists below are only ever replaced as a whole by Refresh2 through their
        /// private setters.
        /// </summary>
        private IList<DataPoint> rampCurvePoints;
        private IList<DataPoint> timeCurvePoints;
        private IList<DataPoint> contourPoints;
        private IList<DataPoint> rampZeroSpeedHorizontalLinePoints;
        private IList<DataPoint> timeZeroSpeedHorizontalLinePoints;
        private int refreshPlotRequestFlag;

        #endregion
    }
}
