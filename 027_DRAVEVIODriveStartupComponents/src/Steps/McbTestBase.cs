/*
 * Shared behavior for test steps built around a monitoring plot, tying the step's Apply and Cancel
 * availability to the plot's monitoring events. Both buttons start disabled on display. When
 * monitoring stops, the handler moves to the GUI thread, warns if no stop reason was given, and
 * then enables the buttons. Cancel and reset switch monitoring back on and clear the plot.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    internal class McbTestBase : GenericWizardStep
    {
        #region Constants

        protected const string PlotId = "plot";

        #endregion

        #region Fields

        protected CommentsDialog CommentsDialog;
        protected DsPlot Plot;

        #endregion

        #region Overrides

        public override void Display()
        {
            base.Display();
            CanCancel = false;
            CanApply = false;
            // Plot.Control is cast to PlotWithMonitoring, so the component under PlotId must wrap
            // that type or the cast throws. Handlers are removed before being added, so repeated
            // Display calls leave a single subscription each.
            Plot = GetComponent<DsPlot>(PlotId);
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStarted -= OnPlotMonitoringStarted;
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStoped -= OnPlotMonitoringStoped;
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStarted += OnPlotMonitoringStarted;
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStoped += OnPlotMonitoringStoped;
        }

        public override void Hide()
        {
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStarted -= OnPlotMonitoringStarted;
            ((Controls.Ploting.PlotWithMonitoring)Plot.Control).MonitoringStoped -= OnPlotMonitoringStoped;
            // Unsubscribing first keeps a hidden step from reacting to plot events.
            base.Hide();
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // This turns monitoring back on after OnCancelRecordingClicked switched it off, and
            // clears the plot for a fresh run.
            Plot.MonitoringEnabled = true;
            Plot.Clear();
            CanApply = false;
            CanCancel = false;
        }

        protected virtual void OnCancelRecordingClicked(object sender, EventArgs e)
        {
            Plot.MonitoringEnabled = false;
            CommentsDialog.ShowDialog();
        }

        protected virtual void OnPlotMonitoringStarted(object sender, MonitoringEventArgs e)
        {
            if (Control.InvokeRequired)
            {
                // Calls from a background thread are requeued on the control's thread. Beyond
                // that, the started handler does nothing.
                Control.BeginInvoke((MethodInvoker)(() => OnPlotMonitoringStarted(sender, e)));
                return;
            }
        }

        protected virtual void OnPlotMonitoringStoped(object sender, MonitoringEventArgs e)
        {
            if (Control.InvokeRequired)
            {
                // Reinvoke ourselves on the GUI thread.
                Control.BeginInvoke((MethodInvoker)(() => OnPlotMonitoringStoped(sender, e)));
                return;
            }
            // A null or empty stop reason is reported as a plot failure. A non-empty reason stops
            // without a message.
            if (string.IsNullOrEmpty(e.Reason))
            {
                UIService.ShowMessage(Translator.Translate("DRVTUNING_MCB_TEST_PLOT_FAILURE_TITLE"), Translator.Translate("DRVTUNING_MCB_TEST_PLOT_FAILURE_TEXT"));
            }
            CanApply = true;
            CanCancel = true;
        }

        protected override void OnReset()
        {
            base.OnReset();
            // Reset reuses the cancel logic, so monitoring resumes and the plot clears.
            OnCancel();
        }

        protected override void OnValueChanged(EventArgs e)
        {
        }

        #endregion
    }
}
