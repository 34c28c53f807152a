/*
 * Builds the chart series for a card whose values are plotted against time. In mode 0 it draws a
 * normal-environment polyline, a closed degraded-environment outline, and horizontal lines at the
 * positive limit and the positive trip limit; in this class mode 1 only changes the time-axis
 * width. BuildLines calls the base first and then fills Points, ContourPoints and the two limit
 * lines. Three private helpers each move an existing ramp so it starts at a later corner, then
 * extend it down to a reduced level. TimeAxisMaximum collects those times with fixed offsets so
 * the axis covers every corner, and both curves read it for their last points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SafetySetting2.Models;
using OxyPlot;

namespace SafetySetting2.ViewModel
{
    class ProfiSafeVariableSlsCardViewModel : SlsXCardViewModel<View.ProfiSafeVariableSlsCardView>
    {
        public ProfiSafeVariableSlsCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        
        public override string AutomationId
        {
            get
            {
                return "ProfisafeVariableSLS";
            }
        }

        /// <summary>
        /// The override only attaches the Parameter attribute; the getter returns the base value
        /// unchanged, and the same holds for the other three limit properties.
        /// </summary>
        [Attributes.Parameter(200, 52)]
        public override LimitedValueModel<double> LimitNegative
        {
            get
            {
                return base.LimitNegative;
            }
        }

        [Attributes.Parameter(200, 53)]
        public override LimitedValueModel<double> LimitPositive
        {
            get
            {
                return base.LimitPositive;
            }
        }

        public override double TimeAxisMaximum
        {
            get
            {
                List<double> timeComponents;
                // With nothing selected, the axis width is 0.
                if (Selector.Selected != null)
                {
                    timeComponents = new List<double>();
                    switch (Selector.Selected.Value)
                    {
                        // Mode 0 includes every corner time of both curves, including the fixed
                        // 1500 and 1600 offsets after MaxTimeToZero, so no point lands past the
                        // axis end.
                        case 0:
                            timeComponents.Add(InitialAllowedRange.Value);
                            timeComponents.Add(MinTimeToZero.Value);
                            timeComponents.Add(RampTimeToZero.Value);
                            timeComponents.Add(MaxTimeToZero.Value + 1500);
                            timeComponents.Add(NominaltimeMRC());
                            timeComponents.Add(RampToStartPMRC());
                            timeComponents.Add(EstimatedMaxProcessingTime());
                            timeComponents.Add(MaxTimeToZero.Value + 1600);
                            break;
                        case 1:
                            timeComponents.Add(TimeDelay.Value);
                            timeComponents.Add(RampTimeToZero.Value);
                            break;
                    }
                }
                else
                {
                    return 0;
                }

                // The largest component gets 20% headroom; for example, mode 1 with TimeDelay 200
                // and RampTimeToZero 500 gives 1.2 × 500 = 600.
                return 1.2 * timeComponents.Max();
            }
        }

        [Attributes.Parameter(30, 42)]
        public override LimitedValueModel<double> TripLimitNegative
        {
            get
            {
                return base.TripLimitNegative;
            }
        }

        [Attributes.Parameter(30, 43)]
        public override LimitedValueModel<double> TripLimitPositive
        {
            get
            {
                return base.TripLimitPositive;
            }
        }

        protected override void BuildLines()
        {
            base.BuildLines();
            // Only mode 0 replaces the series here; other modes keep whatever the base built.
            if (Selector.Selected.Value == 0)
            {
                Points = NormalEnvironmentCurve();
                ContourPoints = DegradedEnvironmentCurve();

                // Both horizontal lines start at MaxTimeToZero and run to the axis end.
                TripLimitPositivePoints = CurveFactory.BuildHorizontalLine(
                    MaxTimeToZero.Value,
                    TimeAxisMaximum,
                    TripLimitPositive.Value);

                LimitPositivePoints = CurveFactory.BuildHorizontalLine(
                    MaxTimeToZero.Value,
                    TimeAxisMaximum,
                    LimitPositive.Value);
            }
        }

        private List<DataPoint> NormalEnvironmentCurve()
        {
            var curve = new List<DataPoint>();
            // Ramps from SpeedScaling at time 0 to LimitPositive at RampTimeToZero, holds until
            // MaxTimeToZero + 1500, falls with the same slope to 30% of LimitPositive at
            // NominaltimeMRC, then holds to the axis end.
            var p1 = new DataPoint(0.0, SpeedScaling.Value);
            var p2 = new DataPoint(RampTimeToZero.Value, LimitPositive.Value);
            var p3 = new DataPoint(MaxTimeToZero.Value + 1500, LimitPositive.Value);
            var p4 = new DataPoint(NominaltimeMRC(), 0.3 * LimitPositive.Value);
            var p5 = new DataPoint(TimeAxisMaximum, 0.3 * LimitPositive.Value);

            curve.Add(p1);
            curve.Add(p2);
            curve.Add(p3);
            curve.Add(p4);
            curve.Add(p5);

            return curve;
        }

        private double NominaltimeMRC()
        {
            Point p2_p1;
            DataPoint p1;
            DataPoint p2;
            double tRange;
            EquationDefinition equations;

            // The offset moves the first ramp, from (0, SpeedScaling) to (RampTimeToZero,
            // LimitPositive), so it starts at (MaxTimeToZero + 1500, LimitPositive) with an
            // unchanged slope. Example: SpeedScaling 100, LimitPositive 50, RampTimeToZero 500 and
            // MaxTimeToZero 1000 give the points (2500, 50) and (3000, 0), and that line reaches
            // 0.3 × 50 = 15 at x = 2850.
            p2_p1 = new Point(MaxTimeToZero.Value + 1500, LimitPositive.Value - SpeedScaling.Value);
            p1 = new DataPoint(0d + p2_p1.X, SpeedScaling.Value + p2_p1.Y);
            p2 = new DataPoint(RampTimeToZero.Value + p2_p1.X, LimitPositive.Value + p2_p1.Y);
            equations = GeometryHelper.GetLineCrossingTwoPoints(p1, p2);
            tRange = 0.3 * LimitPositive.Value;

            return GeometryHelper.CalculateX(equations, tRange);
        }

        private double EstimatedMaxProcessingTime()
        {
            Point p2_p1;
            DataPoint p1;
            DataPoint p2;
            double tRange;
            EquationDefinition equations;

            // Uses the same shift as NominaltimeMRC, but the slope comes from MinTimeToZero; with
            // MinTimeToZero 300 and the values above, the line runs from (2500, 50) to (2800, 0)
            // and reaches 15 at x = 2710.
            p2_p1 = new Point(MaxTimeToZero.Value + 1500, LimitPositive.Value - SpeedScaling.Value);
            p1 = new DataPoint(p2_p1.X, SpeedScaling.Value + p2_p1.Y);
            p2 = new DataPoint(MinTimeToZero.Value + p2_p1.X, LimitPositive.Value + p2_p1.Y);
            equations = GeometryHelper.GetLineCrossingTwoPoints(p1, p2);
            tRange = 0.3 * LimitPositive.Value;

            return GeometryHelper.CalculateX(equations, tRange);
        }

        private double RampToStartPMRC()
        {
            Point p2_p1;
            DataPoint p1;
            DataPoint p2;
            double tRange;
            EquationDefinition equations;

            // Moves the degraded rise, from (InitialAllowedRange, SpeedScaling) to (MaxTimeToZero,
            // TripLimitPositive), so it begins at (MaxTimeToZero + 1600, TripLimitPositive).
            p2_p1 = new Point(MaxTimeToZero.Value + 1600 - InitialAllowedRange.Value, TripLimitPositive.Value - SpeedScaling.Value);
            p1 = new DataPoint(InitialAllowedRange.Value + p2_p1.X, SpeedScaling.Value + p2_p1.Y);
            p2 = new DataPoint(MaxTimeToZero.Value + p2_p1.X, TripLimitPositive.Value + p2_p1.Y);
            // The target level is 30% of LimitPositive raised by the gap between the trip limit
            // and the limit, the same upper level DegradedEnvironmentCurve uses.
            tRange = 0.3 * LimitPositive.Value + (TripLimitPositive.Value - LimitPositive.Value);
            equations = GeometryHelper.GetLineCrossingTwoPoints(p1, p2);

            return GeometryHelper.CalculateX(equations, tRange);
        }

        private List<DataPoint> DegradedEnvironmentCurve()
        {
            var curve = new List<DataPoint>();
            // Traces a closed shape: the upper edge follows the trip-limit path out to the axis
            // end, drops to the 30% level, comes back along the limit path, and repeats the first
            // point to close the outline.
            curve.Add(new DataPoint(0, SpeedScaling.Value));
            curve.Add(new DataPoint(InitialAllowedRange.Value, SpeedScaling.Value));
            curve.Add(new DataPoint(MaxTimeToZero.Value, TripLimitPositive.Value));
            curve.Add(new DataPoint(MaxTimeToZero.Value + 1600, TripLimitPositive.Value));
            double yValue = 0.3 * LimitPositive.Value + (TripLimitPositive.Value - LimitPositive.Value);
            curve.Add(new DataPoint(RampToStartPMRC(), yValue));
            curve.Add(new DataPoint(TimeAxisMaximum, yValue));
            yValue = 0.3 * LimitPositive.Value;
            curve.Add(new DataPoint(TimeAxisMaximum, yValue));
            // On the way back, the lower edge uses the MinTimeToZero-based ramps instead of the
            // RampTimeToZero ramp of the normal curve.
            curve.Add(new DataPoint(EstimatedMaxProcessingTime(), yValue));
            curve.Add(new DataPoint(MaxTimeToZero.Value + 1500, LimitPositive.Value));
            curve.Add(new DataPoint(MinTimeToZero.Value, LimitPositive.Value));
            curve.Add(new DataPoint(0, SpeedScaling.Value));

            return curve;
        }
    }
}
