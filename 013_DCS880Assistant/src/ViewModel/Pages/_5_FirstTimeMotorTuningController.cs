/*
 * Builds step 5 of the assistant, where the motor feedback selection, minimum and maximum speed,
 * EMF speed feedback and actual value parameters are read from the drive and shown as controls.
 * Initialize shows a loading window and starts a BackgroundWorker. The worker checks the
 * configuration entries, loads each parameter through LoadParameter, and queues control creation
 * onto the WPF dispatcher. When it finishes, the loading window is hidden, and on any failure the
 * assistant window is closed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using DCS880_Assistant.Model;
using DCS880_Assistant.Properties;
using DCS880_Assistant.View.Components;
using Logger = Core.Lib.BaseClass.Logger;

namespace DCS880_Assistant.ViewModel.Pages
{
    public class _5_FirstTimeMotorTuningController : PageViewModel
    {
        public _5_FirstTimeMotorTuningController(AssistantViewModel assistant) : base(assistant)
        {
        }


        #region Properties

        /// <summary>
        /// The queued delegates only call Add on these collections, so each must already hold a
        /// collection when the dispatcher runs them, or the Add throws on the UI thread.
        /// </summary>
        public ObservableCollection<Control> ActualValuesParameters { get; set; }
        public ObservableCollection<Control> EmfSpeedFeedbackParameters { get; set; }
        public ObservableCollection<Control> GeneralParameters { get; set; }

        /* Parameter with header */
        public ObservableCollection<Control> GeneralParametersWithHeader { get; set; }

        /* Step number of this view */
        public override int StepNumber => 5;

        #endregion  //  Properties

        #region Constructor

        #endregion  //  Constructor

        #region Methods

        /// <summary>
        /// Returns right away: callback runs once the worker has started, not once loading has
        /// finished, so the four collections may still be empty or filling when the caller
        /// continues.
        /// </summary>
        public override void Initialize(Action callback)
        {
            /* Show loading window */
            ShowLoadingWindow();
            // The drive reads run on a worker thread so the UI stays responsive while the loading
            // window is shown.
            BackgroundWorker oBgW = new BackgroundWorker();
            oBgW.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                // The feedback selection, both speeds and both lists must be configured before any
                // drive access happens; a missing one stops the load with no control added.
                FirstTimeMotorTurningController dataSet = Assistant.Config.Parameters.FirstTimeMotorTurningController;
                FirstTimeMotorTurningControllerGeneralParameters generalParameters = dataSet.GeneralParameters;

                /* Check config data */
                if (generalParameters.M1FeedbackSelection == null)
                {
                    // Every failure path logs, sets e.Result to false and returns, and the
                    // completion handler then closes the assistant.
                    Logger.Instance.Error(@"M1FeedbackSelection is not configured");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }
                if (generalParameters.M1MinimumSpeed == null)
                {
                    Logger.Instance.Error(@"M1MinimumSpeed is not configured");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }
                if (generalParameters.M1MaximumSpeed == null)
                {
                    Logger.Instance.Error(@"M1MaximumSpeed is not configured");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }
                if (dataSet.EmfSpeedFeedbackParameters == null)
                {
                    Logger.Instance.Error(@"EmfSpeedFeedbackParameters are not configured");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }
                if (dataSet.ActualValuesParameters == null)
                {
                    Logger.Instance.Error(@"ActualValuesParameters are not configured");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }

                IUiDrive iDrive = Assistant.Drive;
                IDriveParameterSource iParameterSource = Assistant.Server.GetParameterSource(iDrive.Channel, iDrive.DriveNode);
                /* Use Dispatcher because this process runs in a different task thread */
                Dispatcher dispatcher = Application.Current.Dispatcher;
                // Set to true only after all configuration checks pass; any later load failure
                // overwrites it with false.
                e.Result = true;

                /* Load General parameters MotorFeedbackSelection */
                ParameterViewModel tmpParameterM1FeedbackSelection = LoadParameter(iParameterSource, generalParameters.M1FeedbackSelection);
                if (tmpParameterM1FeedbackSelection == null)
                {
                    Logger.Instance.Error(@"M1FeedbackSelection could not be loaded");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }

                /* Insert MotorFeedbackSelection parameter */
                FilteredValueList filteredList = new FilteredValueList(tmpParameterM1FeedbackSelection.ValueList, generalParameters.M1FeedbackSelection.VisibleSelectionListItems);
                ConfigurationParameter configurationParameter = new ConfigurationParameter(tmpParameterM1FeedbackSelection, filteredList, generalParameters.M1FeedbackSelection.AllowArbitraryValues, generalParameters.M1FeedbackSelection.HasDependentParameters);
                // BeginInvoke queues the delegate and does not wait, so controls are built on the
                // UI thread in the order queued. The worker meanwhile goes on reading the next
                // parameter.
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var control = new DCS880_Assistant.View.Components.ConfigurationParameter(configurationParameter, this.StepNumber.ToString());
                    // The feedback selection goes to GeneralParameters as a configuration control,
                    // while the two speeds go to GeneralParametersWithHeader.
                    GeneralParameters.Add(control);
                }));

                /* Load General parameters MotorMinimumSpeed */
                ParameterViewModel tmpParameterMinimumSpeed = LoadParameter(iParameterSource, generalParameters.M1MinimumSpeed);
                if (tmpParameterMinimumSpeed == null)
                {
                    Logger.Instance.Error(@"M1MinimumSpeed could not be loaded");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }

                /* Insert MotorMinimumSpeed parameter */
                dispatcher.BeginInvoke(new Action(delegate
                {
                    // The step number is passed as text, here "5", to every control created on
                    // this page.
                    GeneralParameter control = new GeneralParameter(tmpParameterMinimumSpeed, this.StepNumber.ToString());
                    GeneralParametersWithHeader.Add(control);
                }));

                /* Load General parameters MotorMaximumSpeed */
                ParameterViewModel tmpParameterMaximumSpeed = LoadParameter(iParameterSource, generalParameters.M1MaximumSpeed);
                if (tmpParameterMaximumSpeed == null)
                {
                    Logger.Instance.Error(@"M1MaximumSpeed could not be loaded");
                    /* Load fail -> return false to worker complete */
                    e.Result = false;
                    return;
                }

                /* Insert MotorMaximumSpeed parameter */
                dispatcher.BeginInvoke(new Action(delegate
                {
                    GeneralParameter control = new GeneralParameter(tmpParameterMaximumSpeed, this.StepNumber.ToString());
                    GeneralParametersWithHeader.Add(control);
                }));

                /* Load EmfSpeedFeedbackParameters to info page */
                foreach (DCS880Parameter parameter in dataSet.EmfSpeedFeedbackParameters)
                {
                    // tmpParameter is declared inside the loop, so each queued delegate captures
                    // its own parameter rather than the last one read.
                    ParameterViewModel tmpParameter = LoadParameter(iParameterSource, parameter);
                    if (tmpParameter == null)
                    {
                        Logger.Instance.Error($"Found parameter {parameter.Group}.{parameter.Index}");
                        /* Load fail -> return false to worker complete */
                        e.Result = false;
                        // Returning here leaves controls already queued for earlier parameters in
                        // place; the completion handler closes the window rather than clearing
                        // them.
                        return;
                    }
                    // Insert parameter to view
                    dispatcher.BeginInvoke(new Action(delegate
                    {
                        GeneralParameter control = new GeneralParameter(tmpParameter, this.StepNumber.ToString());
                        this.EmfSpeedFeedbackParameters.Add(control);
                    }));
                }

                /* Load ActualValuesParameters to info page */
                foreach (DCS880Parameter parameter in dataSet.ActualValuesParameters)
                {
                    // Same pattern as the EMF loop: one control per configured parameter, added in
                    // list order, with the first unloadable parameter ending the whole load.
                    ParameterViewModel tmpParameter = LoadParameter(iParameterSource, parameter);
                    if (tmpParameter == null)
                    {
                        Logger.Instance.Error($"Found parameter {parameter.Group}.{parameter.Index}");
                        /* Load fail -> return false to worker complete */
                        e.Result = false;
                        return;
                    }
                    // Insert parameter to view
                    dispatcher.BeginInvoke(new Action(delegate
                    {
                        GeneralParameter control = new GeneralParameter(tmpParameter, this.StepNumber.ToString());
                        this.ActualValuesParameters.Add(control);
                    }));
                }
            };

            /* Background worker complete */
            oBgW.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                /* Hide loading window */
                CloseLoadingWindow();

                /* Loading fail */
                if (e.Error != null || !(bool)e.Result)
                    Assistant.CloseWindow(true);
            };
            // When DoWork ends, the completion handler hides the loading window. If DoWork threw
            // or left Result false, it calls Assistant.CloseWindow(true). e.Error is tested first
            // because reading Result after an exception would throw.
            oBgW.RunWorkerAsync();
            // Called without waiting for the worker, so the caller sees Initialize as done while
            // parameters are still loading.
            callback();
        }

        #endregion  //  Methods
    }
}
