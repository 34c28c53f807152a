/*
 * Draws a preview from two limit value models, a negative bound and a positive bound. RefreshPlot
 * turns them into a six-point sample curve, two horizontal limit lines and a zero line over a
 * fixed time axis. RefreshPlot runs after the model loads and again whenever
 * OnValuePropertyChanged handles a limit change. The Y axis bounds are recomputed from the same
 * limits on each read, so the view learns of new bounds only through the notifications RefreshPlot
 * raises. Subclasses read the protected fields and may override the four model properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.View;

namespace SafetySetting2.ViewModel
{
    internal abstract class SsmxCardViewModel : CardViewModel<SsmCardView>
    {
        protected SsmxCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        /// <summary>
        /// Protected so subclasses can return them from their overrides; Dispose sets all four to
        /// null, so reading YAxisMaximum or rebuilding the plot afterwards would dereference null.
        /// </summary>
        protected CollectionModel m_input;

        protected LimitedValueModel<double> m_limitNegative;
        protected LimitedValueModel<double> m_limitPositive;
        protected CollectionModel m_output;
        private IList<DataPoint> curvePoints;
        private IList<DataPoint> horizontalNegativeLinePoints;
        private IList<DataPoint> horizontalPositiveLinePoints;
        /// <summary>
        /// Acts as a counter, not a state: only a change matters, and RefreshPlot increments it on
        /// every call so a bound view sees a new value each time.
        /// </summary>
        private int refreshPlotRequestFlag;
        private IList<DataPoint> yZeroLine;

        public override string AutomationId => SafetySettingCardIds.Ssm;

        /// <summary>
        /// The point-list setters compare by reference, so assigning the same list instance raises
        /// no notification; RefreshPlot always supplies new lists.
        /// </summary>
        public IList<DataPoint> CurvePoints
        {
            get => curvePoints;
            protected set
            {
                if (curvePoints == value) { return; }
                curvePoints = value;
                OnPropertyChanged(nameof(CurvePoints));
            }
        }

        public IList<DataPoint> HorizontalNegativeLinePoints
        {
            get => horizontalNegativeLinePoints;

            protected set
            {
                if (horizontalNegativeLinePoints == value) { return; }
                horizontalNegativeLinePoints = value;
                OnPropertyChanged(nameof(HorizontalNegativeLinePoints));
            }
        }

        public IList<DataPoint> HorizontalPositiveLinePoints
        {
            get => horizontalPositiveLinePoints;

            protected set
            {
                if (horizontalPositiveLinePoints == value) { return; }
                horizontalPositiveLinePoints = value;
                OnPropertyChanged(nameof(HorizontalPositiveLinePoints));
            }
        }

        public virtual CollectionModel Input
        {
            get => m_input;
            set
            {
                if (m_input == value) { return; }
                this.SetField(ref m_input, value, nameof(Input));
                OnPropertyChanged(nameof(Input));
            }
        }

        public virtual LimitedValueModel<double> LimitNegative => m_limitNegative;

        public virtual LimitedValueModel<double> LimitPositive => m_limitPositive;

        public virtual CollectionModel Output
        {
            get => m_output;
            set
            {
                if (m_output == value) { return; }
                this.SetField(ref m_output, value, OnCollectionModelSelectedPropertyChanged, nameof(Output));
                OnPropertyChanged(nameof(Output));
            }
        }

        public int RefreshPlotRequestFlag
        {
            get => refreshPlotRequestFlag;
            set
            {
                if (refreshPlotRequestFlag == value) { return; }
                refreshPlotRequestFlag = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        /// <summary>
        /// Math.Max(5000, 0) is 5000, so the axis always ends at 5250.
        /// </summary>
        public double TimeAxisMaximum => 1.05 * Math.Max(5000, 0);

        public IList<DataPoint> Y0Line
        {
            get => yZeroLine;

            protected set
            {
                if (value == yZeroLine) { return; }
                yZeroLine = value;
                OnPropertyChanged(nameof(Y0Line));
            }
        }

        /// <summary>
        /// Example: LimitPositive 10 and LimitNegative -4 give a maximum of 20, a minimum of -8 and
        /// a length of 28.
        /// </summary>
        public double YAxisLength => Math.Abs(YAxisMaximum - YAxisMinimum);

        /// <summary>
        /// Takes twice the larger limit, not twice the positive one, so with limits -2 and -6 the
        /// maximum is -4.
        /// </summary>
        public double YAxisMaximum
        {
            get
            {
                var limits = new List<double> {LimitPositive.Value, LimitNegative.Value};
                return 2 * limits.Max();
            }
        }

        public double YAxisMinimum
        {
            get
            {
                var limits = new List<double> {LimitPositive.Value, LimitNegative.Value};
                return 2 * limits.Min();
            }
        }

        /// <summary>
        /// The limit models are given OnValuePropertyChanged, the handler that drives RefreshPlot.
        /// All four fields are nulled before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            this.DisposeField(ref m_input, null);
            m_input = null;
            this.DisposeField(ref m_output, null);
            m_output = null;
            this.DisposeField(ref m_limitPositive, OnValuePropertyChanged);
            m_limitPositive = null;
            this.DisposeField(ref m_limitNegative, OnValuePropertyChanged);
            m_limitNegative = null;
            base.Dispose();
        }

        /// <summary>
        /// Rebuilds the plot only after the base load step has completed.
        /// </summary>
        protected override void AfterModelLoad()
        {
            base.AfterModelLoad();
            RefreshPlot();
        }

        /// <summary>
        /// With TimeAxisMaximum at 5250, x runs 0, 1050, 1575, 3675, 4200, 5250. With limits 10 and
        /// -4, y runs 15, 15, -1.32, -1.32, 12.5, 12.5. That gives a flat step above the band, one
        /// inside it and one above it again, joined by ramps.
        /// </summary>
        protected List<DataPoint> BuildCurve()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitPositive.Value * 1.5),
                new DataPoint(TimeAxisMaximum * 0.2, LimitPositive.Value * 1.5),
                new DataPoint(TimeAxisMaximum * 0.3, LimitNegative.Value * 0.33),
                new DataPoint(TimeAxisMaximum * 0.7, LimitNegative.Value * 0.33),
                new DataPoint(TimeAxisMaximum * 0.8, LimitPositive.Value * 1.25),
                new DataPoint(TimeAxisMaximum, LimitPositive.Value * 1.25)
            };
        }

        /// <summary>
        /// Two points spanning the whole time axis at the negative limit;
        /// BuildHorizontalPositiveLine does the same at the positive limit.
        /// </summary>
        protected IList<DataPoint> BuildHorizontalNegativeLine()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitNegative.Value),
                new DataPoint(TimeAxisMaximum, LimitNegative.Value)
            };
        }

        protected IList<DataPoint> BuildHorizontalPositiveLine()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitPositive.Value),
                new DataPoint(TimeAxisMaximum, LimitPositive.Value)
            };
        }

        /// <summary>
        /// Lets the base handler process the change first, then rebuilds every series so the plot
        /// follows the new limit.
        /// </summary>
        protected void OnValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnLimitedValueModelValuePropertyChanged(sender, e);
            RefreshPlot();
        }

        protected void RefreshPlot()
        {
            try
            {
                // Clears the old lists in place, which empties any list a view still holds, before
                // new instances replace them.
                CurvePoints?.Clear();
                HorizontalPositiveLinePoints?.Clear();

                HorizontalPositiveLinePoints?.Clear();

                // object.Equals compares the boxed doubles by value. A TimeAxisMaximum of zero
                // would be replaced by 1, but the fixed 5250 is passed unchanged.
                Y0Line = CurveFactory.BuildHorizontalLine(0, object.Equals(TimeAxisMaximum, 0d) ? 1 : TimeAxisMaximum, 0);
                CurvePoints = BuildCurve();
                HorizontalPositiveLinePoints = BuildHorizontalPositiveLine();
                HorizontalNegativeLinePoints = BuildHorizontalNegativeLine();
            }
            finally
            {
                // Runs even if building a series throws, and the exception still propagates. The
                // axis bounds are computed properties with no setter, so only these calls tell the
                // view they changed, and the increment changes the flag on every call.
                OnPropertyChanged(nameof(CurvePoints));
                OnPropertyChanged(nameof(Y0Line));
                OnPropertyChanged(nameof(YAxisMinimum));
                OnPropertyChanged(nameof(YAxisMaximum));
                RefreshPlotRequestFlag++;
            }
        }
    }
}
