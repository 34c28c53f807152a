/*
 * Handles background work for the datalogger view: one handler blocks its worker thread for a
 * delay built from TimeLevel plus one second. Another pushes the status update and trigger refresh
 * onto the UI thread. IView's DataContext maps onto the control's own.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Editors;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Datalogger.ViewModel;

namespace Datalogger.View
{
    /// <summary>
    ///     Interaction logic for DataloggerView.xaml
    /// </summary>
    public partial class DataloggerView : UserControl, IView
    {
        #region Methods

        private void OnDlogTrigger(object sender, DoWorkEventArgs e)
        {
            // The TimeSpan constructor takes 100-ns ticks, so TimeLevel 500000 gives 0.5
            // s, plus one fixed second, 1.5 s in all.
            Thread.Sleep(new TimeSpan(TimeLevel * 10u) + new TimeSpan(0, 0, 1));
        }

        private void DlTriggerProgress_DoWork(object sender, DoWorkEventArgs e)
        {
            // Invoke is synchronous, so the worker waits until both refreshes have finished on the
            // dispatcher thread, where UI state may be touched.
            Application.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    DataLoggerStatusUpdate();
                    RefreshTriggers();
                }));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Explicit implementation routes IView callers straight to the control's DataContext, so
        /// both always hold the same object.
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
