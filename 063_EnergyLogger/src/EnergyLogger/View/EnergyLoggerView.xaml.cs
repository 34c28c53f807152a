/*
 * A WPF user control that, once loaded, asks its view model to refresh data for the set Channel
 * and Node, then fills two bar-chart canvases from the first two amplitude-logger items the view
 * model returns. A progress dialog is shown while the data is fetched and drawn, and is closed
 * when the load handler ends. On unload, any ActivityChanged handlers are dropped and both
 * canvases are cleaned. Most IView members are fixed stubs that return true or ignore assignments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using EnergyLogger.ViewModel;
using Core.Lib.Events;

namespace EnergyLogger.View
{
    /// <summary>
    /// Interaktionslogik für EnergyLoggerView.xaml
    /// </summary>
    public partial class EnergyLoggerView : UserControl, IView
    {
        /// <summary>
        /// Channel and Node are read only when the control loads, so they must be set before the
        /// Loaded event fires.
        /// </summary>
        public int Channel { get; set; }
        public int Node { get; set; }

        public EnergyLoggerView()
        {
            InitializeComponent();
        }

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;
        public Func<object> Dispose { get => () => true; set { } }
        public DataSet EnergyData { get; set; }
        public bool HasFocus
        {
            get => true;
            // The getter always reports focus, and setting true registers this instance as the
            // view model's View; setting false does nothing.
            set
            {
                if (value)
                {
                    (DataContext as EnergyLoggerViewModel).View = this;
                }
            }
        }
        public bool IsActive { get => true; set { } }
        public string ModuleName { get => GetResourceString(250); set { } }
        public Func<object> ReconnectDataSource { get => () => true; set { } }
        public UserControl ToUserControl() => this;

        /// <summary>
        /// The explicit IView member forwards to the WPF DataContext, so interface callers and
        /// bindings share one value.
        /// </summary>
        object IView.DataContext { get => DataContext; set => DataContext = value; }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            // When DataContext is not an EnergyLoggerViewModel, the handler does nothing: no
            // dialog is shown and the charts keep their state.
            EnergyLoggerViewModel viewModel = DataContext as EnergyLoggerViewModel;

            if (viewModel != null)
            {
                // Drawing stays off while BarData is replaced and is turned back on for a canvas
                // only once an item fills it, so a canvas with no matching item stays disabled.
                canvas1.EnableDraw = false;
                canvas2.EnableDraw = false;
                string progressValue = (string)((LocalizationProvider)FactoryInstanceContainer.Localization).GetTranslation(GetResourceString(278));
                FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(progressValue, Visibility.Hidden, false);
                viewModel.UpdateData(Channel, Node);
                List<LoadAnalyzerItem> data = viewModel.GetLoggerDatas();
                canvas1.BarData = new List<double>();
                canvas2.BarData = new List<double>();
                // The counter i sends the first amplitude-logger item to canvas1 and the second to
                // canvas2. At 3 no case matches, so later items are skipped; for types [Other,
                // Amplitude, Amplitude, Amplitude], items two and three are drawn and item four is
                // dropped.
                uint i = 1;
                foreach (LoadAnalyzerItem item in data)
                {
                    if (item.Type == LoadAnalyzerItem.ConfigType.AmplitudeLogger)
                    {
                        switch (i)
                        {
                            case 1:
                                {
                                    i += 1;

                                    foreach (DataValue dataValue in item.ParData)
                                    {
                                        // Negative readings are clamped to zero, so -3.2 becomes
                                        // 0.0 while 5.1 stays 5.1.
                                        double barValue = dataValue.Value >= 0 ? dataValue.Value : 0.0d;
                                        canvas1.BarData.Add(barValue);
                                    }
                                    canvas1.EnableDraw = true;
                                    canvas1.InvalidateVisual();
                                    // Any exception from setting the labels is swallowed, so the
                                    // dialog still gets closed.
                                    try
                                    {
                                        lblChart1Title.Content = item.Text;
                                        lblChart1Unit.Content = item.UnitDescription;
                                    }
                                    catch { }
                                }
                                break;
                            case 2:
                                {
                                    i += 1;

                                    foreach (DataValue dataValue in item.ParData)
                                    {
                                        double barValue = dataValue.Value >= 0 ? dataValue.Value : 0.0d;
                                        canvas2.BarData.Add(barValue);
                                    }
                                    canvas2.EnableDraw = true;
                                    canvas2.InvalidateVisual();
                                    try
                                    {
                                        lblChart2Title.Content = item.Text;
                                        lblChart2Unit.Content = item.UnitDescription;
                                    }
                                    catch { }
                                }
                                break;
                        }
                    }
                }
                FactoryInstanceContainer.ProgressDialog.Close();
            }
        }

        private void ControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (ActivityChanged != null)
            {
                // Removing the delegate from itself leaves the event with no handlers.
                ActivityChanged -= ActivityChanged;
            }

            canvas1.clean();
            canvas2.clean();
        }

        /// <summary>
        /// Looks up a resource string by numeric id through FontResources.FontCache and casts the
        /// result to string.
        /// </summary>
        private static string GetResourceString(int id) => (string)FontResources.FontCache.fewsQD4pPJ(id);
    }
}
