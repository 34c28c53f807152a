/*
 * Runs the armature current controller step: it loads this step's drive parameters in the
 * background, reports whether autotuning may start, runs autotuning and reports how it ended.
 * Initialize shows a loading window and starts a BackgroundWorker. The worker reads the configured
 * general, condition, autotuning, diagnostics, changed and progress parameters, and adds list
 * entries on the UI dispatcher. If any load fails, the window is closed. StartAutotuning writes
 * the start value through the base class, locks navigation and watches the autotuning parameter
 * for the ready value. After that value arrives, the drive is stopped and a thread waits a
 * configured delay. The UI thread then checks the diagnostics value and fault codes, raises
 * AutotuningFinished and shows a fault or success dialog, which unlocks navigation.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls;
using Core.UserControls.Dialogs;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DCS880_Assistant.ViewModel.Pages
{
    public class _4_ArmatureCurrentController : PageViewModel, INotifyPropertyChanged
    {
        public _4_ArmatureCurrentController(AssistantViewModel assistant) : base(assistant)
        {
        }

        /// <summary>
        /// Carries true on success and false when the diagnostics value or the fault codes mark the
        /// run as failed; it is raised on the UI thread just before the result dialog opens.
        /// </summary>
        public event EventHandler<BoolEventArgs> AutotuningFinished;

        public event PropertyChangedEventHandler PropertyChanged;

        public ParameterViewModel AutotuningProgressParameter { get; set; }
        /// <summary>
        /// The value the autotuning parameter reports when the drive has finished;
        /// AutotuningParameter_PropertyChanged compares against it.
        /// </summary>
        private int AutotuningReadyValue => Assistant.Config.Parameters.ArmatureCurrentController.AutotuningReadyValue;

        private int AutotuningStartValue => Assistant.Config.Parameters.ArmatureCurrentController.AutotuningStartValue;
        public ObservableCollection<Control> ChangedParameters { get; set; }
        /// <summary>
        /// Views learn that this changed only through the "EnableAutotuning" notification raised by
        /// the condition handler below.
        /// </summary>
        public bool EnableAutotuning => ConditionPasses;

        public ObservableCollection<Control> GeneralParameters { get; set; }

        public override int StepNumber
        {
            get { return 4; }
        }

        /// <summary>
        /// Seconds to wait; ChangedParameterTread multiplies by 1000, so 2.5 waits 2500 ms, and the
        /// int cast drops any fraction of a millisecond.
        /// </summary>
        private double WaitAfterAutotuningFinish =>
        Assistant.Config.Parameters.ArmatureCurrentController.WaitAfterAutotuningFinish;

        public override void Dispose(Guid windowID)
        {
            // Clearing both events drops every subscriber, so no handler runs after the page is
            // disposed.
            PropertyChanged = null;
            AutotuningFinished = null;
            ConditionStateChanged -= Page_C_0310_4_ArmatureCurrentController_ConditionStateChanged;
            base.Dispose(windowID);
        }

        public override void Initialize(Action callback)
        {
            // Shown before the worker starts; RunWorkerCompleted closes it whatever the outcome.
            ShowLoadingWindow();
            // Read config converter parameter to view-model parameters

            var bgw = new BackgroundWorker();
            bgw.DoWork += BackgroundWorker_ArmatureCurrentController_DoWork;
            bgw.RunWorkerCompleted += BackgroundWorker_ArmatureCurrentController_RunWorkerCompleted;
            bgw.RunWorkerAsync();
            // The callback runs right away, not after loading, so the parameter lists fill in
            // later through queued dispatcher calls.
            callback();
        }
        
        public void ShowAutotuningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), "IdRun");
        }

        public void ShowAutotuningWarningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), "IdRunWarningMessage");
        }

        /// <summary>Calling the base method StartAutotuning with the start value IdRun</summary>
        public bool StartAutotuning()
        {
            // Starting auto tuning with parameter IdRun
            var ok = StartAutotuning(AutotuningStartValue, true);
            // The ready-value watcher is attached and navigation locked only when the base call
            // accepted the start, so a refused start leaves the page unchanged.
            if (ok)
            {
                autotuningParameter.PropertyChanged += AutotuningParameter_PropertyChanged;
                // Passing false sets IsAutotuningOn to true while the drive tunes.
                SetGeneralParameterEnabledState(false);
            }
            return ok;
        }

        private void ShowDriveFault()
        {
            var msgBox = new TorvimexMessageBox();

            var messageStart = FactoryInstanceContainer.Localization.Translate(new[] { "autotuning", "msg3", "msg5" });

            // Any FaultState other than Fault selects the "Warning" text, including Normal when
            // the failure came from the diagnostics value.
            var message = FactoryInstanceContainer.Localization.Translate(new[] { "autotuning", "msg3", (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault) ? "Fault" : "Warning" });

            var messageString = string.Format("{0} {1}", messageStart, message);

            msgBox.MessageText = messageString;                         //First line of the message
            msgBox.MessageText2 = FactoryInstanceContainer.Localization.Translate(new[] { "autotuning", "msg3", "msg6" });                //Second line of the message
            msgBox.DialogHeight = 150;
            msgBox.ShowButtons = DialogEnums.ButtonShowType.Ok;//Show a Positive (Ok) Button
            msgBox.ShowDialog();

            // Called with the default true, so IsAutotuningOn is cleared only after the user
            // closes the dialog.
            SetGeneralParameterEnabledState();
        }

        private void ShowAutotuningSuccess()
        {
            var msgBox = new TorvimexMessageBox();

            msgBox.MessageText = FactoryInstanceContainer.Localization.Translate(new[] { "autotuning", "msg1", "msg2", "msg3", "msg4" }); //First line of the message
            msgBox.ShowButtons = DialogEnums.ButtonShowType.Ok;//Show a Positive (Ok) Button
            msgBox.ShowDialog();

            SetGeneralParameterEnabledState();
        }

        private void AutotuningParameter_PropertyChanged(object sender, PropertyChangedEventArgs evt)
        {
            try
            {
                // Casting or parsing failures are logged below; other exceptions thrown by the
                // conversion are not caught here.
                var value = Convert.ToInt32((((ParameterViewModel)sender).ValueAsObject));
                if (value == AutotuningReadyValue)
                {
                    // Unsubscribing first makes the ready value start the finishing sequence once,
                    // even if the drive reports it again.
                    autotuningParameter.PropertyChanged -= AutotuningParameter_PropertyChanged;
                    Assistant.StopDrive();

                    // The delay runs on its own thread so the UI stays responsive during the
                    // sleep.
                    var thread = new Thread(ChangedParameterTread);
                    thread.Start();
                }
            }
            catch (InvalidCastException exc)
            {
                Logger.Instance.Error("Unable to cast parameter value: " + exc.Message);
            }
            catch (FormatException exc)
            {
                Logger.Instance.Error("Unable to parse parameter value: " + exc.Message);
            }
        }

        /// <summary>
        /// The argument is inverted into IsAutotuningOn, so false means autotuning is running;
        /// navigation commands are then rechecked and EnableAutotuning is re-announced.
        /// </summary>
        private void SetGeneralParameterEnabledState(bool enabled = true)
        {
            Assistant.IsAutotuningOn = !enabled;
            Assistant.RecheckNavigationCommandsState();
            Page_C_0310_4_ArmatureCurrentController_ConditionStateChanged(this, new EventArgs());
        }

        // READ values from Converter and fil up the parameter lists in ViewModel
        private void BackgroundWorker_ArmatureCurrentController_DoWork(object sender, DoWorkEventArgs e)
        {
            var armatureCurrentController = Assistant.Config.Parameters.ArmatureCurrentController;

            var myConditions = new List<ParameterCondition>();

            // A missing list fails the load, and RunWorkerCompleted then closes the window.
            if (armatureCurrentController.GeneralParameters == null)
            {
                Logger.Instance.Error("Error with ParameterTable");
                e.Result = false;
                return;
            }

            if (armatureCurrentController.ChangedParameters == null)
            {
                Logger.Instance.Error("Error with ChangedParameters");
                e.Result = false;
                return;
            }

            // A missing condition list is replaced by an empty one, so no conditions are built.
            if (armatureCurrentController.AutotuningEnableCondition == null)
            {
                armatureCurrentController.AutotuningEnableCondition = new List<DCS880Condition>();
            }

            // Start reading params from drive
            var source = Assistant.Server.GetParameterSource(Assistant.Drive.Channel, Assistant.Drive.DriveNode);
            var dispatcher = Application.Current.Dispatcher;

            // Success is assumed here; each failed load below sets it back to false and stops the
            // worker.
            e.Result = true;

            foreach (var param in armatureCurrentController.GeneralParameters)
            {
                var temp = LoadParameter(source, param);
                if (temp != null)
                {
                    // Collections bound to the UI are changed on the dispatcher thread;
                    // BeginInvoke queues the add and returns, so the worker keeps loading.
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        var temp2 =
                            new GeneralParameter(temp, StepNumber.ToString());
                        GeneralParameters.Add(temp2);
                    }));
                }
                else
                {
                    Logger.Instance.Error($"Error loading parameter {param.Group}.{param.Index}");

                    e.Result = false;
                    return;
                }
            }

            // Add conditions parameters objects
            foreach (var cond in armatureCurrentController.AutotuningEnableCondition)
            {
                // Each configured parameter is read and paired with its allowed values; the list
                // goes to MyCondition, and the notification after it makes the view re-read
                // EnableAutotuning.
                var myCondition = new ParameterCondition(LoadParameter(source, cond.Parameter), cond.AllowedValues);
                myConditions.Add(myCondition);
            }

            MyCondition = myConditions;

            Page_C_0310_4_ArmatureCurrentController_ConditionStateChanged(this, new EventArgs());

            LoadAutotuningParameter(source);
            LoadDiagnostistcsParameter(source);

            foreach (var param in armatureCurrentController.ChangedParameters)
            {
                var temp = LoadParameter(source, param);
                if (temp != null)
                {
                    // The same queued pattern as for the general parameters; an entry that fails
                    // to load ends the worker with a false result.
                    dispatcher.BeginInvoke(new Action(() =>
                    {
                        var temp2 =
                            new GeneralParameter(temp, StepNumber.ToString());
                        ChangedParameters.Add(temp2);
                    }));
                }
                else
                {
                    Logger.Instance.Error($"Error loading parameter {param.Group}.{param.Index}");

                    e.Result = false;
                    return;
                }
            }

            // The progress parameter is optional; without it the load still counts as successful.
            if (armatureCurrentController.AutotuningProgressParameter == null)
            {
                return;
            }

            AutotuningProgressParameter = LoadParameter(source, armatureCurrentController.AutotuningProgressParameter);
        }

        private void Page_C_0310_4_ArmatureCurrentController_ConditionStateChanged(object sender, EventArgs e)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if a subscriber leaves in between.
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }
            handler(this, new PropertyChangedEventArgs("EnableAutotuning"));
        }

        private void BackgroundWorker_ArmatureCurrentController_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CloseLoadingWindow();
            if (e.Error != null)
            {
                Logger.Instance.Error("Error loading parameters: " + e.Error.Message);
            }
            // e.Error is tested first because RunWorkerCompletedEventArgs.Result throws when the
            // worker failed; either failure closes the window.
            if (e.Error != null || !Convert.ToBoolean(e.Result))
            {
                Assistant.CloseWindow(true);
            }
        }

        private void ChangedParameterTread()
        {
            // When autotuning is c/p the drive need time to prepair the parameters
            Thread.Sleep((int)(1000 * WaitAfterAutotuningFinish));

            // The fault state is read and dialogs are shown on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any positive diagnostics value counts as a failure, whatever the fault state.
                if (Convert.ToInt32(DiagnosticsParameter.Value) > 0)
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    ShowDriveFault();
                    return;
                }

                // Refreshes the fault state and codes before they are judged.
                Assistant.DriveNotifyChanged.GetAuxCodes();

                // Normal succeeds; Warning fails only when the lower-cased codes contain
                // AutotuningWarningFail; Fault fails only when they contain AutotuningErrorFail;
                // any other state fails. For example, a Fault whose codes lack the error text
                // falls through to success. Because the codes are lower-cased, those texts can
                // match only if they are lower case themselves.
                if (Assistant.DriveNotifyChanged.FaultState != DriveFaultState.Normal)
                {
                    if (Assistant.DriveNotifyChanged.FaultState != DriveFaultState.Warning
                        || Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningWarningFail))
                    {
                        if (Assistant.DriveNotifyChanged.FaultState != DriveFaultState.Fault
                            || Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningErrorFail))
                        {
                            AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                            ShowDriveFault();
                            return;
                        }
                    }
                }

                // Reached for Normal, for a Warning without the warning text, or for a Fault
                // without the error text.
                AutotuningFinished?.Invoke(this, new BoolEventArgs(true));
                ShowAutotuningSuccess();
            }));
        }
    }
}
