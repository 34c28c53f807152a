/*
 * Exposes the Pous card's parameters as bindable properties and keeps a plot in step with the
 * completion delay. Each parameter property wires its model to a change handler through SetField.
 * A delay change that HandleParameterValueChange accepts rebuilds the point lists in UpdateChart,
 * which also bumps RefreshPlotRequestFlag. UpdateChart runs once from AfterModelLoad, and Dispose
 * detaches the handlers before the base class cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using OxyPlot;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Card view model bound to PousCardView; the container and the main settings view model go
    /// straight to the CardViewModel base.
    /// </summary>
    internal class PousCardViewModel : CardViewModel<PousCardView>
    {
        public PousCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Fields
        private CollectionModel _acknowledgement;
        private CollectionModel _completedOutput;
        private LimitedValueModel<uint> _delayForCompletition;
        private CollectionModel _input;
        private CollectionModel _output;
        private IList<DataPoint> _bottomPoints;
        /// <summary>
        /// Its value has no meaning of its own and only needs to change; UpdateChart adds one to it
        /// after every rebuild.
        /// </summary>
        private int _refreshPlotRequestFlag;
        private IList<DataPoint> _upperPoints;
        private IList<DataPoint> _contourBetweenBarsArea;
        #endregion

        #region IPousParameters

        #region Input

        /// <summary>
        /// The attribute pairs this property with parameter 12, 11; the other parameter properties
        /// here share the first number 12 and differ in the second.
        /// </summary>
        [Parameter(12, 11)]
        public CollectionModel Input
        {
            get => _input;
            set
            {
                if (_input == value)
                {
                    return;
                }

                // SetField stores the new model and registers the shared collection handler under
                // this property's name; the equality check above skips this when the same instance
                // is assigned again.
                SetField(ref _input, value, OnCollectionModelSelectedPropertyChanged, nameof(Input));
                OnPropertyChanged(nameof(Input));
            }
        }

        #endregion

        #region Output

        [Parameter(12, 21)]
        public CollectionModel Output
        {
            get => _output;
            set
            {
                if (_output == value)
                {
                    return;
                }

                SetField(ref _output, value, OnCollectionModelSelectedPropertyChanged, nameof(Output));
                OnPropertyChanged(nameof(Output));
            }
        }

        #endregion

        #region DelayForCompletition

        [Parameter(12, 13)]
        public LimitedValueModel<uint> DelayForCompletition
        {
            get => _delayForCompletition;
            // Only this class can replace the delay model; edits to its value arrive through the
            // model's change events instead.
            private set
            {
                if (DelayForCompletition == value)
                {
                    return;
                }

                // Uses the delay-specific handler rather than the collection one, so value edits
                // reach the chart.
                SetField(ref _delayForCompletition, value, OnDelayForCompletitionPropertyChanged, nameof(DelayForCompletition));
                OnPropertyChanged(nameof(DelayForCompletition));
                OnPropertyChanged(nameof(DelayForCompletition));
            }
        }

        /// <summary>
        /// If HandleParameterValueChange rejects the change, nothing is redrawn. Otherwise the
        /// chart is rebuilt and TimeAxisMaximum is re-announced along with the delay, because the
        /// axis is derived from it.
        /// </summary>
        private void OnDelayForCompletitionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!HandleParameterValueChange(sender,args))
            {
                return;
            }
           
            UpdateChart();
            OnPropertyChanged(nameof(DelayForCompletition));
            OnPropertyChanged(nameof(TimeAxisMaximum));
        }

        #endregion

        #region Acknowledgement

        [Parameter(12, 2)]
        public CollectionModel Acknowledgement
        {
            get => _acknowledgement;
            set
            {
                if (_acknowledgement == value)
                {
                    return;
                }

                SetField(ref _acknowledgement, value, OnCollectionModelSelectedPropertyChanged, nameof(Acknowledgement));
                OnPropertyChanged(nameof(Acknowledgement));
            }
        }

        #endregion

        #region Completed

        [Parameter(12, 22)]
        public CollectionModel CompletedOutput
        {
            get => _completedOutput;
            set
            {
                if (_completedOutput == value)
                {
                    return;
                }

                SetField(ref _completedOutput, value, OnCollectionModelSelectedPropertyChanged,nameof(CompletedOutput));
                OnPropertyChanged(nameof(CompletedOutput));
            }
        }

        #endregion

        #endregion

        #region IPousVisualizationPresenter

        public override string AutomationId => nameof(PousCardViewModel);

        #endregion

        #region Protected

        /// <summary>
        /// Draws the first chart once the model has loaded; DelayForCompletition must be set by
        /// then, since UpdateChart reads its Value.
        /// </summary>
        protected override void AfterModelLoad()
        {
            UpdateChart();
        }

        #endregion

        #region OverridenMembers

        /// <summary>
        /// Each parameter field is released with the same handler it was wired to in SetField and
        /// then cleared, all before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            DisposeField(ref _completedOutput, OnCollectionModelSelectedPropertyChanged);
            _completedOutput = null;
            DisposeField(ref _input, OnCollectionModelSelectedPropertyChanged);
            _input = null;
            DisposeField(ref _output, OnCollectionModelSelectedPropertyChanged);
            _output = null;
            DisposeField(ref _delayForCompletition, OnDelayForCompletitionPropertyChanged);
            _delayForCompletition = null;
            DisposeField(ref _acknowledgement, OnCollectionModelSelectedPropertyChanged);
            _acknowledgement = null;

            base.Dispose();
        }

        #endregion

        #region PlotController

        public IList<DataPoint> BottomPoints
        {
            get => _bottomPoints;
            private set
            {
                if (_bottomPoints == value)
                {
                    return;
                }

                _bottomPoints = value;
                OnPropertyChanged(nameof(BottomPoints));
            }
        }

        /// <summary>
        /// Three times the delay: a delay of 5 gives an axis of 15, and a delay of 0 collapses the
        /// axis to 0.
        /// </summary>
        public double TimeAxisMaximum
        {
            get
            {
                return 3d * Math.Abs(DelayForCompletition.Value);
            }
        }

        public IList<DataPoint> UpperPoints
        {
            get => _upperPoints;
            private set
            {
                if (_upperPoints == value)
                {
                    return;
                }

                _upperPoints = value;
                OnPropertyChanged(nameof(UpperPoints));
            }
        }

        /// <summary>
        /// Fixed top of the vertical axis; both the upper line and the area contour reach this
        /// height.
        /// </summary>
        public double YAxisMaximum => 100;

        public IList<DataPoint> ContourBetweenBarsArea
        {
            get => _contourBetweenBarsArea;
            private set
            {
                if (_contourBetweenBarsArea == value)
                {
                    return;
                }

                _contourBetweenBarsArea = value;
                OnPropertyChanged(nameof(ContourBetweenBarsArea));
            }
        }

        /// <summary>
        /// The setter is public, but within this class only UpdateChart writes it. A bound view can
        /// therefore watch this single value instead of the three point lists.
        /// </summary>
        public int RefreshPlotRequestFlag
        {
            get => _refreshPlotRequestFlag;
            set
            {
                if (_refreshPlotRequestFlag == value)
                {
                    return;
                }

                _refreshPlotRequestFlag = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        /// <summary>
        /// Builds a closed rectangle spanning x from the delay to TimeAxisMaximum and y from 0 to
        /// YAxisMaximum. With delay 5 the points are (5,0), (5,100), (15,100) and (15,0), and then
        /// (5,0) again to close it.
        /// </summary>
        private IList<DataPoint> GenerateAreaContour()
        {
            return new List<DataPoint>
            {
                new DataPoint(DelayForCompletition.Value, 0),
                new DataPoint(DelayForCompletition.Value, YAxisMaximum),
                new DataPoint(TimeAxisMaximum, YAxisMaximum),
                new DataPoint(TimeAxisMaximum, 0),
                new DataPoint(DelayForCompletition.Value, 0)
            };
        }

        /// <summary>
        /// Rebuilds all plot data from the current delay. The upper line comes from 0, the delay
        /// and YAxisMaximum, and the bottom line from 0, TimeAxisMaximum and 0. The area contour is
        /// then regenerated.
        /// </summary>
        private void UpdateChart()
        {
            UpperPoints = CurveFactory.BuildHorizontalLine(0, DelayForCompletition.Value, YAxisMaximum);
            BottomPoints = CurveFactory.BuildHorizontalLine(0, TimeAxisMaximum, 0);

            if (ContourBetweenBarsArea != null)
            {
                // Anything still holding the previous list sees it empty rather than with outdated
                // corners.
                ContourBetweenBarsArea.Clear();
            }

            ContourBetweenBarsArea = GenerateAreaContour();
            // Adding one always changes the value, so the setter's equality check passes and a
            // notification follows every rebuild.
            RefreshPlotRequestFlag = RefreshPlotRequestFlag + 1;
        }

        #endregion
    }

}
