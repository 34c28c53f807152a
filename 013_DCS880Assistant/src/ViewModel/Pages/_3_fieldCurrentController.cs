/*
 * Runs wizard step 3, which sets up the field current controller. Initialize starts a
 * BackgroundWorker whose LoadPageData checks the drive configuration and loads parameters from the
 * server, then queues the matching view components onto the UI dispatcher. OnLoadPageCompleted
 * closes the loading window and closes the assistant window when loading fails. StartAutotuning
 * subscribes to the autotuning parameter and locks editing. When that parameter reports the ready
 * value, the drive is stopped and a separate thread waits the configured time. The outcome is then
 * judged on the UI thread from the diagnostics value and the drive fault state, which raises
 * AutotuningFinished and shows a result dialog that unlocks editing again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using DCS880_Assistant.Model;
using DCS880_Assistant.Properties;
using Localization = DCS880_Assistant.Properties.Localization;

namespace DCS880_Assistant.ViewModel.Pages
{
    /// <summary>
    /// Besides the base page behaviour, raises its own PropertyChanged so the view can re-read
    /// EnableAutotuning whenever the enable conditions change.
    /// </summary>
    public class _3_FieldCurrentController : PageViewModel, INotifyPropertyChanged
    {
        public _3_FieldCurrentController(AssistantViewModel assistant) : base(assistant)
        {
        }

        /// <summary>
        /// Set at the end of LoadPageData only when the configuration defines a progress parameter,
        /// so it can stay null.
        /// </summary>
        private ParameterViewModel autotuningProgressParameter;
        /// <summary>
        /// Items are added from the worker thread through Dispatcher.BeginInvoke, so they appear on
        /// the UI thread some time after LoadPageData has queued them; this class never creates the
        /// collection itself.
        /// </summary>
        private ObservableCollection<Control> changedParameters;
        private ObservableCollection<Control> generalParameters;

        /// <summary>
        /// Raised with true when autotuning succeeded and false when it failed, in both cases just
        /// before the result dialog is shown.
        /// </summary>
        public event EventHandler<BoolEventArgs> AutotuningFinished;

        public event PropertyChangedEventHandler PropertyChanged;

        public ParameterViewModel AutotuningProgressParameter
        {
            get => autotuningProgressParameter;
            set => autotuningProgressParameter = value;
        }

        /// <summary>Gets the progress value that signals the end of the autotuning</summary>
        private int AutotuningReadyValue => Assistant.Config.Parameters.FieldCurrentController.AutotuningReadyValue;

        /// <summary>
        /// Value handed to the base StartAutotuning(int, bool) overload to begin the autotuning
        /// run.
        /// </summary>
        private int AutotuningStartValue
        {
            get
            {
                return Assistant.Config.Parameters.FieldCurrentController.AutotuningStartValue;
            }
        }

        public ObservableCollection<Control> ChangedParameters
        {
            get => changedParameters;
            set => changedParameters = value;
        }

        /// <summary>
        /// Mirrors ConditionPasses, which has no change notification of its own; the view learns of
        /// changes only through the PropertyChanged that OnConditionStateChanged raises.
        /// </summary>
        public bool EnableAutotuning
        {
            get
            {
                return ConditionPasses;
            }
        }

        public ObservableCollection<Control> GeneralParameters
        {
            get => generalParameters;
            set => generalParameters = value;
        }

        /// <summary>
        /// Passed as a string to every view component created here and used as the help topic key,
        /// so changing it moves both.
        /// </summary>
        public override int StepNumber
        {
            get => 3;
        }

        /// <summary>
        /// Expressed in seconds: WaitForAutotuningResult multiplies it by 1e3 for Thread.Sleep, so
        /// 2.5 gives 2500 ms, and the cast to int drops any part below a millisecond.
        /// </summary>
        private double WaitAfterAutotuningFinish
        {
            get
            {
                return Assistant.Config.Parameters.FieldCurrentController.WaitAfterAutotuningFinish;
            }
        }

        //
        // ****************************************
        //     PageViewModel functional methods
        // ****************************************
        //

        #region PageViewModel property methods

        public override void Dispose(Guid windowID)
        {
            // Dropping every subscriber before the base disposal stops a late autotuning result or
            // condition change from reaching a view that is being torn down.
            PropertyChanged = null;
            AutotuningFinished = null;
            ConditionStateChanged -= OnConditionStateChanged;

            // Only components that implement IDisposable are disposed; ChangedParameters is not
            // walked here.
            foreach (var dispose in GeneralParameters)
            {
                if (dispose is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
            base.Dispose(windowID);
        }
        #endregion

        /// <summary>
        /// Shows the loading window and starts loading the field current controller parameters via a
        /// <see cref="BackgroundWorker"/> to not block the UI while waiting for the server to deliver the data.
        /// </summary>
        /// <param name="callback">
        /// An <see cref="Action"/> that is called once loading has been started.
        /// </param>
        public override void Initialize(Action callback)
        {
            // The loading window opens before the worker starts, and OnLoadPageCompleted closes it
            // whether loading succeeds or fails.
            ShowLoadingWindow();
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(LoadPageData);
            // BackgroundWorker raises RunWorkerCompleted on the synchronization context that was
            // current when RunWorkerAsync was called, so when started from the UI the completion
            // handler can touch windows directly.
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLoadPageCompleted);
            backgroundWorker.RunWorkerAsync();
            // Runs straight after the worker is started, so the caller continues while the
            // parameters are still loading.
            callback();
        }

        public void ShowAutotuningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), "Autotuning");
        }

        public void ShowAutotuningWarningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), "AutotuningWarning");
        }

        /// <summary>
        /// Subscribes only when the base call reports that the run started. SwitchEditMode(false)
        /// sets IsAutotuningOn to true, which blocks navigation and editing until a result dialog
        /// is dismissed.
        /// </summary>
        public bool StartAutotuning()
        {
            bool started = StartAutotuning(AutotuningStartValue, true);
            if (started)
            {
                autotuningParameter.PropertyChanged += OnAutotuningParameterChanged;
                SwitchEditMode(false);
            }
            return started;
        }

        private void ShowAutotuningFailedDialog()
        {
            var torvimexMessageBox = new TorvimexMessageBox();
            var headline = Localization.Message_Autotuning_Finished;
            // Any state other than Fault, including Normal when a positive diagnostics value is
            // what caused the failure, gets the warning text.
            var detail = Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault
                ? Localization.Message_Autotuning_FaultRaised
                : Localization.Message_Autotuning_WarningRaised;
            torvimexMessageBox.MessageText = string.Format("{0}\n\n{1}", headline, detail);
            torvimexMessageBox.MessageText2 = Localization.Message_Autotuning_FailedHint;
            torvimexMessageBox.DialogHeight = 150;
            torvimexMessageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
            torvimexMessageBox.ShowDialog();
            // Runs only after the modal dialog is closed, so editing stays locked while the
            // message is on screen.
            SwitchEditMode(true);
        }

        private void ShowAutotuningSucceededDialog()
        {
            var torvimexMessageBox = new TorvimexMessageBox();
            torvimexMessageBox.MessageText = $"{Localization.Message_Autotuning_Finished}\n\n{Localization.Message_Autotuning_VerifyCurrentValue}";
            torvimexMessageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
            torvimexMessageBox.ShowDialog();
            // As with the failure dialog, editing is unlocked only after the user closes the
            // message.
            SwitchEditMode(true);
        }

        /// <summary>
        /// Every property change of the autotuning parameter triggers the check, not only value
        /// changes. Unsubscribing before anything else makes sure that reaching the ready value
        /// starts only one waiting thread, even if more notifications follow.
        /// </summary>
        private void OnAutotuningParameterChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (Convert.ToInt32(((ParameterViewModel)sender).ValueAsObject) == AutotuningReadyValue)
                {
                    autotuningParameter.PropertyChanged -= OnAutotuningParameterChanged;
                    Assistant.StopDrive();
                    // The wait runs on its own thread so that sleeping for
                    // WaitAfterAutotuningFinish does not freeze the UI.
                    new Thread(WaitForAutotuningResult).Start();
                }
            }
            catch (InvalidCastException ex)
            {
                Logger.Instance.Error(string.Format(Localization.Error_ConvertingAutotuningValueFailed, ex.Message));
            }
        }

        /// <summary>
        /// editMode true means autotuning is off. Navigation commands are rechecked because they
        /// depend on IsAutotuningOn.
        /// </summary>
        private void SwitchEditMode(bool editMode = true)
        {
            Assistant.IsAutotuningOn = !editMode;
            Assistant.RecheckNavigationCommandsState();
            // Force the PropertyChanged event to trigger the enable state recheck of the autotuning button
            OnConditionStateChanged(this, new EventArgs());
        }

        /// <summary>
        /// Runs on the worker thread. All configuration definitions are checked before the server
        /// is contacted. At the first missing definition or parameter it sets e.Result to false and
        /// returns, and any components already queued to the dispatcher remain queued.
        /// </summary>
        private void LoadPageData(object sender, DoWorkEventArgs e)
        {
            // Retrieve Field Current Controller properties from the configuration
            var fieldCurrentController = Assistant.Config.Parameters.FieldCurrentController;
            var generalParameters = fieldCurrentController.GeneralParameters;

            if (generalParameters.NominalFieldCurrent == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition for GeneralParameters.NominalFieldCurrent in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }
            if (generalParameters.FieldExciterType == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition for GeneralParameters.FieldExciterType in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }
            if (generalParameters.UsedFieldExciterType == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition for GeneralParameters.UsedFieldExciterType in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }
            if (generalParameters.ControlMode == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition for GeneralParameters.ControlMode in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }
            if (fieldCurrentController.AutotuningEnableCondition == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition for AutotuningEnableCondition in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }
            if (fieldCurrentController.ChangedParameters == null)
            {
                Logger.Instance.Error($"Could not load field current controller page. No definition '{$"Assistant.Config.Parameters.FieldCurrentController.ChangedParameters"}' in '{Assistant.DriveConfigFile}'.");
                e.Result = false;
                return;
            }

            // Get the source of drive's parameter data (necessary for data bindings)
            var drive = Assistant.Drive;
            // Every LoadParameter call below reads from this one source, which is bound to the
            // current drive's channel and node.
            var source = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            var dispatcher = Application.Current.Dispatcher;
            // Assumed successful from here on; each later failure overwrites this with false
            // before returning.
            e.Result = true;

            // Load the general parameters
            var nominalFieldCurrent = LoadParameter(source, generalParameters.NominalFieldCurrent);
            if (nominalFieldCurrent == null)
            {
                Logger.Instance.Error("Could not load field current controller page. Parameter GeneralParameters.NominalFieldCurrent could not be loaded.");
                e.Result = false;
                return;
            }
            // The lambda captures the loaded parameter and runs later on the UI thread, because
            // ObservableCollection changes bound to WPF controls have to happen there.
            dispatcher.BeginInvoke(new Action(() => GeneralParameters.Add(new DCS880_Assistant.View.Components.GeneralParameter(nominalFieldCurrent, StepNumber.ToString()))), Array.Empty<object>());

            var fieldExciterType = LoadParameter(source, generalParameters.FieldExciterType);
            if (fieldExciterType == null)
            {
                Logger.Instance.Error("Could not load field current controller page. Parameter GeneralParameters.FieldExciterType could not be loaded.");
                e.Result = false;
                return;
            }
            var usedFieldExciterType = LoadParameter(source, generalParameters.UsedFieldExciterType);
            if (usedFieldExciterType == null)
            {
                Logger.Instance.Error("Could not load field current controller page. Parameter GeneralParameters.UsedFieldExciterType could not be loaded.");
                e.Result = false;
                return;
            }
            // A single FieldExciterType component receives both the exciter type parameter and the
            // used exciter type parameter.
            dispatcher.BeginInvoke(new Action(() => GeneralParameters.Add(new DCS880_Assistant.View.Components.FieldExciterType(fieldExciterType, StepNumber.ToString(), usedFieldExciterType))), Array.Empty<object>());

            var usedFieldExciterTypeDefinition = generalParameters.UsedFieldExciterType;
            // Loads the used exciter type definition again, this time for a configuration control
            // whose selection list is cut down to VisibleSelectionListItems.
            var usedFieldExciterTypeParameter = LoadParameter(source, usedFieldExciterTypeDefinition);
            var usedFieldExciterTypeValues = new FilteredValueList(usedFieldExciterTypeParameter.ValueList, usedFieldExciterTypeDefinition.VisibleSelectionListItems);
            var usedFieldExciterTypeConfiguration = new ConfigurationParameter(usedFieldExciterTypeParameter, usedFieldExciterTypeValues, usedFieldExciterTypeDefinition.AllowArbitraryValues, usedFieldExciterTypeDefinition.HasDependentParameters);
            dispatcher.BeginInvoke(new Action(() => GeneralParameters.Add(new DCS880_Assistant.View.Components.ConfigurationParameter(usedFieldExciterTypeConfiguration, StepNumber.ToString()))), Array.Empty<object>());

            var controlModeDefinition = generalParameters.ControlMode;
            var controlMode = LoadParameter(source, controlModeDefinition);
            if (controlMode == null)
            {
                Logger.Instance.Error("Could not load field current controller page. Parameter GeneralParameters.ControlMode could not be loaded.");
                e.Result = false;
                return;
            }
            // Same filtered-list pattern as the used exciter type: only the configured visible
            // items can be chosen, unless AllowArbitraryValues permits other values.
            var controlModeValues = new FilteredValueList(controlMode.ValueList, controlModeDefinition.VisibleSelectionListItems);
            var controlModeConfiguration = new ConfigurationParameter(controlMode, controlModeValues, controlModeDefinition.AllowArbitraryValues, controlModeDefinition.HasDependentParameters);
            dispatcher.BeginInvoke(new Action(() => GeneralParameters.Add(new DCS880_Assistant.View.Components.ConfigurationParameter(controlModeConfiguration, StepNumber.ToString()))), Array.Empty<object>());

            // Build the conditions that enable the autotuning
            List<ParameterCondition> parameterConditions = new List<ParameterCondition>();
            foreach (var condition in fieldCurrentController.AutotuningEnableCondition)
            {
                // Each condition pairs a loaded parameter with the values it may hold for
                // autotuning to be enabled.
                parameterConditions.Add(new ParameterCondition(LoadParameter(source, condition.Parameter), condition.AllowedValues));
            }
            MyCondition = parameterConditions;
            // Notifies the view straight away so the autotuning button reflects the newly loaded
            // conditions.
            OnConditionStateChanged(this, new EventArgs());

            LoadAutotuningParameter(source);
            LoadDiagnostistcsParameter(source);

            // Load all parameters that are changed by the autotuning
            foreach (var parameter in fieldCurrentController.ChangedParameters)
            {
                // The first parameter that fails to load stops the loop, and the ones before it
                // stay queued for display.
                var changedParameter = LoadParameter(source, parameter);
                if (changedParameter == null)
                {
                    Logger.Instance.Error(string.Format("Could not process parameter {0}:{1} because it was not downloaded correctly (program error).", parameter.Group, parameter.Index));
                    e.Result = false;
                    return;
                }
                dispatcher.BeginInvoke(new Action(() => ChangedParameters.Add(new DCS880_Assistant.View.Components.GeneralParameter(changedParameter, StepNumber.ToString()))), Array.Empty<object>());
            }

            if (fieldCurrentController.AutotuningProgressParameter != null)
            {
                AutotuningProgressParameter = LoadParameter(source, fieldCurrentController.AutotuningProgressParameter);
            }
        }

        private void OnConditionStateChanged(object sender, EventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EnableAutotuning)));
        }

        private void OnLoadPageCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closed first so the loading window never outlives the page load, whatever the
            // outcome.
            CloseLoadingWindow();
            // e.Error is checked before e.Result is read, so an exception thrown in LoadPageData,
            // which leaves Result unset, also closes the window.
            if (e.Error != null || !(bool)e.Result)
            {
                // Checking e.Error first also matters because reading e.Result on a worker that
                // threw raises that exception again.
                Assistant.CloseWindow(true);
            }
        }

        private void WaitForAutotuningResult()
        {
            // Blocks only this background thread; the drive was already stopped before this thread
            // started.
            Thread.Sleep((int)(1e3 * WaitAfterAutotuningFinish));
            // Evaluation is sent back to the UI thread because it shows modal dialogs and changes
            // navigation state.
            Application.Current.Dispatcher.BeginInvoke(new Action(EvaluateAutotuningResult), Array.Empty<object>());
        }

        /// <summary>
        /// A positive diagnostics value fails at once, without fetching aux codes. Otherwise the
        /// fault state decides. Normal succeeds. Warning succeeds unless the fault and aux code
        /// text contains AutotuningWarningFail. Fault fails only if that text contains
        /// AutotuningErrorFail. Any other state fails.
        /// </summary>
        private void EvaluateAutotuningResult()
        {
            if (Convert.ToInt32(DiagnosticsParameter.Value) > 0)
            {
                AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                ShowAutotuningFailedDialog();
                return;
            }

            // Aux codes are fetched before FaultAndAuxCode is read below.
            Assistant.DriveNotifyChanged.GetAuxCodes();

            var autotuningFailed = false;
            if (Assistant.DriveNotifyChanged.FaultState != DriveFaultState.Normal)
            {
                // Only FaultAndAuxCode is lower-cased; the search text is used as stored, so it
                // matches only if it is already lowercase.
                var warningTolerated = Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Warning
                    && !Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningWarningFail);
                if (!warningTolerated)
                {
                    // Example: a Warning whose text contains the warning-fail marker is not
                    // tolerated, and because its state is not Fault, autotuningFailed becomes
                    // true.
                    autotuningFailed = Assistant.DriveNotifyChanged.FaultState != DriveFaultState.Fault
                        || Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningErrorFail);
                }
            }

            if (autotuningFailed)
            {
                AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                ShowAutotuningFailedDialog();
            }
            else
            {
                AutotuningFinished?.Invoke(this, new BoolEventArgs(true));
                ShowAutotuningSucceededDialog();
            }
        }
    }
}
