/*
 * Backs a settings card whose values describe how speed is brought down to zero over time, and
 * turns them into plot data and axis limits for an OxyPlot chart. Each [Parameter]-tagged property
 * holds a value or choice model. Value models route their change events through
 * OnCurveValuePropertyChanged, which redraws; choice models route them through
 * OnCollectionModelSelectedPropertyChanged. Selector is a three-entry choice kept in step with
 * SseFunction and SseMonitoringMethod in both directions: picking an entry writes those two
 * choices, and after a model load or language change SelectSelectorFromParameters derives the
 * entry from them. UpdateCurves rebuilds the point lists for the chosen entry and bumps
 * RefreshPlotRequestFlag, while TimeAxisMaximum and YAxisMaximum size the axes from the same
 * values.
 */
using OxyPlot;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;

namespace SafetySetting2.ViewModel
{
    internal class SseEmergencyStopCardViewModel : CardViewModel<View.SseEmergencyStopCardView>
    {
        public SseEmergencyStopCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        public override string AutomationId => "SseEMSCard";

        /// <summary>
        /// Set only while SelectSelectorFromParameters runs. It blocks re-entry into that method
        /// and makes the Selector handler ignore the Selector changes the method itself makes.
        /// </summary>
        private bool isInit;

        private CollectionModel ackCollectionModel;
        [Parameter(10, 2)]
        public CollectionModel Acknowledgement
        {
            get => ackCollectionModel;
            set
            {
                // Assigning the instance already held skips SetField and the change notification;
                // the other model setters below follow the same pattern.
                if (ackCollectionModel == value)
                {
                    return;
                }

                SetField(ref ackCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(Acknowledgement));
            }
        }

        private CollectionModel resetCollectionModel;
        [Parameter(20, 22)]
        public CollectionModel CompletedOutput
        {
            get => resetCollectionModel;
            set
            {
                if (resetCollectionModel == value)
                {
                    return;
                }

                SetField(ref resetCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(CompletedOutput));
            }
        }

        public IList<DataPoint> ContourPoints
        {
            get => contourPoints;
            private set
            {
                if (contourPoints == value)
                {
                    return;
                }

                contourPoints = value;
                OnPropertyChanged(nameof(ContourPoints));
            }
        }

        private LimitedValueModel<uint> delayForTorqueOffModel;
        [Parameter(20, 15)]
        public LimitedValueModel<uint> DelayForTorqueOff
        {
            get => delayForTorqueOffModel;
            set
            {
                if (delayForTorqueOffModel == value)
                {
                    return;
                }

                SetField(ref delayForTorqueOffModel, value, OnCurveValuePropertyChanged);
                // TimeAxisMaximum reads this value when Selector entry 1 is chosen, so its binding
                // is told to re-read.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(DelayForTorqueOff));
            }
        }

        private LimitedValueModel<uint> fsoGenericValue1Model;
        [Parameter(1, 51)]
        public LimitedValueModel<uint> Fsogen51
        {
            get => fsoGenericValue1Model;
            set
            {
                if (fsoGenericValue1Model == value)
                {
                    return;
                }

                SetField(ref fsoGenericValue1Model, value, OnCurveValuePropertyChanged);
                // ZeroSpeed may return this model, so bindings to ZeroSpeed are refreshed too.
                OnPropertyChanged(nameof(ZeroSpeed));
                OnPropertyChanged(nameof(Fsogen51));
            }
        }

        private LimitedValueModel<uint> fsoGenericValue2Model;
        [Parameter(1, 52)]
        public LimitedValueModel<uint> Fsogen52
        {
            get => fsoGenericValue2Model;
            set
            {
                if (fsoGenericValue2Model == value)
                {
                    return;
                }

                SetField(ref fsoGenericValue2Model, value, OnCurveValuePropertyChanged);
                // ZeroSpeed returns this model when both of its checked parameters are nonzero, so
                // ZeroSpeed is re-announced.
                OnPropertyChanged(nameof(ZeroSpeed));
                OnPropertyChanged(nameof(Fsogen52));
            }
        }

        private LimitedValueModel<uint> initialAllowedRangeModel;
        [Parameter(40, 2)]
        public LimitedValueModel<uint> InitialAllowedRange
        {
            get => initialAllowedRangeModel;
            private set
            {
                if (initialAllowedRangeModel == value)
                {
                    return;
                }

                SetField(ref initialAllowedRangeModel, value, OnCurveValuePropertyChanged);
                // Feeds TimeAxisMaximum and the upper right corner of the contour for entry 2.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(InitialAllowedRange));
            }
        }

        private CollectionModel inputACollectionModel;
        [Parameter(20, 11)]
        public CollectionModel InputA
        {
            get => inputACollectionModel;
            set
            {
                if (inputACollectionModel == value)
                {
                    return;
                }

                SetField(ref inputACollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(InputA));
            }
        }

        private CollectionModel inputBCollectionModel;
        [Parameter(20, 12)]
        public CollectionModel InputB
        {
            get => inputBCollectionModel;
            set
            {
                if (inputBCollectionModel == value)
                {
                    return;
                }

                SetField(ref inputBCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(InputB));
            }
        }

        private LimitedValueModel<uint> maxTimeToZeroModel;
        [Parameter(40, 12)]
        public LimitedValueModel<uint> MaxTimeToZero
        {
            get => maxTimeToZeroModel;
            private set
            {
                if (maxTimeToZeroModel == value)
                {
                    return;
                }

                SetField(ref maxTimeToZeroModel, value, OnCurveValuePropertyChanged);
                // Used for entry 2, both in the time axis maximum and as the far contour point on
                // the zero-speed edge.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(MaxTimeToZero));
            }
        }

        private LimitedValueModel<uint> minTimeToZeroModel;
        [Parameter(40, 11)]
        public LimitedValueModel<uint> MinTimeToZero
        {
            get => minTimeToZeroModel;
            private set
            {
                if (minTimeToZeroModel == value)
                {
                    return;
                }

                SetField(ref minTimeToZeroModel, value, OnCurveValuePropertyChanged);
                // Used for entry 2, both in the time axis maximum and as the near contour point on
                // the zero-speed edge.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(MinTimeToZero));
            }
        }

        private CollectionModel outputCollectionModel;
        [Parameter(20, 21)]
        public CollectionModel Output
        {
            get => outputCollectionModel;
            set
            {
                if (outputCollectionModel == value)
                {
                    return;
                }

                SetField(ref outputCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(Output));
            }
        }

        public IList<DataPoint> Points
        {
            get => points;
            private set
            {
                if (points == value)
                {
                    return;
                }

                points = value;
                OnPropertyChanged(nameof(Points));
            }
        }

        private LimitedValueModel<int> rampTimeToZeroModel;
        [Parameter(200, 102)]
        public LimitedValueModel<int> RampTimeToZero
        {
            get => rampTimeToZeroModel;
            private set
            {
                if (rampTimeToZeroModel == value)
                {
                    return;
                }

                SetField(ref rampTimeToZeroModel, value, OnCurveValuePropertyChanged);
                // Read for entries 1 and 2, both by the curve builder and by TimeAxisMaximum.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(RampTimeToZero));
            }
        }

        private LimitedValueModel<uint> rampZeroSpeedDelayForStoModel;
        [Parameter(20, 16)]
        public LimitedValueModel<uint> RampZeroSpeedDelayForSto
        {
            get => rampZeroSpeedDelayForStoModel;
            set
            {
                if (rampZeroSpeedDelayForStoModel == value)
                {
                    return;
                }

                SetField(ref rampZeroSpeedDelayForStoModel, value, OnCurveValuePropertyChanged);
                // Only its own notification is raised because neither axis maximum reads this
                // value; a change still triggers a redraw through OnCurveValuePropertyChanged.
                OnPropertyChanged(nameof(RampZeroSpeedDelayForSto));
            }
        }

        private int currentRefreshXRequest;
        /// <summary>
        /// Works as a counter rather than a flag. UpdateCurves increments it after each rebuild,
        /// and because the setter ignores equal values, each change in the number raises the
        /// notification that asks the view to redraw.
        /// </summary>
        public int RefreshPlotRequestFlag
        {
            get => currentRefreshXRequest;
            set
            {
                if (currentRefreshXRequest == value)
                {
                    return;
                }

                currentRefreshXRequest = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        private LimitedValueModel<uint> restartDelayModel;
        [Parameter(10, 13)]
        public LimitedValueModel<uint> RestartDelay
        {
            get => restartDelayModel;
            private set
            {
                if (restartDelayModel == value)
                {
                    return;
                }

                SetField(ref restartDelayModel, value, OnCurveValuePropertyChanged);
                // Read by TimeAxisMaximum for entry 0.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(RestartDelay));
            }
        }

        public CollectionModel Selector
        {
            get => selectorCollectionModel;
            set
            {
                if (selectorCollectionModel == value)
                {
                    return;
                }

                // The selected entry decides which values both axis maxima read, so both are
                // re-announced along with the property.
                SetField(ref selectorCollectionModel, value, OnSelectorCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(YAxisMaximum));
                OnPropertyChanged(nameof(Selector));
            }
        }

        /// <summary>
        /// Turns a choice in Selector into the matching SseFunction and SseMonitoringMethod
        /// selections and then redraws.
        /// </summary>
        private void OnSelectorCollectionModelSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SelectSelectorFromParameters sets Selector from those two choices, so echoing its
            // change back here would rewrite the values it was derived from.
            if (isInit)
            {
                return;
            }

            if (IsModelChanging)
            {
                return;
            }

            // Only a "Value" notification counts; other property names raised by the selector
            // model are dropped.
            if ("Value" != e.PropertyName)
            {
                return;
            }

            ParameterItem selected = Selector?.Selected;
            if (selected == null)
            {
                return;
            }

            // Entry 0 sets function 0 and leaves the monitoring method as it is; entry 1 sets
            // function 1 with method 1; entry 2 sets function 1 with method 0.
            // SelectSelectorFromParameters applies the reverse of this table. If no item carries
            // the wanted value, FirstOrDefault yields null and null is assigned.
            if (selected.Value == 0)
            {
                SseFunction.Selected = SseFunction.Values.FirstOrDefault(x => x.Value == 0);
            }
            else if (selected.Value == 1)
            {
                SseFunction.Selected = SseFunction.Values.FirstOrDefault(x => x.Value == 1);
                SseMonitoringMethod.Selected = SseMonitoringMethod.Values.FirstOrDefault(x => x.Value == 1);
            }
            else if (selected.Value == 2)
            {
                SseFunction.Selected = SseFunction.Values.FirstOrDefault(x => x.Value == 1);
                SseMonitoringMethod.Selected = SseMonitoringMethod.Values.FirstOrDefault(x => x.Value == 0);
            }

            // The shared choice handling runs only after the dependent choices are set, and the
            // plot is then rebuilt for the new entry.
            OnCollectionModelSelectedPropertyChanged(sender, e);
            UpdateCurves();
        }

        private CollectionModel selectorCollectionModel;

        /// <summary>
        /// Shared handler for all value models on this card: base handling first, then a full
        /// rebuild of the curves.
        /// </summary>
        private void OnCurveValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnLimitedValueModelValuePropertyChanged(sender, e);
            UpdateCurves();
        }

        /// <summary>
        /// Entry 0 draws one curve from SpeedScaling and TimeToZeroSpeed. Entry 1 draws a curve
        /// from SpeedScaling and RampTimeToZero plus the zero-speed line. Entry 2 adds the contour
        /// polygon to what entry 1 draws.
        /// </summary>
        private void UpdateCurves()
        {
            try
            {
                // The lists are emptied in place first, so a series not rebuilt for the new entry
                // shows nothing. For example, after switching from entry 2 to entry 1,
                // ContourPoints stays empty.
                Points?.Clear();
                ContourPoints?.Clear();
                ZeroSpeedHorizontalLinePoints?.Clear();

                // With no selection every series stays empty; the finally block still runs.
                ParameterItem selected = Selector.Selected;
                if (selected == null)
                {
                    return;
                }

                switch (selected.Value)
                {
                    case 0:
                        Points = CurveFactory.BuildStoCurve(
                            SpeedScaling.Value,
                            TimeToZeroSpeed.Value,
                            TimeAxisMaximum);
                        break;
                    case 1:
                        Points = CurveFactory.BuildSseTimeCurve(
                            SpeedScaling.Value,
                            RampTimeToZero.Value,
                            TimeAxisMaximum);

                        // The line spans the whole time axis at the height of whichever model
                        // ZeroSpeed currently picks.
                        if (ZeroSpeed != null)
                        {
                            //Draw zero speed line to Curve
                            ZeroSpeedHorizontalLinePoints = CurveFactory.BuildHorizontalLine(
                                0,
                                TimeAxisMaximum,
                                ZeroSpeed.Value);
                        }

                        break;
                    case 2:
                        Points = CurveFactory.BuildSseTimeCurve(
                            SpeedScaling.Value,
                            RampTimeToZero.Value,
                            TimeAxisMaximum);
                        // Only entry 2 has a contour, built from the min, max and initial range
                        // times.
                        ContourPoints = BuildContourPoints();

                        if (ZeroSpeed != null)
                        {
                            ZeroSpeedHorizontalLinePoints = CurveFactory.BuildHorizontalLine(
                                0,
                                TimeAxisMaximum,
                                ZeroSpeed.Value);
                        }

                        break;
                }
            }
            finally
            {
                // Runs on every exit, including the early return and an exception from a curve
                // builder. The axes are re-read and the view is asked to redraw.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(YAxisMaximum));
                RefreshPlotRequestFlag++;
            }
        }

        // selects the selector entry that matches the function and monitoring method parameters
        private void SelectSelectorFromParameters()
        {
            // Returning when isInit is already set prevents re-entry. The finally block clears the
            // flag again even after the early return below.
            if (isInit) return;
            try
            {
                isInit = true;

                int? sseFunctionValue = SseFunction?.Selected?.Value;
                int? sseMonitoringMethodValue = SseMonitoringMethod?.Selected?.Value;

                // If either choice has no selected value, Selector is left without a selection.
                if (!sseFunctionValue.HasValue || !sseMonitoringMethodValue.HasValue)
                {
                    Selector.Selected = null;
                    return;
                }

                // Function 0 picks entry 0 whatever the method is. Function 1 with method 0 picks
                // entry 2, and with method 1 picks entry 1. Any other combination clears the
                // selection.
                if (sseFunctionValue == 0)
                {
                    Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == 0);
                }
                else if (sseFunctionValue == 1 && sseMonitoringMethodValue == 0)
                {
                    Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == 2);
                }
                else if (sseFunctionValue == 1 && sseMonitoringMethodValue == 1)
                {
                    Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == 1);
                }
                else
                {
                    Selector.Selected = null;
                }
            }
            finally
            {
                isInit = false;
            }
        }

        /// <summary>
        /// Takes the largest of the times that matter for the selected entry and adds 5% headroom.
        /// For example, entry 1 with RampTimeToZero 200 and DelayForTorqueOff 300 gives 300 × 1.05
        /// = 315. With no selection it returns 0.
        /// </summary>
        public double TimeAxisMaximum
        {
            get
            {
                ParameterItem selected = Selector.Selected;
                if (selected == null)
                {
                    return 0;
                }

                List<double> yAxisMaxValueList = new List<double>();

                switch (selected.Value)
                {
                    case 0:
                        yAxisMaxValueList.Add(RestartDelay.Value);
                        yAxisMaxValueList.Add(TimeToZeroSpeed.Value);
                        break;
                    case 1:
                        yAxisMaxValueList.Add(RampTimeToZero.Value);
                        yAxisMaxValueList.Add(DelayForTorqueOff.Value);
                        break;
                    case 2:
                        yAxisMaxValueList.Add(RampTimeToZero.Value);
                        yAxisMaxValueList.Add(MinTimeToZero.Value);
                        yAxisMaxValueList.Add(MaxTimeToZero.Value);
                        yAxisMaxValueList.Add(InitialAllowedRange.Value);
                        break;
                }

                return yAxisMaxValueList.Max() * 1.05;
            }
        }

        /// <summary>
        /// Picks which generic value model serves as the zero-speed threshold. Fsogen52 is used
        /// only when parameters (200, 231) and (89, 1) both exist and both are nonzero after
        /// truncation to int; otherwise Fsogen51 is used. For example, a value of 0.7 truncates to
        /// 0 and selects Fsogen51.
        /// </summary>
        public LimitedValueModel<uint> ZeroSpeed
        {
            get
            {
                SafetyParameter firstParameter = GetParameter(200, 231);
                SafetyParameter secondParameter = GetParameter(89, 1);
                if (firstParameter == null || secondParameter == null)
                {
                    return fsoGenericValue1Model;
                }

                if ((int)firstParameter.ValueAsDouble != 0 && (int)secondParameter.ValueAsDouble != 0)
                {
                    return fsoGenericValue2Model;
                }

                return fsoGenericValue1Model;
            }
        }

        private LimitedValueModel<uint> timeToZeroSpeedModel;
        [Parameter(10, 14)]
        public LimitedValueModel<uint> TimeToZeroSpeed
        {
            get => timeToZeroSpeedModel;
            private set
            {
                if (timeToZeroSpeedModel == value)
                {
                    return;
                }

                SetField(ref timeToZeroSpeedModel, value, OnCurveValuePropertyChanged);
                // Read by TimeAxisMaximum for entry 0 and passed to the entry 0 curve builder.
                OnPropertyChanged(nameof(TimeAxisMaximum));
                OnPropertyChanged(nameof(TimeToZeroSpeed));
            }
        }

        /// <summary>
        /// Entry 2 uses the larger of SpeedScaling and ZeroSpeed so that the zero-speed line stays
        /// in view. For example, SpeedScaling 1500 with ZeroSpeed 2000 gives 2000. Other entries
        /// use SpeedScaling alone, and no selection gives 0.
        /// </summary>
        public double YAxisMaximum
        {
            get
            {
                ParameterItem selected = Selector.Selected;
                if (selected == null)
                    return 0;
                if (selected.Value == 2 && ZeroSpeed != null)
                    return Math.Max(SpeedScaling.Value, ZeroSpeed.Value);
                return SpeedScaling.Value;
            }
        }

        public IList<DataPoint> ZeroSpeedHorizontalLinePoints
        {
            get => zeroSpeedHorizontalLinePoints;
            private set
            {
                if (zeroSpeedHorizontalLinePoints == value)
                {
                    return;
                }

                zeroSpeedHorizontalLinePoints = value;
                OnPropertyChanged(nameof(ZeroSpeedHorizontalLinePoints));
            }
        }

        private CollectionModel sseFunctionCollectionModel;
        /// <summary>
        /// Together with SseMonitoringMethod, this decides which Selector entry is shown; the
        /// Selector handler writes both selections.
        /// </summary>
        [Parameter(20, 13)]
        public CollectionModel SseFunction
        {
            get => sseFunctionCollectionModel;
            set
            {
                if (sseFunctionCollectionModel == value)
                {
                    return;
                }

                SetField(ref sseFunctionCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(SseFunction));
            }
        }

        private CollectionModel sseMonitoringMethodCollectionModel;
        [Parameter(20, 14)]
        public CollectionModel SseMonitoringMethod
        {
            get => sseMonitoringMethodCollectionModel;
            set
            {
                if (sseMonitoringMethodCollectionModel == value)
                {
                    return;
                }

                SetField(ref sseMonitoringMethodCollectionModel, value, OnCollectionModelSelectedPropertyChanged);
                OnPropertyChanged(nameof(SseMonitoringMethod));
            }
        }

        private LimitedValueModel<double> speedScalingModel;
        [Parameter(200, 202)]
        public LimitedValueModel<double> SpeedScaling
        {
            get => speedScalingModel;
            private set
            {
                if (speedScalingModel == value)
                {
                    return;
                }

                // Passed to every curve builder and used as the top edge of the contour, so the
                // vertical axis limit is re-announced.
                SetField(ref speedScalingModel, value, OnCurveValuePropertyChanged);
                OnPropertyChanged(nameof(YAxisMaximum));
                OnPropertyChanged(nameof(SpeedScaling));
            }
        }

        /// <summary>
        /// Hands each model field to DisposeField with a handler, passing null for SseFunction and
        /// SseMonitoringMethod. Each field is then set to null before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            DisposeField(ref speedScalingModel, OnCurveValuePropertyChanged);
            speedScalingModel = null;
            DisposeField(ref initialAllowedRangeModel, OnCurveValuePropertyChanged);
            initialAllowedRangeModel = null;
            DisposeField(ref minTimeToZeroModel, OnCurveValuePropertyChanged);
            minTimeToZeroModel = null;
            DisposeField(ref maxTimeToZeroModel, OnCurveValuePropertyChanged);
            maxTimeToZeroModel = null;
            DisposeField(ref rampTimeToZeroModel, OnCurveValuePropertyChanged);
            rampTimeToZeroModel = null;
            DisposeField(ref restartDelayModel, OnCurveValuePropertyChanged);
            restartDelayModel = null;
            DisposeField(ref timeToZeroSpeedModel, OnCurveValuePropertyChanged);
            timeToZeroSpeedModel = null;
            DisposeField(ref fsoGenericValue1Model, OnCurveValuePropertyChanged);
            fsoGenericValue1Model = null;
            DisposeField(ref fsoGenericValue2Model, OnCurveValuePropertyChanged);
            fsoGenericValue2Model = null;
            DisposeField(ref delayForTorqueOffModel, OnCurveValuePropertyChanged);
            delayForTorqueOffModel = null;
            DisposeField(ref rampZeroSpeedDelayForStoModel, OnCurveValuePropertyChanged);
            rampZeroSpeedDelayForStoModel = null;
            DisposeField(ref ackCollectionModel, OnCollectionModelSelectedPropertyChanged);
            ackCollectionModel = null;
            DisposeField(ref resetCollectionModel, OnCollectionModelSelectedPropertyChanged);
            resetCollectionModel = null;
            DisposeField(ref inputACollectionModel, OnCollectionModelSelectedPropertyChanged);
            inputACollectionModel = null;
            DisposeField(ref inputBCollectionModel, OnCollectionModelSelectedPropertyChanged);
            inputBCollectionModel = null;
            DisposeField(ref outputCollectionModel, OnCollectionModelSelectedPropertyChanged);
            outputCollectionModel = null;
            DisposeField(ref sseFunctionCollectionModel, null);
            sseFunctionCollectionModel = null;
            DisposeField(ref sseMonitoringMethodCollectionModel, null);
            sseMonitoringMethodCollectionModel = null;
            DisposeField(ref selectorCollectionModel, OnSelectorCollectionModelSelectedPropertyChanged);
            selectorCollectionModel = null;
            base.Dispose();
        }

        /// <summary>
        /// Selector item names are translated strings, so the entries are rebuilt after the base
        /// has switched languages.
        /// </summary>
        protected override void AfterLanguageChange(string language)
        {
            base.AfterLanguageChange(language);
            FillSelectorValues();
        }

        /// <summary>
        /// The Selector entry must be derived from the loaded parameters before UpdateCurves runs,
        /// because UpdateCurves draws nothing without a selection.
        /// </summary>
        protected override void AfterModelLoad()
        {
            SelectSelectorFromParameters();
            UpdateCurves();
        }

        private IList<DataPoint> contourPoints;
        private IList<DataPoint> points;
        private IList<DataPoint> zeroSpeedHorizontalLinePoints;

        /// <summary>
        /// A closed outline that starts and ends at (0, SpeedScaling) and touches the time axis
        /// between MinTimeToZero and MaxTimeToZero. With SpeedScaling 1000, Min 100, Max 300 and
        /// InitialAllowedRange 50, the points are (0,1000), (100,0), (300,0), (50,1000), (0,1000).
        /// </summary>
        private List<DataPoint> BuildContourPoints()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, SpeedScaling.Value),
                new DataPoint(MinTimeToZero.Value, 0),
                new DataPoint(MaxTimeToZero.Value, 0),
                new DataPoint(InitialAllowedRange.Value,SpeedScaling.Value),
                new DataPoint(0, SpeedScaling.Value)
            };
        }

        private void FillSelectorValues()
        {
            ParameterItem item;
            // Does nothing while Selector is null.
            if (Selector != null)
            {
                // Clearing removes the item the old selection pointed at, which is why the method
                // reselects from the parameters at the end.
                Selector.Values.Clear();
                // Items are added in the order 2, 1, 0. Each Value matches the cases handled by
                // UpdateCurves, TimeAxisMaximum and the Selector handler.
                item = new ParameterItem();
                item.Name = LocalizationProvider.GetTranslation("SseSelectorItem2");
                item.Value = 2;
                Selector.Values.Add(item);
                item = new ParameterItem();
                item.Name = LocalizationProvider.GetTranslation("SseSelectorItem1");
                item.Value = 1;
                Selector.Values.Add(item);
                item = new ParameterItem();
                item.Name = LocalizationProvider.GetTranslation("SseSelectorItem0");
                item.Value = 0;
                Selector.Values.Add(item);
                // Restores a selection among the freshly built items from the current SseFunction
                // and SseMonitoringMethod choices.
                SelectSelectorFromParameters();
            }
        }
    }
}
