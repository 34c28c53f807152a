/*
 * Runs the sixth commissioning step: it loads the speed-feedback drive parameters and drives an
 * autotuning run, plus a follow-up fine-tuning run for one feedback selection. Initialize starts a
 * BackgroundWorker that reads each configured parameter from the drive's parameter source. It
 * queues creation of the view controls onto the UI dispatcher; the first missing or unloadable
 * parameter sets the result to false, and the completed handler then closes the window.
 * StartAutotuning and StartFinetuning hand a configured value to the base-class StartAutotuning
 * overload and subscribe to changes of the autotuning parameter. Once that parameter reports the
 * ready value, the drive is stopped and a separate thread waits before judging the result on the
 * dispatcher. Assistant.IsAutotuningOn, set through ReenableParametersBasedOnCondition, is shared
 * state that feeds EnableAutotuning and the navigation commands.
 */
namespace DCS880_Assistant.ViewModel.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Lib.Utils;
    using Core.UserControls;
    using Core.UserControls.Dialogs;

    using DCS880_Assistant.Model;

    using Microsoft.Practices.Prism.Mvvm;

    using CommissioningStepBox = DCS880_Assistant.View.Components.CommissioningStepBox;
    using ConfigurationParameterShort = DCS880_Assistant.View.Components.ConfigurationParameterShort;
    using GeneralParameter = DCS880_Assistant.View.Components.GeneralParameter;
    using GeneralParameterShort = DCS880_Assistant.View.Components.GeneralParameterShort;

    /// <summary>
    /// View model for the speed-feedback page; PropertyChanged is raised here only for
    /// EnableAutotuning.
    /// </summary>
    public class _6_SpeedFeedbackController : PageViewModel, INotifyPropertyChanged
    {
        public _6_SpeedFeedbackController(AssistantViewModel assistant) : base(assistant)
        {
        }


        /// <summary>
        /// Raised with false when a run fails (before the failure dialog) and with true when a run
        /// passes.
        /// </summary>
        public event EventHandler<BoolEventArgs> AutotuningFinished;

        /// <summary>
        /// Raised after a passed autotuning when the feedback selection value is 3 or lower.
        /// </summary>
        public event EventHandler GrayOutEmfAndAnalogTacho;

        /// <summary>
        /// Raised after a passed autotuning when the feedback selection value is 4, right after the
        /// first confirmation dialog, whatever the answer.
        /// </summary>
        public event EventHandler GrayOutEmfAndEncoder;

        /// <summary>
        /// Raised after a passed autotuning when the feedback selection value is 5.
        /// </summary>
        public event EventHandler GrayOutEncoderAndAnalogTacho;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only at the end of AutotuningFailed, after the failure dialog has closed.
        /// </summary>
        public event EventHandler ReenableAllParameters;

        /// <summary>
        /// Filled on the UI dispatcher with one short parameter control per configured actual-value
        /// entry.
        /// </summary>
        public ObservableCollection<Control> ActualValues { get; set; }

        /// <summary>
        /// Overwritten with each entry of the third analog tacho list while loading;
        /// AddActualValueParameters builds its control from whatever this property holds when the
        /// dispatcher runs it.
        /// </summary>
        public ParameterViewModel AdjustAnalogTachoByStep { get;  set; }

        public ObservableCollection<Control> AnalogTachoSpeedFeedback { get; set; }

        public ObservableCollection<Control> AnalogTachoSpeedFeedback2 { get; set; }

        public ObservableCollection<Control> AnalogTachoSpeedFeedback3 { get; set; }

        /// <summary>
        /// Loaded only when the configuration names a progress parameter; otherwise it stays null.
        /// </summary>
        public ParameterViewModel AutotuningProgressParameter { get; set; }

        /// <summary>
        /// Value of the autotuning parameter that both change handlers treat as the end of a run.
        /// </summary>
        private int AutotuningReadyValue
        {
            get
            {
                return this.Assistant.Config.Parameters.SpeedFeedback.AutotuningReadyValue;
            }
        }

        /// <summary>
        /// Passed to the base StartAutotuning overload when the user starts the first autotuning
        /// pass.
        /// </summary>
        private int AutotuningStartValue
        {
            get
            {
                return this.Assistant.Config.Parameters.SpeedFeedback.AutotuningStartValue;
            }
        }

        public ObservableCollection<Control> EmfSpeedFeedback { get; set; }

        public ObservableCollection<Control> EmfSpeedFeedback2 { get; set; }

        /// <summary>
        /// True only when the base-class condition passes and no tuning run is in progress. The
        /// view learns of changes through SpeedFeedbackController_ConditionStateChanged.
        /// </summary>
        public bool EnableAutotuning
        {
            get
            {
                return this.ConditionPasses && !this.Assistant.IsAutotuningOn;
            }
        }

        public ObservableCollection<Control> EncoderSpeedFeedback1 { get; set; }

        public ObservableCollection<Control> EncoderSpeedFeedback2 { get; set; }

        public ParameterViewModel FeedbackSelectionParameter { get; set; }

        /// <summary>
        /// Passed to the base StartAutotuning overload for the fine-tuning pass.
        /// </summary>
        private int FinetuningValue
        {
            get
            {
                return this.Assistant.Config.Parameters.SpeedFeedback.FinetuningValue;
            }
        }

        /// <summary>
        /// Read from the configuration on every get; nothing is cached.
        /// </summary>
        public double GainAdjustDown
        {
            get
            {
                return Assistant.Config.Parameters.SpeedFeedback.GainAdjustDown;
            }
        }

        public double GainAdjustUp
        {
            get
            {
                return Assistant.Config.Parameters.SpeedFeedback.GainAdjustUp;
            }
        }

        /// <summary>
        /// Receives its own control for the feedback selection. A WPF element can have only one
        /// parent, so GeneralParameters2 gets a second control built over the same configuration
        /// model.
        /// </summary>
        public ObservableCollection<Control> GeneralParameters { get; set; }

        public ObservableCollection<Control> GeneralParameters2 { get; set; }

        public ObservableCollection<Control> GeneralParameters2WithHeader { get; set; }

        /// <summary>
        /// Holds the maximum speed control and then the minimum speed control, in that order,
        /// matching the order of loading.
        /// </summary>
        public ObservableCollection<Control> GeneralParametersNonDisableable { get; set; }

        /// <summary>
        /// Used both as the help topic key and as the string tag passed to every parameter control.
        /// </summary>
        public override int StepNumber
        {
            get
            {
                return 6;
            }
        }

        public CommissioningStepBox Steps { get; set; }

        /// <summary>
        /// Seconds. Multiplied by 1000 and truncated for Thread.Sleep; for example, 2.5 gives 2500
        /// ms and 0.0004 gives 0.
        /// </summary>
        private double WaitAfterAutotuningFinish
        {
            get
            {
                return this.Assistant.Config.Parameters.SpeedFeedback.WaitAfterAutotuningFinish;
            }
        }

        /// <summary>
        /// Detaches the condition handler and drops every AutotuningFinished and PropertyChanged
        /// subscriber before the base class disposes.
        /// </summary>
        public override void Dispose(Guid windowID)
        {
            this.ConditionStateChanged -= this.SpeedFeedbackController_ConditionStateChanged;

            this.AutotuningFinished = null;
            this.PropertyChanged = null;

            base.Dispose(windowID);
        }

        /// <summary>
        /// The callback runs right after the worker starts, so the caller regains control before
        /// any parameter is loaded. The loading window stays up until
        /// InitializeBgw_RunWorkerCompleted closes it.
        /// </summary>
        public override void Initialize(Action callback)
        {
            this.ShowLoadingWindow();
            var tmp_initInitializeBgw = new BackgroundWorker();
            tmp_initInitializeBgw.DoWork += this.InitializeBgw_DoWork;
            tmp_initInitializeBgw.RunWorkerCompleted += this.InitializeBgw_RunWorkerCompleted;
            tmp_initInitializeBgw.RunWorkerAsync();

            callback();
        }

        public void ShowAutotuningHelp()
        {
            // Opens the help topic keyed by the step number and the two-letter UI language, for
            // example "6" and "en".
            AssistantExtensions.ShowHelp(this.StepNumber.ToString(), CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        }

        public void ShowAutotuningWarningHelp()
        {
            // Opens the same topic as ShowAutotuningHelp.
            AssistantExtensions.ShowHelp(this.StepNumber.ToString(), CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        }

        public bool StartAutotuning()
        {
            // Cancelling the mechanics confirmation returns false before anything is sent to the
            // drive.
            if (!ShowQuestionMessage(true, "_UiMessageMechanicsReady", "_UiMessageMechanicsReady_"))
            {
                return false;
            }

            var result = this.StartAutotuning(this.AutotuningStartValue, false);
            if (result)
            {
                // The handler is attached only after a successful start, so a failed start leaves
                // no subscription behind. It detaches itself once the ready value arrives.
                this.autotuningParameter.PropertyChanged += this.StartAutotuningParameter_PropertyChanged;
                // Passing false sets IsAutotuningOn, which turns EnableAutotuning off and makes
                // navigation recheck its commands.
                this.ReenableParametersBasedOnCondition(false);
            }

            return result;
        }

        /// <summary>
        /// No confirmation is asked here; the only caller in this class has already asked the user
        /// twice.
        /// </summary>
        public bool StartFinetuning()
        {
            var result = this.StartAutotuning(this.FinetuningValue, false);
            if (result)
            {
                this.autotuningParameter.PropertyChanged += this.FinetuningParameter_PropertyChanged;
                this.ReenableParametersBasedOnCondition(false);
            }

            return result;
        }

        /// <summary>
        /// Translates both message keys and shows a modal dialog. With cancelButton false only OK
        /// is offered, and callers then ignore the result.
        /// </summary>
        private static bool ShowQuestionMessage(bool cancelButton, string textMsg, string text2Msg)
        {
            // Confirm with user
            TorvimexMessageBox messageBox;

            string translation = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(textMsg);
            messageBox = new TorvimexMessageBox();

            messageBox.MessageText = translation;
            messageBox.ShowButtons = cancelButton ? DialogEnums.ButtonShowType.Both : DialogEnums.ButtonShowType.Ok;
            messageBox.DialogHeight = 150;
            messageBox.DialogWidth = 400;

            // A second text makes the dialog taller, from 150 to 350, with the width unchanged.
            if (!string.IsNullOrWhiteSpace(text2Msg))
            {
                string translation2 = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(text2Msg);
                messageBox.MessageText2 = translation2;
                messageBox.DialogHeight = 350;
                messageBox.DialogWidth = 400;
            }

            return messageBox.ShowDialog();
        }

        /// <summary>
        /// Reached only after a passed fine-tuning run. It shows an OK-only message and then clears
        /// the in-progress flag.
        /// </summary>
        private void AutotuningCompleted()
        {
            ShowQuestionMessage(false, "_UiMessageAutotuningCompleted", string.Empty);
            this.ReenableParametersBasedOnCondition(true);
        }

        /// <summary>
        /// Shows the failure dialog, then clears the in-progress flag and raises
        /// ReenableAllParameters.
        /// </summary>
        private void AutotuningFailed()
        {
            TorvimexMessageBox messageBox;
            string translation = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("_UiMessageOperationFailed");
            // Only the Fault state picks the not-ok text; Normal and Warning both pick the warning
            // text. A failure found through the diagnostics parameter while the drive reports
            // Normal therefore shows the warning wording.
            string translation2 = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(
                this.Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault
                ? "_UiMessageDeviceNotOk" : "_UiMessageDeviceNotOkWarning");
            string message = string.Format("{0} {1}", translation, translation2);
            messageBox = new TorvimexMessageBox();
            messageBox.MessageText = message;
            messageBox.MessageText2 = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("_UiMessageOperationFailedHint");
            messageBox.DialogHeight = 150;
            messageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
            messageBox.ShowDialog();

            this.ReenableParametersBasedOnCondition(true);
            this.ReenableAllParameters?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs on the worker thread. Each load or configuration check that fails logs an error,
        /// sets the result to false and returns at once. Controls queued before the failure are
        /// still added when the dispatcher runs them.
        /// </summary>
        private void InitializeBgw_DoWork(object sender, DoWorkEventArgs e)
        {
            DCS880_Assistant.Model.SpeedFeedback tmp_initValues = this.Assistant.Config.Parameters.SpeedFeedback;

            IDriveParameterSource tmp_initParams =
                this.Assistant.Server.GetParameterSource(
                    this.Assistant.Drive.Channel,
                    this.Assistant.Drive.DriveNode);

            // Captured up front because the bound collections may only be changed on the UI
            // thread; every control is created inside a BeginInvoke.
            Dispatcher tmp_initUiDispatcher = Application.Current.Dispatcher;

            // Starts true, so a run that reaches the end without an early return counts as
            // success.
            e.Result = true;

            foreach (var param in tmp_initValues.ActualValues)
            {
                ParameterViewModel tempVm = this.LoadParameter(tmp_initParams, param);
                if (tempVm == null)
                {
                    Logger.Instance.Error($"Parameter {param.Group}_{param.Index} could not be loaded!");
                    e.Result = false;
                    return;
                }

                // tempVm is declared inside the loop body, so each queued action captures the view
                // model of its own iteration.
                tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
                {
                    var visual = new GeneralParameterShort(tempVm, this.StepNumber.ToString());
                    this.ActualValues.Add(visual);
                }));
            }

            SpeedFeedbackGeneralParameters tmp_initGenParams = tmp_initValues.GeneralParameters;
            // The feedback selection and both speed limits are all checked for configuration
            // before any of them is loaded.
            if (tmp_initGenParams.M1FeedbackSelection == null)
            {
                Logger.Instance.Error("Not configured: " + nameof(tmp_initGenParams.M1FeedbackSelection));
                e.Result = false;
                return;
            }

            #region read M1 feedback value min/max
            if (tmp_initGenParams.M1MinimumSpeed == null)
            {
                Logger.Instance.Error("Min/Max not configured: " + nameof(tmp_initGenParams.M1MinimumSpeed));
                e.Result = false;
                return;
            }

            if (tmp_initGenParams.M1MaximumSpeed == null)
            {
                Logger.Instance.Error("Min/Max not configured: " + nameof(tmp_initGenParams.M1MaximumSpeed));
                e.Result = false;
                return;
            }
            #endregion read M1 feedback value min/max

            #region read M1 feedback selection
            DCS880Parameter tmp_initFeedbackParam = tmp_initGenParams.M1FeedbackSelection;
            ParameterViewModel tmp_initFeedbackVm = this.LoadParameter(tmp_initParams, tmp_initFeedbackParam);
            if (tmp_initFeedbackVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initGenParams.M1FeedbackSelection));
                e.Result = false;
                return;
            }

            // Limits the choices shown to the configured visible items of the parameter's value
            // list.
            var feedbackList = new FilteredValueList(tmp_initFeedbackVm.ValueList, tmp_initFeedbackParam.VisibleSelectionListItems);
            var feedbackSelection = new ConfigurationParameter(tmp_initFeedbackVm, feedbackList, tmp_initFeedbackParam.AllowArbitraryValues, tmp_initFeedbackParam.HasDependentParameters);

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                var visual = new DCS880_Assistant.View.Components.ConfigurationParameter(feedbackSelection, this.StepNumber.ToString());
                var visual2 = new DCS880_Assistant.View.Components.ConfigurationParameter(feedbackSelection, this.StepNumber.ToString());
                this.GeneralParameters.Add(visual);
                this.GeneralParameters2.Add(visual2);
            }));

            // Kept so the result handler can read the live feedback selection and choose its
            // dialog branch.
            this.FeedbackSelectionParameter = tmp_initFeedbackVm;
            #endregion read M1 feedback selection

            // The maximum is loaded and queued before the minimum, so both target collections list
            // the maximum first.
            ParameterViewModel tmp_initMaximumVm = this.LoadParameter(tmp_initParams, tmp_initGenParams.M1MaximumSpeed);
            if (tmp_initMaximumVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initGenParams.M1MaximumSpeed));
                e.Result = false;
                return;
            }

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                var visual = new GeneralParameter(tmp_initMaximumVm, this.StepNumber.ToString());
                var visual2 = new GeneralParameter(tmp_initMaximumVm, this.StepNumber.ToString());
                this.GeneralParametersNonDisableable.Add(visual);
                this.GeneralParameters2WithHeader.Add(visual2);
            }));

            ParameterViewModel tmp_initMinimumVm = this.LoadParameter(tmp_initParams, tmp_initGenParams.M1MinimumSpeed);
            if (tmp_initMinimumVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initGenParams.M1MinimumSpeed));
                e.Result = false;
                return;
            }

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                var visual = new GeneralParameter(tmp_initMinimumVm, this.StepNumber.ToString());
                var visual2 = new GeneralParameter(tmp_initMinimumVm, this.StepNumber.ToString());
                this.GeneralParametersNonDisableable.Add(visual);
                this.GeneralParameters2WithHeader.Add(visual2);
            }));

            foreach (var param in tmp_initValues.EmfSpeedFeedback)
            {
                ParameterViewModel tempVm = this.LoadParameter(tmp_initParams, param);
                if (tempVm == null)
                {
                    Logger.Instance.Error($"Parameter {param.Group}_{param.Index} could not be loaded!");
                    e.Result = false;
                    return;
                }

                tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
                {
                    var visual = new GeneralParameter(tempVm, this.StepNumber.ToString());
                    var visual2 = new GeneralParameter(tempVm, this.StepNumber.ToString());
                    this.EmfSpeedFeedback.Add(visual);
                    this.EmfSpeedFeedback2.Add(visual2);
                }));
            }

            // The encoder type, calculation mode and pulse count must all be configured before any
            // encoder parameter is loaded.
            SpeedFeedbackEncoder tmp_initEncoder = tmp_initValues.EncoderSpeedFeedback;
            if (tmp_initEncoder.EncoderType == null)
            {
                Logger.Instance.Error("Not configured: " + nameof(tmp_initEncoder.EncoderType));
                e.Result = false;
                return;
            }

            if (tmp_initEncoder.SpeedCalculationMode == null)
            {
                Logger.Instance.Error("Not configured: " + nameof(tmp_initEncoder.SpeedCalculationMode));
                e.Result = false;
                return;
            }

            if (tmp_initEncoder.PulsesPerRevolution == null)
            {
                Logger.Instance.Error("Not configured: " + nameof(tmp_initEncoder.PulsesPerRevolution));
                e.Result = false;
                return;
            }

            DCS880Parameter tmp_initEncoderTypeParam = tmp_initEncoder.EncoderType;
            ParameterViewModel tmp_initEncoderTypeVm = this.LoadParameter(tmp_initParams, tmp_initEncoderTypeParam);
            if (tmp_initEncoderTypeVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initEncoder.EncoderType));
                e.Result = false;
                return;
            }

            var encoderTypeList = new FilteredValueList(tmp_initEncoderTypeVm.ValueList, tmp_initEncoderTypeParam.VisibleSelectionListItems);
            var encoderType = new ConfigurationParameter(tmp_initEncoderTypeVm, encoderTypeList, tmp_initEncoderTypeParam.AllowArbitraryValues, tmp_initEncoderTypeParam.HasDependentParameters);

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                // The encoder type and calculation mode go into EncoderSpeedFeedback1 as short
                // configuration controls; the pulse count goes into EncoderSpeedFeedback2.
                var visual = new ConfigurationParameterShort(encoderType, this.StepNumber.ToString());
                this.EncoderSpeedFeedback1.Add(visual);
            }));

            DCS880Parameter tmp_initCalculationParam = tmp_initEncoder.SpeedCalculationMode;
            ParameterViewModel tmp_initCalculationVm = this.LoadParameter(tmp_initParams, tmp_initCalculationParam);
            if (tmp_initCalculationVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initEncoder.SpeedCalculationMode));
                e.Result = false;
                return;
            }

            var calculationList = new FilteredValueList(tmp_initCalculationVm.ValueList, tmp_initCalculationParam.VisibleSelectionListItems);
            var calculationMode = new ConfigurationParameter(tmp_initCalculationVm, calculationList, tmp_initCalculationParam.AllowArbitraryValues, tmp_initCalculationParam.HasDependentParameters);

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                var visual = new ConfigurationParameterShort(calculationMode, this.StepNumber.ToString());
                this.EncoderSpeedFeedback1.Add(visual);
            }));

            ParameterViewModel tmp_initPulsesVm = this.LoadParameter(tmp_initParams, tmp_initEncoder.PulsesPerRevolution);
            if (tmp_initPulsesVm == null)
            {
                Logger.Instance.Error("Load failed: " + nameof(tmp_initEncoder.PulsesPerRevolution));
                e.Result = false;
                return;
            }

            tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
            {
                var visual = new GeneralParameter(tmp_initPulsesVm, this.StepNumber.ToString());
                this.EncoderSpeedFeedback2.Add(visual);
            }));

            // Pairs each loaded condition parameter with its allowed values. Unlike the other
            // loads, these results are not checked for null.
            var conditionParameters = new List<ParameterCondition>();
            foreach (var condition in tmp_initValues.AutotuningEnableCondition)
            {
                ParameterCondition cond = new ParameterCondition(this.LoadParameter(tmp_initParams, condition.Parameter), condition.AllowedValues);

                conditionParameters.Add(cond);
            }

            // Once the base-class condition list is set, the handler is called directly so the
            // view re-reads EnableAutotuning with the new conditions.
            this.MyCondition = conditionParameters;
            this.SpeedFeedbackController_ConditionStateChanged(this, new EventArgs());

            // Loads the base-class autotuning and diagnostics parameters that the change handlers
            // and result checks read later.
            this.LoadAutotuningParameter(tmp_initParams);
            this.LoadDiagnostistcsParameter(tmp_initParams);

            if (tmp_initValues.AutotuningProgressParameter != null)
            {
                this.AutotuningProgressParameter = this.LoadParameter(tmp_initParams, tmp_initValues.AutotuningProgressParameter);
            }

            foreach (var param in tmp_initValues.AnalogTachoSpeedFeedback)
            {
                ParameterViewModel tempVm = this.LoadParameter(tmp_initParams, param);
                if (tempVm == null)
                {
                    Logger.Instance.Error($"Parameter {param.Group}_{param.Index} could not be loaded!");
                    e.Result = false;
                    return;
                }

                tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
                {
                    var visual = new GeneralParameter(tempVm, this.StepNumber.ToString());
                    this.AnalogTachoSpeedFeedback.Add(visual);
                }));
            }

            foreach (var param in tmp_initValues.AnalogTachoSpeedFeedback2)
            {
                ParameterViewModel tempVm = this.LoadParameter(tmp_initParams, param);
                if (tempVm == null)
                {
                    Logger.Instance.Error($"Parameter {param.Group}_{param.Index} could not be loaded!");
                    e.Result = false;
                    return;
                }

                tmp_initUiDispatcher.BeginInvoke(new System.Action(() =>
                {
                    var visual = new GeneralParameter(tempVm, this.StepNumber.ToString());
                    this.AnalogTachoSpeedFeedback2.Add(visual);
                }));
            }

            // Each entry replaces AdjustAnalogTachoByStep and queues AddActualValueParameters,
            // which reads that property when it runs.
            foreach (var param in tmp_initValues.AnalogTachoSpeedFeedback3)
            {
                this.AdjustAnalogTachoByStep = this.LoadParameter(tmp_initParams, param);
                if (this.AdjustAnalogTachoByStep == null)
                {
                    Logger.Instance.Error($"Parameter {param.Group}_{param.Index} could not be loaded!");
                    e.Result = false;
                    return;
                }

                tmp_initUiDispatcher.BeginInvoke(new System.Action(this.AddActualValueParameters));
            }
        }

        /// <summary>
        /// Copies the handler to a local first, so an unsubscribe between the null check and the
        /// call cannot leave it null.
        /// </summary>
        private void SpeedFeedbackController_ConditionStateChanged(object sender, EventArgs e)
        {
            PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if (eventHandler == null)
            {
                return;
            }

            eventHandler(this, new PropertyChangedEventArgs(nameof(this.EnableAutotuning)));
        }

        private void InitializeBgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.CloseLoadingWindow();
            // Error is checked first because reading Result after the worker threw raises an
            // exception; the short-circuit avoids that.
            if (e.Error != null || (bool)e.Result == false)
            {
                this.Assistant.CloseWindow(true);
            }
        }

        /// <summary>
        /// Fires on every property change of the autotuning parameter and ignores values other than
        /// the ready value.
        /// </summary>
        private void StartAutotuningParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Convert.ToInt32 and the sender cast can both throw InvalidCastException, which
                // is logged instead of propagated.
                if (Convert.ToInt32(((ParameterViewModel)sender).ValueAsObject) != this.AutotuningReadyValue)
                {
                    return;
                }

                // Unsubscribing first keeps later value changes from stopping the drive and
                // starting a second result thread.
                this.autotuningParameter.PropertyChanged -= this.StartAutotuningParameter_PropertyChanged;
                this.Assistant.StopDrive();

                // Clears the in-progress flag before the wait, so navigation and EnableAutotuning
                // are back before the result is known.
                this.ReenableParametersBasedOnCondition(true);

                // The wait runs on a plain thread so the UI thread is not blocked; the verdict
                // itself is returned to the dispatcher.
                new Thread(this.DelayedNotificationOfAutotuningResult).Start();
            }
            catch (InvalidCastException exc)
            {
                Logger.Instance.Error("Error at autotuning finish events. " + exc.Message);
            }
        }

        /// <summary>
        /// After the configured wait, any diagnostics value above zero counts as failure. Otherwise
        /// the drive's fault state and code decide, and a passed run leads to the dialogs for the
        /// current feedback selection.
        /// </summary>
        private void DelayedNotificationOfAutotuningResult()
        {
            Thread.Sleep((int)(1000 * this.WaitAfterAutotuningFinish));
            Application.Current.Dispatcher.BeginInvoke(
                new System.Action(
                    () =>
                    {
                        if (Convert.ToInt32(this.DiagnosticsParameter.Value) > 0)
                        {
                            this.AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                            this.AutotuningFailed();
                            return;
                        }

                        // Refreshes the aux codes before FaultState and FaultAndAuxCode are read.
                        this.Assistant.DriveNotifyChanged.GetAuxCodes();
                        DriveFaultState faultState = this.Assistant.DriveNotifyChanged.FaultState;
                        // Normal passes. Warning passes unless the lower-cased fault text contains
                        // the warning-fail marker, and Fault passes unless it contains the
                        // error-fail marker; any other state fails. For example, Fault with a code
                        // lacking the error-fail marker passes.
                        bool tuningPassed = faultState == DriveFaultState.Normal
                            || (faultState == DriveFaultState.Warning
                                && !this.Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(this.Assistant.AutotuningWarningFail))
                            || (faultState == DriveFaultState.Fault
                                && !this.Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(this.Assistant.AutotuningErrorFail));

                        if (!tuningPassed)
                        {
                            this.AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                            this.AutotuningFailed();
                            return;
                        }

                        int feedbackSelection = Convert.ToInt32(this.FeedbackSelectionParameter.ValueAsObject);
                        // Two confirmations are required before fine-tuning starts; declining
                        // either one still ends with AutotuningFinished(true).
                        if (feedbackSelection == 4)
                        {
                            bool result = ShowQuestionMessage(true, "_UiMessageDriveReady", "_UiMessageDriveReady_");

                            this.GrayOutEmfAndEncoder?.Invoke(this, new EventArgs());

                            if (result
                                && ShowQuestionMessage(true, "_UiMessageStartFinalTune", "_UiMessageStartFinalTune_"))
                            {
                                // StartFinetuning sets the in-progress flag again, even though it
                                // was cleared when autotuning reached the ready value.
                                this.StartFinetuning();
                            }
                        }
                        else if (feedbackSelection <= 3)
                        {
                            ShowQuestionMessage(false, "_UiMessageAutotuningDone", string.Empty);
                            this.GrayOutEmfAndAnalogTacho?.Invoke(this, new EventArgs());
                        }
                        else if (feedbackSelection == 5)
                        {
                            ShowQuestionMessage(false, "_UiMessageAutotuningDoneEmf", string.Empty);
                            this.GrayOutEncoderAndAnalogTacho?.Invoke(this, new EventArgs());
                        }

                        // Raised with true on every passed path, including the one where
                        // fine-tuning has just begun.
                        this.AutotuningFinished?.Invoke(this, new BoolEventArgs(true));
                    }));
        }

        /// <summary>
        /// Same ready-value check as the autotuning handler, but the in-progress flag stays set
        /// here. AutotuningCompleted or AutotuningFailed clears it after the wait.
        /// </summary>
        private void FinetuningParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (Convert.ToInt32(((ParameterViewModel)sender).ValueAsObject) != this.AutotuningReadyValue)
                {
                    return;
                }

                this.autotuningParameter.PropertyChanged -= this.FinetuningParameter_PropertyChanged;
                this.Assistant.StopDrive();
                new Thread(this.DelayedNotificationOfFinletuningResult).Start();
            }
            catch (InvalidCastException exc)
            {
                Logger.Instance.Error(string.Format("Error at finetuning finish events. {0}", exc.Message));
            }
        }

        /// <summary>
        /// Applies the same diagnostics and fault-code test as the autotuning result; a pass ends
        /// with the completion dialog instead of the feedback-specific dialogs.
        /// </summary>
        private void DelayedNotificationOfFinletuningResult()
        {
            Thread.Sleep((int)(1000 * this.WaitAfterAutotuningFinish));
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                        if (Convert.ToInt32(this.DiagnosticsParameter.Value) > 0)
                        {
                            this.AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                            this.AutotuningFailed();
                            return;
                        }

                        this.Assistant.DriveNotifyChanged.GetAuxCodes();
                        DriveFaultState faultState = this.Assistant.DriveNotifyChanged.FaultState;
                        bool tuningPassed = faultState == DriveFaultState.Normal
                            || (faultState == DriveFaultState.Warning
                                && !this.Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(this.Assistant.AutotuningWarningFail))
                            || (faultState == DriveFaultState.Fault
                                && !this.Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(this.Assistant.AutotuningErrorFail));

                        if (tuningPassed)
                        {
                            // Subscribers hear the success before the modal completion dialog
                            // opens.
                            this.AutotuningFinished?.Invoke(this, new BoolEventArgs(true));

                            // Finetuning small signal speed is completed
                            this.AutotuningCompleted();
                        }
                        else
                        {
                            this.AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                            this.AutotuningFailed();
                        }
                    }));
        }

        /// <summary>
        /// Runs on the dispatcher and builds a single control from the current value of
        /// AdjustAnalogTachoByStep.
        /// </summary>
        private void AddActualValueParameters()
        {
            var visual = new GeneralParameter(this.AdjustAnalogTachoByStep, this.StepNumber.ToString());
            this.AnalogTachoSpeedFeedback3.Add(visual);
        }

        /// <summary>
        /// true clears IsAutotuningOn and false sets it. Either way, navigation commands are
        /// rechecked and EnableAutotuning is re-announced.
        /// </summary>
        private void ReenableParametersBasedOnCondition(bool condition = true)
        {
            this.Assistant.IsAutotuningOn = !condition;
            this.Assistant.RecheckNavigationCommandsState();
            this.SpeedFeedbackController_ConditionStateChanged(this, new EventArgs());
        }
    }
}
