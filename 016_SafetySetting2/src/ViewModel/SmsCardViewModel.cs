#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OxyPlot;
using OxyPlot.Series;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.ViewModel.Enum;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;

#endregion

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Представляет объект, который содержит параметры и логику работы блока токовой защиты.
    /// </summary>
    internal class SmsCardViewModel : CardViewModel<SmsCardView>
    {
        public SmsCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Fields

        protected LimitedValueModel<double> m_limitNegative;

        protected LimitedValueModel<double> m_limitPositive;

        protected LimitedValueModel<double> m_tripLimitNegative;

        protected LimitedValueModel<double> m_tripLimitPositive;

        private bool m_isUpdatingSelection;

        private CollectionModel m_monitoringMethod;

        private CollectionModel m_selector;

        private IList<DataPoint> m_curveNegativeV1Points;

        private IList<DataPoint> m_curveNegativeV2Points;

        private IList<DataPoint> m_curvePositiveV1Points;

        private IList<DataPoint> m_curvePositiveV2Points;

        private IList<DataPoint> m_horizontalNegativeLineV2Points;

        private IList<DataPoint> m_horizontalPositiveLineV2Points;

        private IList<DataPoint> m_horizontalTripNegativeLineV1Points;

        private IList<DataPoint> m_horizontalTripNegativeLineV2Points;

        private IList<DataPoint> m_horizontalTripPositiveLineV1Points;

        private IList<DataPoint> m_horizontalTripPositiveLineV2Points;

        private int m_refreshPlotRequestFlag;

        private IList<DataPoint> m_y0V1Line;

        private IList<DataPoint> m_y0V2Line;

        #endregion Fields

        #region Properties

        /// <inheritdoc />
        public override string AutomationId => "SafetySetting2.SmsCard";

        /// <summary>
        /// Возвращает или задает коллекцию точек кривой первого графика для срабатывания защиты по току при минусовом рабочем токе. 
        /// </summary>
        public IList<DataPoint> CurveNegativeV1Points
        {
            get => m_curveNegativeV1Points;
            private set
            {
                if (Equals(m_curveNegativeV1Points, value))
                {
                    return;
                }

                m_curveNegativeV1Points = value;
                OnPropertyChanged(nameof(CurveNegativeV1Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек кривой второго графика для срабатывания защиты по току при минусовом рабочем токе. 
        /// </summary>
        public IList<DataPoint> CurveNegativeV2Points
        {
            get => m_curveNegativeV2Points;
            private set
            {
                if (Equals(m_curveNegativeV2Points, value))
                {
                    return;
                }

                m_curveNegativeV2Points = value;
                OnPropertyChanged(nameof(CurveNegativeV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек кривой первого графика для срабатывания защиты при по току при плюсовом рабочем токе.
        /// </summary>
        public IList<DataPoint> CurvePositiveV1Points
        {
            get => m_curvePositiveV1Points;
            private set
            {
                if (Equals(m_curvePositiveV1Points, value))
                {
                    return;
                }

                m_curvePositiveV1Points = value;
                OnPropertyChanged(nameof(CurvePositiveV1Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек кривой второго графика для срабатывания защиты по току при плюсовом рабочем токе. 
        /// </summary>
        public IList<DataPoint> CurvePositiveV2Points
        {
            get => m_curvePositiveV2Points;
            private set
            {
                if (Equals(m_curvePositiveV2Points, value))
                {
                    return;
                }

                m_curvePositiveV2Points = value;
                OnPropertyChanged(nameof(CurvePositiveV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии второго графика соответствующей минусовой установке.
        /// </summary>
        public IList<DataPoint> HorizontalNegativeLineV2Points
        {
            get => m_horizontalNegativeLineV2Points;
            protected set
            {
                if (Equals(m_horizontalNegativeLineV2Points, value))
                {
                    return;
                }

                m_horizontalNegativeLineV2Points = value;
                OnPropertyChanged(nameof(HorizontalNegativeLineV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии второго графика соответствующей плюсовой установке.
        /// </summary>
        public IList<DataPoint> HorizontalPositiveLineV2Points
        {
            get => m_horizontalPositiveLineV2Points;
            protected set
            {
                if (Equals(m_horizontalPositiveLineV2Points, value))
                {
                    return;
                }

                m_horizontalPositiveLineV2Points = value;
                OnPropertyChanged(nameof(HorizontalPositiveLineV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии первого графика соответствующей минусовой уставке срабатывания.
        /// </summary>
        public IList<DataPoint> HorizontalTripNegativeLineV1Points
        {
            get => m_horizontalTripNegativeLineV1Points;
            protected set
            {
                if (Equals(m_horizontalTripNegativeLineV1Points, value))
                {
                    return;
                }

                m_horizontalTripNegativeLineV1Points = value;
                OnPropertyChanged(nameof(HorizontalTripNegativeLineV1Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии второго графика соответствующей минусовой уставке срабатывания.
        /// </summary>
        public IList<DataPoint> HorizontalTripNegativeLineV2Points
        {
            get => m_horizontalTripNegativeLineV2Points;
            protected set
            {
                if (Equals(m_horizontalTripNegativeLineV2Points, value))
                {
                    return;
                }

                m_horizontalTripNegativeLineV2Points = value;
                OnPropertyChanged(nameof(HorizontalTripNegativeLineV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии первого графика соответствующей плюсовой уставке срабатывания.
        /// </summary>
        public IList<DataPoint> HorizontalTripPositiveLineV1Points
        {
            get => m_horizontalTripPositiveLineV1Points;
            protected set
            {
                if (Equals(m_horizontalTripPositiveLineV1Points, value))
                {
                    return;
                }

                m_horizontalTripPositiveLineV1Points = value;
                OnPropertyChanged(nameof(HorizontalTripPositiveLineV1Points));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек горизонтальной линии второго графика соответствующей плюсовой уставке срабатывания.
        /// </summary>
        public IList<DataPoint> HorizontalTripPositiveLineV2Points
        {
            get => m_horizontalTripPositiveLineV2Points;
            protected set
            {
                if (Equals(m_horizontalTripPositiveLineV2Points, value))
                {
                    return;
                }

                m_horizontalTripPositiveLineV2Points = value;
                OnPropertyChanged(nameof(HorizontalTripPositiveLineV2Points));
            }
        }

        /// <summary>
        /// Возвращает или задает минусовую уставка срабатывания защиты
        /// </summary>
        [Parameter(ConfigurationValueGroup.Protection, ConfigurationValueIdentifier.LimitNegative)]
        public virtual LimitedValueModel<double> LimitNegative => m_limitNegative;

        /// <summary>
        /// Возвращает или задает плюсовую уставка срабатывания защиты
        /// </summary>
        [Parameter(ConfigurationValueGroup.Protection, ConfigurationValueIdentifier.LimitPositive)]
        public virtual LimitedValueModel<double> LimitPositive => m_limitPositive;

        /// <summary>
        /// Возвращает или задает параметр, определяющий схему защиты.
        /// </summary>
        [Parameter(ConfigurationValueGroup.Protection, ConfigurationValueIdentifier.MonitoringMethod)]
        public CollectionModel MonitoringMethod
        {
            get => m_monitoringMethod;
            set
            {
                if (m_monitoringMethod == value)
                {
                    return;
                }

                // SetField takes the handler passed with it; Dispose detaches the same handler
                // from this field.
                SetField(ref m_monitoringMethod, value, OnCollectionModelSelectedPropertyChanged, nameof(MonitoringMethod));
                OnPropertyChanged(nameof(MonitoringMethod));
            }
        }

        /// <summary>
        /// Возвращает или задает целочисленное значение указывающее на необходимость перерисовки графиков. 
        /// </summary>
        public int RefreshPlotRequestFlag
        {
            get => m_refreshPlotRequestFlag;
            set
            {
                if (m_refreshPlotRequestFlag == value)
                {
                    return;
                }

                m_refreshPlotRequestFlag = value;
                OnPropertyChanged(nameof(RefreshPlotRequestFlag));
            }
        }

        /// <summary>
        /// Возвращает или задает параметр выбора, связанный со схемой защиты.
        /// </summary>
        public CollectionModel Selector
        {
            get => m_selector;
            set
            {
                if (m_selector == value)
                {
                    return;
                }

                SetField(ref m_selector, value, OnSelectorSelectedPropertyChanged, nameof(Selector));
                OnPropertyChanged(nameof(Selector));
            }
        }

        /// <summary>
        /// Возвращает или задает минусовую уставка срабатывания
        /// </summary>
        [Parameter(ConfigurationValueGroup.SmsSetting, ConfigurationValueIdentifier.TripLimitNegative)]
        public virtual LimitedValueModel<double> TripLimitNegative => m_tripLimitNegative;

        /// <summary>
        /// Возвращает или задает плюсовую уставка срабатывания
        /// </summary>
        [Parameter(ConfigurationValueGroup.SmsSetting, ConfigurationValueIdentifier.TripLimitPositive)]
        public virtual LimitedValueModel<double> TripLimitPositive => m_tripLimitPositive;

        /// <summary>
        /// Возвращает максимальное значение оси X.
        /// </summary>
        public double XAxisV1Maximum => 1.05 * System.Math.Max(5000, 0);

        /// <summary>
        /// Возвращает максимальное значение оси X.
        /// </summary>
        public double XAxisV2Maximum => 1.05 * System.Math.Max(5000, 0);

        /// <summary>
        /// Возвращает или задает коллекцию точек линии пересечения оси ординат. 
        /// </summary>
        public IList<DataPoint> Y0V1Line
        {
            get => m_y0V1Line;
            private set
            {
                if (Equals(m_y0V1Line, value))
                {
                    return;
                }

                m_y0V1Line = value;
                OnPropertyChanged(nameof(Y0V1Line));
            }
        }

        /// <summary>
        /// Возвращает или задает коллекцию точек линии пересечения оси ординат. 
        /// </summary>
        public IList<DataPoint> Y0V2Line
        {
            get => m_y0V2Line;
            private set
            {
                if (Equals(m_y0V2Line, value))
                {
                    return;
                }

                m_y0V2Line = value;
                OnPropertyChanged(nameof(Y0V2Line));
            }
        }

        /// <summary>
        /// Возвращает длину оси Y (графика первой версии).
        /// </summary>
        public double YAxisV1Length => System.Math.Abs(YAxisV1Maximum - YAxisV1Minimum);

        /// <summary>
        /// Возвращает максимальное значение оси ординат.
        /// </summary>
        public double YAxisV1Maximum
        {
            get
            {
                var values = new List<double> { TripLimitPositive.Value, TripLimitNegative.Value };
                // The limits are scaled by 1.05 to add a 5 percent margin. The maximum is scaled
                // even when it is negative, so with both trip limits negative (-100 and -50) the
                // top is -52.5 and zero is off the chart.
                return 1.05 * values.Max();
            }
        }

        /// <summary>
        /// Возвращает минимальное значение оси ординат.
        /// </summary>
        public double YAxisV1Minimum
        {
            get
            {
                var values = new List<double> { TripLimitPositive.Value, TripLimitNegative.Value };
                return 1.05 * values.Min();
            }
        }

        /// <summary>
        /// Возвращает длину оси Y (графика второй версии).
        /// </summary>
        public double YAxisV2Length => System.Math.Abs(YAxisV2Maximum - YAxisV2Minimum);

        /// <summary>
        /// Возвращает максимальное значение оси ординат (графика второй версии).
        /// </summary>
        public double YAxisV2Maximum
        {
            get
            {
                // The second chart's axis spans all four limits. For 200, -200, 100 and -100 this
                // gives a range from -210 to 210, length 420.
                var values = new List<double> { LimitPositive.Value, LimitNegative.Value, TripLimitPositive.Value, TripLimitNegative.Value };
                return 1.05 * values.Max();
            }
        }

        /// <summary>
        /// Возвращает минимальное значение оси ординат (графика второй версии).
        /// </summary>
        public double YAxisV2Minimum
        {
            get
            {
                var values = new List<double> { LimitPositive.Value, LimitNegative.Value, TripLimitPositive.Value, TripLimitNegative.Value };
                return 1.05 * values.Min();
            }
        }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public override void Dispose()
        {
            // Each model is disposed with the same handler it was attached with; the selector
            // field is not disposed here.
            this.DisposeField(ref m_monitoringMethod, OnCollectionModelSelectedPropertyChanged);
            m_monitoringMethod = null;
            this.DisposeField(ref m_tripLimitPositive, OnLimitValuePropertyChanged);
            m_tripLimitPositive = null;
            this.DisposeField(ref m_tripLimitNegative, OnLimitValuePropertyChanged);
            m_tripLimitNegative = null;
            this.DisposeField(ref m_limitPositive, OnLimitValuePropertyChanged);
            m_limitPositive = null;
            this.DisposeField(ref m_limitNegative, OnLimitValuePropertyChanged);
            m_limitNegative = null;

            base.Dispose();
        }

        /// <summary>
        /// Вызывается при выборе схемы защиты оператором.
        /// </summary>
        /// <param name="sender">Объект, который является источником события.</param>
        /// <param name="e">Аргумент события.</param>
        public void OnMonithoringMethodSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added and removed items are used; the handler acts only when the
            // operator moves from a nonzero scheme to a zero scheme or to no item, and then
            // restores the selector to the previous value.
            var item = e.AddedItems != null && e.AddedItems.Count > 0 ? e.AddedItems[0] as ParameterItem : null;
            // The null check tests AddedItems, not RemovedItems, so a null RemovedItems with a
            // non-null AddedItems throws here.
            var previousValue = e.AddedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] as ParameterItem : null;

            // Without selector values there is nothing to restore, so the change is left as it is.
            if (Selector?.Values == null)
            {
                return;
            }

            // With no previous item, as on the first selection, there is no value to roll back to.
            if (previousValue == null)
            {
                return;
            }

            // A change to any nonzero scheme is allowed and passes through untouched.
            if (item != null && item.Value != 0)
            {
                return;
            }

            // A change from zero to zero is not a rollback case.
            if (previousValue.Value == 0)
            {
                return;
            }

            // In read-only mode the selector is never written back.
            if (IsReadOnly)
            {
                return;
            }

            // The selector is set to the item whose value matches the previous scheme, or to null
            // if no item has that value; marking the event handled stops further routing of this
            // selection change.
            Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == previousValue.Value);
            e.Handled = true;
        }

        /// <inheritdoc />
        protected override void AfterLanguageChange(string language)
        {
            base.AfterLanguageChange(language);
            // Selector names are localized, so the items are rebuilt in the new language; this
            // clears the list, so the selected item must be set again from the scheme.
            FillSelectorValues();
            if (Selector != null)
            {
                UpdateSelectorFromMonitoringMethod();
            }
        }

        /// <inheritdoc />
        protected override void AfterModelLoad()
        {
            // The selector is synced both before and after the base load, so it matches the scheme
            // the load brings in as well as the one held before it.
            UpdateSelectorFromMonitoringMethod();
            base.AfterModelLoad();
            UpdateSelectorFromMonitoringMethod();
            // The charts are rebuilt once after loading, because the limit values may have changed
            // without raising the handlers.
            RefreshPlots();
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии второго графика соответствующей минусовой установке.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии второго графика соответствующей минусовой установке</returns>
        protected IList<DataPoint> BuildHorizontalNegativeV2Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitNegative.Value),
                new DataPoint(XAxisV2Maximum, LimitNegative.Value)
            };
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии второго графика соответствующей плюсовой установке.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии второго графика соответствующей плюсовой установке</returns>
        protected IList<DataPoint> BuildHorizontalPositiveV2Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitPositive.Value),
                new DataPoint(XAxisV2Maximum, LimitPositive.Value)
            };
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии первого графика соответствующей минусовой уставке срабатывания.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии первого графика соответствующей минусовой уставке срабатывания</returns>
        protected IList<DataPoint> BuildHorizontalTripNegativeV1Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, TripLimitNegative.Value),
                new DataPoint(XAxisV1Maximum, TripLimitNegative.Value)
            };
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии второго графика соответствующей минусовой уставке срабатывания.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии второго графика соответствующей минусовой уставке срабатывания</returns>
        protected IList<DataPoint> BuildHorizontalTripNegativeV2Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, TripLimitNegative.Value),
                new DataPoint(XAxisV2Maximum, TripLimitNegative.Value)
            };
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии первого графика соответствующей плюсовой уставке срабатывания.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии первого графика соответствующей плюсовой уставке срабатывания</returns>
        protected IList<DataPoint> BuildHorizontalTripPositiveV1Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, TripLimitPositive.Value),
                new DataPoint(XAxisV1Maximum, TripLimitPositive.Value)
            };
        }

        /// <summary>
        /// Формирует и возвращает коллекцию точек горизонтальной линии второго графика соответствующей плюсовой уставке срабатывания.
        /// </summary>
        /// <returns>Коллекция точек горизонтальной линии второго графика соответствующей плюсовой уставке срабатывания</returns>
        protected IList<DataPoint> BuildHorizontalTripPositiveV2Line()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, TripLimitPositive.Value),
                new DataPoint(XAxisV2Maximum, TripLimitPositive.Value)
            };
        }

        private List<DataPoint> BuildCurveNegativeV1Points()
        {
            var collection = new List<DataPoint>
            {
                new DataPoint(0, TripLimitNegative.Value * 0.330000),
                new DataPoint(XAxisV1Maximum * 0.2, TripLimitNegative.Value * 0.330000),
                new DataPoint(XAxisV1Maximum * 0.3, TripLimitNegative.Value * 0.99)
            };

            // The curve bends from the 0.99 point toward zero through a control point at the same
            // x, then ends at 66 percent of the axis. For a trip limit of -100: start (1575, -99),
            // control (1575, 0), end (3465, 0).
            var p1 = new Point(XAxisV1Maximum * 0.3, TripLimitNegative.Value * 0.99);
            var p2 = new Point(XAxisV1Maximum * 0.3, 0);
            var p3 = new Point(XAxisV1Maximum * 0.66, 0);
            // The last argument is passed to BezierCurve along with the three points; its points
            // are appended after the three straight points.
            var curve = new BezierCurve(p1, p2, p3, 5);

            collection.AddRange(curve.Points.Select(x => new DataPoint(x.X, x.Y)).ToList());
            // The curve ends on the zero line at the right edge of the axis.
            collection.Add(new DataPoint(XAxisV1Maximum, 0));
            return collection;
        }

        private IList<DataPoint> BuildCurveNegativeV2Points()
        {
            // The second chart keeps the 99 percent level to the right edge instead of falling to
            // zero. For a limit of -200: (0, -66), (1050, -66), (1575, -198), (5250, -198).
            return new List<DataPoint>
            {
                new DataPoint(0, LimitNegative.Value * 0.330000),
                new DataPoint(XAxisV2Maximum * 0.2, LimitNegative.Value * 0.330000),
                new DataPoint(XAxisV2Maximum * 0.3, LimitNegative.Value * 0.99),
                new DataPoint(XAxisV2Maximum, LimitNegative.Value * 0.99)
            };
        }

        private List<DataPoint> BuildCurvePositiveV1Points()
        {
            var collection = new List<DataPoint>
            {
                new DataPoint(0, TripLimitPositive.Value * 0.330000),
                new DataPoint(XAxisV1Maximum * 0.2, TripLimitPositive.Value * 0.330000),
                new DataPoint(XAxisV1Maximum * 0.3, TripLimitPositive.Value * 0.99)
            };

            var p1 = new Point(XAxisV1Maximum * 0.3, TripLimitPositive.Value * 0.99);
            var p2 = new Point(XAxisV1Maximum * 0.3, 0);
            var p3 = new Point(XAxisV1Maximum * 0.66, 0);
            var curve = new BezierCurve(p1, p2, p3, 5);

            collection.AddRange(curve.Points.Select(x => new DataPoint(x.X, x.Y)).ToList());
            collection.Add(new DataPoint(XAxisV1Maximum, 0));
            return collection;
        }

        private IList<DataPoint> BuildCurvePositiveV2Points()
        {
            return new List<DataPoint>
            {
                new DataPoint(0, LimitPositive.Value * 0.330000),
                new DataPoint(XAxisV2Maximum * 0.2, LimitPositive.Value * 0.330000),
                new DataPoint(XAxisV2Maximum * 0.3, LimitPositive.Value * 0.99),
                new DataPoint(XAxisV2Maximum, LimitPositive.Value * 0.99)
            };
        }

        #endregion Methods

        private void FillSelectorValues()
        {
            if (MonitoringMethod == null)
            {
                return;
            }

            if (Selector == null)
            {
                return;
            }

            // The selector always holds exactly two items, values 1 and 2, and they match scheme
            // values 1 and 2 in the sync methods below.
            Selector.Values.Clear();
            Selector.Values.Add(new ParameterItem
            {
                Name = LocalizationProvider.GetTranslation("NotUse"),
                Value = 1
            });
            Selector.Values.Add(new ParameterItem
            {
                Name = LocalizationProvider.GetTranslation("SeparateThresholds"),
                Value = 2
            });
        }

        private void OnSelectorSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This skips the echo while UpdateSelectorFromMonitoringMethod writes Selected, so a
            // sync from the scheme never writes the scheme back.
            if (m_isUpdatingSelection)
            {
                return;
            }

            // Changes made while the model is loading are ignored, so loading never rewrites the
            // scheme.
            if (IsModelChanging)
            {
                return;
            }

            if (e.PropertyName != nameof(CollectionModel.Selected))
            {
                return;
            }

            var selector = Selector?.Selected;
            if (selector == null)
            {
                return;
            }

            // Selector value 1 selects scheme value 1 and value 2 selects scheme value 2; any
            // other value leaves the scheme as it is.
            if (Selector.Selected.Value == 1)
            {
                // If the scheme has no item with this value, FirstOrDefault returns null and the
                // scheme is left with nothing selected.
                MonitoringMethod.Selected = MonitoringMethod.Values.FirstOrDefault(x => x.Value == 1);
            }
            else if (Selector.Selected.Value == 2)
            {
                MonitoringMethod.Selected = MonitoringMethod.Values.FirstOrDefault(x => x.Value == 2);
            }

            // This forwards the selector event to the common handler, then redraws the charts.
            OnCollectionModelSelectedPropertyChanged(sender, e);
            RefreshPlots();
        }

        private void OnLimitValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every limit change goes to the common handler first, then redraws all charts, so the
            // axes follow the new values.
            OnLimitedValueModelValuePropertyChanged(sender, e);
            RefreshPlots();
        }

        private void RefreshPlots()
        {
            try
            {
                // The old lists are cleared in place before new ones are assigned; a list that is
                // still null is skipped.
                CurvePositiveV1Points?.Clear();
                CurveNegativeV1Points?.Clear();
                CurvePositiveV2Points?.Clear();
                CurveNegativeV2Points?.Clear();

                // Each setter compares references and every builder returns a new list, so each
                // assignment always raises PropertyChanged.
                CurvePositiveV1Points = BuildCurvePositiveV1Points();
                CurveNegativeV1Points = BuildCurveNegativeV1Points();
                CurvePositiveV2Points = BuildCurvePositiveV2Points();
                CurveNegativeV2Points = BuildCurveNegativeV2Points();

                HorizontalTripPositiveLineV1Points = BuildHorizontalTripPositiveV1Line();
                HorizontalTripNegativeLineV1Points = BuildHorizontalTripNegativeV1Line();
                HorizontalPositiveLineV2Points = BuildHorizontalPositiveV2Line();
                HorizontalNegativeLineV2Points = BuildHorizontalNegativeV2Line();
                HorizontalTripPositiveLineV2Points = BuildHorizontalTripPositiveV2Line();
                HorizontalTripNegativeLineV2Points = BuildHorizontalTripNegativeV2Line();

                // If the X maximum were zero the baseline would have zero length, so 1 is used as
                // its end. XAxisV1Maximum is 1.05 * 5000 = 5250, so this branch does not run now.
                Y0V1Line = CurveFactory.BuildHorizontalLine(0, Equals(XAxisV1Maximum, 0d) ? 1 : XAxisV1Maximum, 0);
                Y0V2Line = CurveFactory.BuildHorizontalLine(0, Equals(XAxisV2Maximum, 0d) ? 1 : XAxisV2Maximum, 0);
            }
            finally
            {
                OnPropertyChanged(nameof(YAxisV1Minimum));
                OnPropertyChanged(nameof(YAxisV1Maximum));
                OnPropertyChanged(nameof(YAxisV1Length));

                OnPropertyChanged(nameof(XAxisV1Maximum));
                OnPropertyChanged(nameof(YAxisV2Minimum));
                OnPropertyChanged(nameof(YAxisV2Maximum));
                OnPropertyChanged(nameof(YAxisV2Length));

                OnPropertyChanged(nameof(XAxisV2Maximum));
                // The charts watch this counter to redraw; each refresh adds one so the value
                // always changes and the notification always fires.
                RefreshPlotRequestFlag++;
            }
        }

        private void UpdateSelectorFromMonitoringMethod()
        {
            // A nested call during a sync returns at once; the flag is always reset in finally,
            // even if Selected throws.
            if (m_isUpdatingSelection)
            {
                return;
            }

            try
            {
                m_isUpdatingSelection = true;
                // A null scheme or a null selected item gives 0 and falls through to the default
                // case, which clears the selector.
                int? result = MonitoringMethod?.Selected?.Value;

                switch (result.GetValueOrDefault())
                {
                    case 1:
                        // This throws if Selector is null; FillSelectorValues skips its list fill
                        // in that case but does not guard this method.
                        Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == 1);
                        break;

                    case 2:
                        Selector.Selected = Selector.Values.FirstOrDefault(x => x.Value == 2);
                        break;
                    default:
                        Selector.Selected = null;
                        break;
                }
            }
            finally
            {
                m_isUpdatingSelection = false;
            }
        }
    }
}
