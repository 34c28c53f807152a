/*
 * Holds the parameters of a speed-limit monitoring card and draws a speed-over-time plot from
 * them. Each editable parameter is a LimitedValueModel or CollectionModel whose Parameter
 * attribute binds it to a parameter ID on the secondary channel. The setters pass the new model
 * and its change handler to SetField. Later edits to a value or to the selector's Selected entry
 * end in RefreshPlot, unless the model is mid-load. RefreshPlot clears the series, redraws the
 * zero line and, when a mode is selected, calls BuildLines to pick the series for selector value 0
 * or 1. AfterModelLoad gives the first plot, and Dispose hands each model back to DisposeField
 * with the same handler before the base cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SafetySetting2.Enums;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;
using OxyPlot;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Abstract base for cards whose view derives from BaseCardView. Derived classes can override
    /// the limit properties and BuildLines, and they assign the protected fields directly.
    /// </summary>
    internal abstract class SlsXCardViewModel<TView> : CardViewModel<TView>
        where TView : BaseCardView
    {
        protected SlsXCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Fields
        protected CollectionModel m_acknowledgement;
        protected LimitedValueModel<uint> m_initialAllowedRange;
        protected LimitedValueModel<double> m_limitNegative;
        protected LimitedValueModel<double> m_limitPositive;
        protected LimitedValueModel<uint> m_maxTimeToZero;
        protected LimitedValueModel<uint> m_minTimeToZero;
        protected LimitedValueModel<uint> m_rampModOffDelayTime;
        protected CollectionModel m_rampModOffReaction;
        protected LimitedValueModel<int> m_rampTimeToZero;
        protected CollectionModel m_selector;
        protected LimitedValueModel<double> m_speedScaling;
        protected LimitedValueModel<uint> m_timeDelay;
        protected LimitedValueModel<double> m_tripLimitNegative;
        protected LimitedValueModel<double> m_tripLimitPositive;
        private IList<DataPoint> m_contourPoints;
        private IList<DataPoint> m_limitPositivePoints;
        private IList<DataPoint> m_points;
        /// <summary>
        /// RefreshPlot increments this counter on every run, so each refresh raises a change
        /// notification for RefreshPlotRequestFlag even when nothing else changed.
        /// </summary>
        private int m_refreshPlotRequestFlag;
        private IList<DataPoint> m_timeDelayPoints;
        private IList<DataPoint> m_tripLimitPositivePoints;
        private IList<DataPoint> m_y0Line;
        #endregion
        #region Properties
        [Parameter(SafetyFunctionParametersID.SV_S_EXCEPT_LIMIT, ChannelType.Secondary)]
        public CollectionModel Acknowledgement
        {
            get => m_acknowledgement;
            set
            {
                // Assigning the current instance again returns here, so no handler is passed to
                // SetField and no notification is raised.
                if (m_acknowledgement == value) return;
                SetField(ref m_acknowledgement, value,
                    OnCollectionModelSelectedPropertyChanged, nameof(Acknowledgement));
                OnPropertyChanged(nameof(Acknowledgement));
            }
        }

        /// <summary>
        /// Only selector mode 0 assigns this series. In mode 1, RefreshPlot clears the list and
        /// does not refill it, so the contour plots empty.
        /// </summary>
        public IList<DataPoint> ContourPoints
        {
            get => m_contourPoints;
            protected set
            {
                if (m_contourPoints == value) return;
                m_contourPoints = value;
                OnPropertyChanged(nameof(ContourPoints));
            }
        }

        [Parameter(SafetyFunctionParametersID.SS1_ST_TTIL, ChannelType.Secondary)]
        public LimitedValueModel<uint> InitialAllowedRange
        {
            get => m_initialAllowedRange;
            private set
            {
                // Replacing this time model also notifies Warnings, because a new instance can
                // change which warnings apply.
                if (InitialAllowedRange == value) return;
                SetField(ref m_initialAllowedRange, value, OnValuePropertyChanged, nameof(InitialAllowedRange));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(InitialAllowedRange));
            }
        }

        /// <summary>
        /// Virtual, so a derived card can return another model. Dispose still releases the backing
        /// field m_limitNegative.
        /// </summary>
        public virtual LimitedValueModel<double> LimitNegative => m_limitNegative;
        public virtual LimitedValueModel<double> LimitPositive => m_limitPositive;

        public IList<DataPoint> LimitPositivePoints
        {
            get => m_limitPositivePoints;
            protected set
            {
                if (m_limitPositivePoints == value) return;
                m_limitPositivePoints = value;
                OnPropertyChanged(nameof(LimitPositivePoints));
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_ST_LN_T, ChannelType.Secondary)]
        public LimitedValueModel<uint> MaxTimeToZero
        {
            get => m_maxTimeToZero;
            private set
            {
                if (MaxTimeToZero == value) return;
                SetField(ref m_maxTimeToZero, value, OnValuePropertyChanged, nameof(MaxTimeToZero));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(MaxTimeToZero));
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_LN_ST_T, ChannelType.Secondary)]
        public LimitedValueModel<uint> MinTimeToZero
        {
            get => m_minTimeToZero;
            private set
            {
                if (MinTimeToZero == value) return;
                SetField(ref m_minTimeToZero, value, OnValuePropertyChanged, nameof(MinTimeToZero));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(MinTimeToZero));
            }
        }

        /// <summary>
        /// The speed curve, rebuilt the same way in both selector modes by BuildLines.
        /// </summary>
        public IList<DataPoint> Points
        {
            get => m_points;
            protected set
            {
                if (m_points == value) return;
                m_points = value;
                OnPropertyChanged(nameof(Points));
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_RAMP_MOD_OFF_DELAY, ChannelType.Secondary)]
        public LimitedValueModel<uint> RampModOffDelayTime
        {
            get => m_rampModOffDelayTime;
            set
            {
                if (RampModOffDelayTime == value) return;
                SetField(ref m_rampModOffDelayTime, value, OnValuePropertyChanged, nameof(RampModOffDelayTime));
                OnPropertyChanged(nameof(RampModOffDelayTime));
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_RAMP_MOD_OFF_ON, ChannelType.Secondary)]
        public CollectionModel RampModOffReaction
        {
            get => m_rampModOffReaction;
            set
            {
                if (RampModOffReaction == value) return;
                SetField(ref m_rampModOffReaction, value, OnCollectionModelSelectedPropertyChanged,
                    nameof(RampModOffReaction));
                OnPropertyChanged(nameof(RampModOffReaction));
            }
        }

        [Parameter(SafetyFunctionParametersID.SS2_T, ChannelType.Secondary)]
        public LimitedValueModel<int> RampTimeToZero
        {
            get => m_rampTimeToZero;
            private set
            {
                if (RampTimeToZero == value) return;
                SetField(ref m_rampTimeToZero, value, OnValuePropertyChanged, nameof(RampTimeToZero));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(RampTimeToZero));
            }
        }

        /// <summary>
        /// Views can watch this value instead of each series. Its only job is to change on every
        /// refresh.
        /// </summary>
        public int RefreshPlotRequestFlag
        {
            get => m_refreshPlotRequestFlag;
            set
            {
                if (m_refreshPlotRequestFlag == value) return;

                m_refreshPlotRequestFlag = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_SELECT_X, ChannelType.Secondary)]
        public CollectionModel Selector
        {
            get => m_selector;
            set
            {
                // The selector decides which series, warnings and prefix or postfix text apply. A
                // new selector therefore notifies all of them, and its handler filters for changes
                // of Selected.
                if (Selector == value) return;
                SetField(ref m_selector, value, OnSelectorSelectedPropertyChanged, nameof(Selector));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(Points));
                OnPropertyChanged("Prefix");
                OnPropertyChanged("Postfix");
                OnPropertyChanged(nameof(Selector));
            }
        }

        [Parameter(SafetyFunctionParametersID.SS1_SPEED_SAFEGUARD_VALUE, ChannelType.Secondary)]
        public LimitedValueModel<double> SpeedScaling
        {
            get => m_speedScaling;
            private set
            {
                if (SpeedScaling == value) return;
                SetField(ref m_speedScaling, value, OnValuePropertyChanged, nameof(SpeedScaling));
                // Speed scaling starts the plotted curve and affects the prefix and postfix text,
                // so those are notified along with the value.
                OnPropertyChanged(nameof(Points));
                OnPropertyChanged("Prefix");
                OnPropertyChanged("Postfix");
                OnPropertyChanged(nameof(SpeedScaling));
            }
        }

        /// <summary>
        /// Time axis end for the selected mode. Mode 0 with InitialAllowedRange 100, MinTimeToZero
        /// 200, RampTimeToZero 300 and MaxTimeToZero 400 gives 3 × 400 = 1200. Mode 1 with
        /// TimeDelay 500 and RampTimeToZero 300 gives 500 × 1.15 = 575. No selection or any other
        /// mode gives 0.
        /// </summary>
        public virtual double TimeAxisMaximum
        {
            get
            {
                // Assumes Selector itself is set; only the Selected entry may be null.
                if (Selector.Selected == null) return 0;
                if (Selector.Selected.Value == 0)
                {
                    var values = new List<double>
                    {
                        InitialAllowedRange.Value,
                        MinTimeToZero.Value,
                        RampTimeToZero.Value,
                        MaxTimeToZero.Value
                    };
                    return 3 * values.Max();
                }
                if (Selector.Selected.Value == 1)
                {
                    var values = new List<double>
                    {
                        TimeDelay.Value,
                        RampTimeToZero.Value
                    };

                    return values.Max() * 1.15;
                }
                return 0;
            }
        }

        [Parameter(SafetyFunctionParametersID.SV_S_ST_DELAY_T, ChannelType.Secondary)]
        public LimitedValueModel<uint> TimeDelay
        {
            get => m_timeDelay;
            private set
            {
                if (TimeDelay == value) return;
                SetField(ref m_timeDelay, value, OnValuePropertyChanged, nameof(TimeDelay));
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(TimeDelay));
            }
        }

        /// <summary>
        /// Only mode 1 assigns this vertical marker. In mode 0 the list stays cleared after a
        /// refresh.
        /// </summary>
        public IList<DataPoint> TimeDelayPoints
        {
            get => m_timeDelayPoints;
            protected set
            {
                if (m_timeDelayPoints == value) return;
                m_timeDelayPoints = value;
                OnPropertyChanged(nameof(TimeDelayPoints));
            }
        }
        public virtual LimitedValueModel<double> TripLimitNegative => m_tripLimitNegative;
        public virtual LimitedValueModel<double> TripLimitPositive => m_tripLimitPositive;

        public IList<DataPoint> TripLimitPositivePoints
        {
            get => m_tripLimitPositivePoints;
            protected set
            {
                if (m_tripLimitPositivePoints == value) return;
                m_tripLimitPositivePoints = value;
                OnPropertyChanged(nameof(TripLimitPositivePoints));
            }
        }

        public IList<DataPoint> Y0Line
        {
            get => m_y0Line;
            protected set
            {
                if (m_y0Line == value) return;
                m_y0Line = value;
                OnPropertyChanged(nameof(Y0Line));
            }
        }

        /// <summary>
        /// Absolute span between the two axis ends. For 1200 and -60 it is 1260.
        /// </summary>
        public double YAxisLength => Math.Abs(YAxisMaximum - YAxisMinimum);

        public double YAxisMaximum
        {
            get
            {
                // Largest of the speed scaling, both trip limits and both limits. For 1000, 1200,
                // -1200, 1100 and -1100 the result is 1200.
                if (Selector.Selected == null) return 0;
                var values = new List<double>
                {
                    SpeedScaling.Value,
                    TripLimitPositive.Value,
                    TripLimitNegative.Value,
                    LimitPositive.Value,
                    LimitNegative.Value
                };
                return values.Max();
            }
        }

        public double YAxisMinimum
        {
            get
            {
                if (Selector.Selected == null) return 0;
                var values = new List<double>
                {
                    SpeedScaling.Value,
                    TripLimitPositive.Value,
                    TripLimitNegative.Value,
                    LimitPositive.Value,
                    LimitNegative.Value
                };
                // Negative limits never set the axis bottom by their own value. If any of the five
                // values is below zero, the bottom is a 5% margin under zero (for a maximum of
                // 1200, -60); otherwise it is 0.
                return values.Min() < 0 ? -YAxisMaximum * 0.05 : 0;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Each model is handed to DisposeField with the same handler it was given in its setter,
        /// then the field is nulled. The base class is disposed last.
        /// </summary>
        public override void Dispose()
        {
            DisposeField(ref m_selector, OnSelectorSelectedPropertyChanged);
            m_selector = null;
            DisposeField(ref m_speedScaling, OnValuePropertyChanged);
            m_speedScaling = null;
            DisposeField(ref m_tripLimitPositive, OnValuePropertyChanged);
            m_tripLimitPositive = null;
            DisposeField(ref m_tripLimitNegative, OnValuePropertyChanged);
            m_tripLimitNegative = null;
            DisposeField(ref m_limitPositive, OnValuePropertyChanged);
            m_limitPositive = null;
            DisposeField(ref m_limitNegative, OnValuePropertyChanged);
            m_limitNegative = null;
            DisposeField(ref m_initialAllowedRange, OnValuePropertyChanged);
            m_initialAllowedRange = null;
            DisposeField(ref m_timeDelay, OnValuePropertyChanged);
            m_timeDelay = null;
            DisposeField(ref m_minTimeToZero, OnValuePropertyChanged);
            m_minTimeToZero = null;
            DisposeField(ref m_maxTimeToZero, OnValuePropertyChanged);
            m_maxTimeToZero = null;
            DisposeField(ref m_rampTimeToZero, OnValuePropertyChanged);
            m_rampTimeToZero = null;
            DisposeField(ref m_acknowledgement, OnCollectionModelSelectedPropertyChanged);
            m_acknowledgement = null;

            base.Dispose();
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// While the model loads, IsModelChanging makes the value handlers skip their refresh. This
        /// call is where the plot catches up with the loaded values.
        /// </summary>
        protected override void AfterModelLoad()
        {
            RefreshPlot();
        }

        /// <summary>
        /// Precondition: Selector.Selected is not null. RefreshPlot checks this before calling. A
        /// selector value other than 0 or 1 builds nothing, so every series stays as RefreshPlot
        /// cleared it.
        /// </summary>
        protected virtual void BuildLines()
        {
            if (Selector.Selected.Value == 0)
            {
                // The speed curve gets speed scaling, ramp time, axis end and positive limit. Mode
                // 0 adds the ramp-monitoring contour.
                Points = CurveFactory.BuildSlsxTimeCurve(SpeedScaling.Value, RampTimeToZero.Value, TimeAxisMaximum, LimitPositive.Value);
                ContourPoints = CreateRampMonitoringContour();
                // Both horizontal lines take RampTimeToZero and the time axis end as their first
                // two arguments. The trip limit or limit level is the third.
                TripLimitPositivePoints = CurveFactory.BuildHorizontalLine(RampTimeToZero.Value, TimeAxisMaximum, TripLimitPositive.Value);
                LimitPositivePoints = CurveFactory.BuildHorizontalLine(RampTimeToZero.Value, TimeAxisMaximum, LimitPositive.Value);
            }
            else if (Selector.Selected.Value == 1)
            {
                // Mode 1 builds the same curve and horizontal lines as mode 0. It draws the
                // time-delay marker instead of the contour.
                Points = CurveFactory.BuildSlsxTimeCurve(SpeedScaling.Value, RampTimeToZero.Value, TimeAxisMaximum, LimitPositive.Value);
                TripLimitPositivePoints = CurveFactory.BuildHorizontalLine(RampTimeToZero.Value, TimeAxisMaximum, TripLimitPositive.Value);
                LimitPositivePoints = CurveFactory.BuildHorizontalLine(RampTimeToZero.Value, TimeAxisMaximum, LimitPositive.Value);
                // The vertical marker is placed at TimeDelay and spans the full height of the
                // Y axis.
                TimeDelayPoints = CurveFactory.BuildVerticalLine(YAxisMinimum, YAxisMaximum, TimeDelay.Value);
            }
        }
        /// <summary>
        /// Returns a new closed polygon whose first and last point are equal. With SpeedScaling
        /// 1000, LimitPositive 200, MinTimeToZero 100, MaxTimeToZero 400 and InitialAllowedRange
        /// 50, it runs (0,1000), (100,200), (400,200), (50,1000), back to (0,1000).
        /// </summary>
        protected List<DataPoint> CreateRampMonitoringContour()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, SpeedScaling.Value),
                new DataPoint(MinTimeToZero.Value, LimitPositive.Value),
                new DataPoint(MaxTimeToZero.Value, LimitPositive.Value),
                new DataPoint(InitialAllowedRange.Value, SpeedScaling.Value),
                new DataPoint(0, SpeedScaling.Value)
            };
        }
        /// <summary>
        /// Handler for every limited-value model. It does nothing during a model change. Otherwise
        /// it lets the base handler process the change first and then redraws the plot.
        /// </summary>
        protected void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsModelChanging) return;
            OnLimitedValueModelValuePropertyChanged(sender, e);
            RefreshPlot();
        }
        /// <summary>
        /// Clears every series list and then rebuilds them. A list that does not exist yet, as
        /// before the first call, is skipped.
        /// </summary>
        protected void RefreshPlot()
        {
            try
            {
                // The old lists are emptied in place, so a series that BuildLines does not
                // reassign in the current mode shows nothing instead of stale points.
                Points?.Clear();
                ContourPoints?.Clear();
                TripLimitPositivePoints?.Clear();
                LimitPositivePoints?.Clear();
                TimeDelayPoints?.Clear();

                // The zero line is drawn even with no selection. When TimeAxisMaximum is exactly
                // 0, it uses 1 as the end so the line still has length.
                Y0Line = CurveFactory.BuildHorizontalLine(0,
                    Equals(TimeAxisMaximum, 0d) ? 1 : TimeAxisMaximum, 0);

                // Returning inside try still runs the finally block, so notifications and the flag
                // increment happen with no selection, and also when BuildLines throws.
                if (Selector.Selected == null) return;

                BuildLines();
            }
            finally
            {
                OnPropertyChanged("Warnings");
                OnPropertyChanged(nameof(Points));
                OnPropertyChanged("Postfix");
                OnPropertyChanged("Prefix");
                // The increment goes through the property setter, and the value always differs, so
                // RefreshPlotRequestFlag change is always announced.
                RefreshPlotRequestFlag++;
            }
        }
        #endregion
        #region Event handling
        /// <summary>
        /// Reacts only to changes of Selected, and only outside a model change with a non-null
        /// selection. It redraws first and then hands the event to the shared collection handler.
        /// </summary>
        private void OnSelectorSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsModelChanging) return;
            if (e.PropertyName != nameof(CollectionModel.Selected)) return;
            if (Selector?.Selected == null) return;
            RefreshPlot();
            OnCollectionModelSelectedPropertyChanged(sender, e);
        }
        #endregion
    }
}
