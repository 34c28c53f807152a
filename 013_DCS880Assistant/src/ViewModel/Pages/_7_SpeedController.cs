/*
 * Loads the speed-controller parameter groups from the drive, shows them as controls, and runs
 * autotuning. Initialize shows a loading window and starts a BackgroundWorker. The worker's
 * DoWork_LoadDataSet reads the drive parameters and queues control creation onto the UI
 * dispatcher. RunWorkerCompleted_LoadDataSet then closes the loading window, and closes the
 * assistant window if loading failed. StartAutotuning writes the configured start value and
 * watches the autotuning parameter until it reaches the ready value; the drive is then stopped,
 * and after a configured delay the result is judged on the UI thread, reported through
 * AutotuningFinished and shown in a dialog.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static Core.Lib.Interface.DialogEnums;
using Core.UserControls.Dialogs;

namespace DCS880_Assistant.ViewModel.Pages
{
    public class _7_SpeedController : PageViewModel, INotifyPropertyChanged
    {
        public _7_SpeedController(AssistantViewModel assistant) : base(assistant)
        {
        }

        #region Events
        public event EventHandler<BoolEventArgs> AutotuningFinished;
        /// <summary>
        /// Declared with new, so it hides the inherited PropertyChanged; handlers attached through
        /// the base type do not receive what MyPropertyChanged raises.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Properties

        public ParameterViewModel AutotuningProgressParameter { get; set; }
        /// <summary>
        /// Read from the configuration on every access; the autotuning parameter's value is
        /// compared against it in OnPropertyChanged.
        /// </summary>
        private int AutotuningEndValue { get { return Assistant.Config.Parameters.SpeedController.AutotuningReadyValue; } }
        private int AutotuningStartValue { get { return Assistant.Config.Parameters.SpeedController.AutotuningStartValue; } }
        public ObservableCollection<Control> ChangedParameters { get; set; }
        /// <summary>
        /// Computed on each read rather than stored, so views only see a change when
        /// MyPropertyChanged is raised, as OpenAutotuningTab and the condition load do.
        /// </summary>
        public bool EnableAutotuning { get { return ConditionPasses && !Assistant.IsAutotuningOn; } }
        public ObservableCollection<Control> FiltersParameters { get; set; }
        public ObservableCollection<Control> GeneralParameters { get; set; }
        public ObservableCollection<Control> LimitsParameters { get; set; }
        public override int StepNumber { get { return 7; } }

        /// <summary>
        /// In seconds; CheckAutotuningIsFinished multiplies by 1000, so 2.5 gives a 2500 ms sleep
        /// before the result is checked.
        /// </summary>
        private double WaitAfterAutotuningFinish { get { return Assistant.Config.Parameters.SpeedController.WaitAfterAutotuningFinish; } }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Unhooks from ConditionStateChanged and clears both event invocation lists so subscribers
        /// are not held by this page, then lets the base class finish disposal.
        /// </summary>
        public override void Dispose(Guid windowID)
        {
            ConditionStateChanged -= MyPropertyChanged;
            PropertyChanged = null;
            AutotuningFinished = null;
            base.Dispose(windowID);
        }

        /// <summary>
        /// The callback runs right after the worker starts, not when loading ends, so the parameter
        /// collections may still be filling when it executes.
        /// </summary>
        public override void Initialize(Action callback)
        {
            ShowLoadingWindow();

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += DoWork_LoadDataSet;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompleted_LoadDataSet;
            backgroundWorker.RunWorkerAsync();

            callback();
        }

        public void ShowAutotuningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), (string)Application.Current.Resources["S7_AutotuningGeneralHelp"]);
        }
        public void ShowAutotuningSliderHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), (string)Application.Current.Resources["S7_AutotuningSpeedSliderHelp"]);
        }
        public void ShowAutotuningWarningHelp()
        {
            AssistantExtensions.ShowHelp(StepNumber.ToString(), (string)Application.Current.Resources["S7_AutotuningWarningHelp"]);
        }
        /// <summary>
        /// Returns the base class result unchanged; on success it hooks the completion watcher and
        /// sets IsAutotuningOn, which makes EnableAutotuning false.
        /// </summary>
        public bool StartAutotuning()
        {
            bool sucess = base.StartAutotuning(AutotuningStartValue, true);
            if (sucess)
            {
                // Hooked only after a successful start; OnPropertyChanged unhooks itself once the
                // ready value is seen, so each start gets one completion check.
                autotuningParameter.PropertyChanged += OnPropertyChanged;
                OpenAutotuningTab(false);
            }
            return sucess;
        }

        /// <summary>
        /// Blocks on ShowDialog; only after the dialog closes does OpenAutotuningTab(true) clear
        /// the autotuning flag and re-enable navigation.
        /// </summary>
        private void ShowAutotuningFinishedMessage()
        {
            TorvimexMessageBox yesNoDialog = new TorvimexMessageBox();

            string title = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Q_S_AutotuningFinished");

            string message = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Q_S_AutotuningNewStep");
            yesNoDialog.MessageText = string.Format((string)Application.Current.Resources["Q_S_AutotuningFinished"], title, message);
            yesNoDialog.DialogHeight = 150;
            yesNoDialog.ShowButtons = ButtonShowType.Both;

            yesNoDialog.ShowDialog();
            OpenAutotuningTab(true);
        }

        private void ShowAutotuningFailedMessage()
        {
            TorvimexMessageBox yesNoDialog = new TorvimexMessageBox();

            string title = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Q_S_AutotuningFailed");
            // Any fault state other than Fault picks the warned text, including failures that come
            // from the diagnostics parameter check.
            string message = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(
                Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault ? "Q_S_AutotuningFaulted" : "Q_S_AutotuningWarned");
            yesNoDialog.MessageText = string.Format((string)Application.Current.Resources["Q_S_AutotuningFinished"], title, message);
            yesNoDialog.DialogHeight = 150;
            yesNoDialog.ShowButtons = ButtonShowType.Both;

            yesNoDialog.ShowDialog();
            OpenAutotuningTab(true);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only an InvalidCastException from the cast or conversion is caught and logged;
                // the value is compared as an int, e.g. a ready value of 0 matches when the
                // parameter reads 0.
                if (Convert.ToInt32(((ParameterViewModel)sender).ValueAsObject) == AutotuningEndValue)
                {
                    // Remove the event handler to prevent recalling it.
                    autotuningParameter.PropertyChanged -= OnPropertyChanged;
                    // The drive is stopped before the delayed check, so the fault state read later
                    // reflects the stopped drive.
                    Assistant.StopDrive();

                    // A separate thread keeps the multi-second sleep off the thread that raised
                    // the property change.
                    new Thread(() => CheckAutotuningIsFinished()).Start();
                }
            }
            catch (InvalidCastException ex) { Logger.Instance.Error($"InvalidCastException in OnPropertyChanged exception: {ex.Message}"); }
        }

        /// <summary>
        /// The flag is inverted from the argument: false opens the tab (autotuning on), true closes
        /// it.
        /// </summary>
        private void OpenAutotuningTab(bool close = true)
        {
            Assistant.IsAutotuningOn = !close;

            Assistant.RecheckNavigationCommandsState();

            MyPropertyChanged(this, new EventArgs());
        }

        /// <summary>
        /// This is running in a separate thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWork_LoadDataSet(object sender, DoWorkEventArgs e)
        {
            // All four parameter lists must exist; a missing one logs an error and returns false,
            // which RunWorkerCompleted_LoadDataSet turns into closing the window.
            SpeedController speedController = Assistant.Config.Parameters.SpeedController;

            if (speedController.GeneralParameters == null)
            {
                Logger.Instance.Error("Speed controller general parameters are not configured.");
                e.Result = false;
                return;
            }

            if (speedController.FiltersParameters == null)
            {
                Logger.Instance.Error("Speed controller filters parameters are not configured.");
                e.Result = false;
                return;
            }

            if (speedController.LimitsParameters == null)
            {
                Logger.Instance.Error("Speed controller limits parameters are not configured.");
                e.Result = false;
                return;
            }

            if (speedController.ChangedParameters == null)
            {
                Logger.Instance.Error("Speed controller changed parameters are not configured.");
                e.Result = false;
                return;
            }

            // A missing condition list becomes empty, so no conditions are built from it.
            if (speedController.AutotuningEnableCondition == null)
                speedController.AutotuningEnableCondition = new List<DCS880Condition>();

            IUiDrive drive = Assistant.Drive;
            IDriveParameterSource parameterSource = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            Dispatcher dispatcher = Application.Current.Dispatcher;

            // Starts as success and flips to false on the first parameter that fails to load;
            // controls already queued with BeginInvoke are still added after that return.
            e.Result = true;

            foreach (DCS880Parameter parameter in speedController.GeneralParameters)
            {
                ParameterViewModel p = LoadParameter(parameterSource, parameter);
                if (p == null)
                {
                    Logger.Instance.Error($"General parameters and limits - Add {parameter.Group}.{parameter.Index}");
                    e.Result = false;
                    return;
                }

                // GUI elements must be created in the main thread.
                dispatcher.BeginInvoke(new Action(() =>
                    {
                        GeneralParameter gp = new GeneralParameter(p, StepNumber.ToString());
                        GeneralParameters.Add(gp);
                    }));
            }

            // Groups load in the order general, limits, filters, conditions, changed; a failure in
            // one group stops all later groups.
            foreach (DCS880Parameter parameter in speedController.LimitsParameters)
            {
                ParameterViewModel p = LoadParameter(parameterSource, parameter);
                if (p == null)
                {
                    Logger.Instance.Error($"General parameters and limits - Add {parameter.Group}.{parameter.Index}");
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(new Action(() =>
                    {
                        GeneralParameter gp = new GeneralParameter(p, StepNumber.ToString());
                        LimitsParameters.Add(gp);
                    }));
            }

            foreach (DCS880Parameter parameter in speedController.FiltersParameters)
            {
                ParameterViewModel p = LoadParameter(parameterSource, parameter);
                if (p == null)
                {
                    Logger.Instance.Error($"General parameters and limits - Add {parameter.Group}.{parameter.Index}");
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(new Action(() =>
                    {
                        GeneralParameter gp = new GeneralParameter(p, StepNumber.ToString());
                        FiltersParameters.Add(gp);
                    }));
            }

            List<ParameterCondition> conditions = new List<ParameterCondition>();

            foreach (DCS880Condition condition in speedController.AutotuningEnableCondition)
            {
                // Condition parameters are not checked for null the way the display groups are.
                ParameterCondition item = new ParameterCondition(LoadParameter(parameterSource, condition.Parameter), condition.AllowedValues);
                conditions.Add(item);
            }

            // Notification is raised from the worker thread so bound views re-read
            // EnableAutotuning with the new conditions.
            MyCondition = conditions;
            MyPropertyChanged(this, new EventArgs());

            LoadAutotuningParameter(parameterSource);

            LoadDiagnostistcsParameter(parameterSource);

            foreach (DCS880Parameter parameter in speedController.ChangedParameters)
            {
                ParameterViewModel p = LoadParameter(parameterSource, parameter);
                if (p == null)
                {
                    Logger.Instance.Error($"General parameters and limits - Add {parameter.Group}.{parameter.Index}");
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(new Action(() =>
                    {
                        GeneralParameter gp = new GeneralParameter(p, StepNumber.ToString());
                        ChangedParameters.Add(gp);
                    }));
            }

            // Optional: when the configuration has no progress parameter,
            // AutotuningProgressParameter is left as it was and no error is reported.
            if (speedController.AutotuningProgressParameter != null)
                AutotuningProgressParameter = LoadParameter(parameterSource, speedController.AutotuningProgressParameter);
        }

        /// <summary>
        /// Raises with the name "this" for every change, so handlers cannot tell which property
        /// changed and must re-read all of them.
        /// </summary>
        private void MyPropertyChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("this"));
        }

        private void RunWorkerCompleted_LoadDataSet(object sender, RunWorkerCompletedEventArgs e)
        {
            // The loading window is closed on every outcome, before success is judged.
            CloseLoadingWindow();

            // e.Result is set on every path of DoWork_LoadDataSet; an exception thrown there is
            // checked first, because reading Result would throw it here.
            if (e.Error != null)
                Logger.Instance.Error($"Speed controller load failed: {e.Error.Message}");

            // Failure closes the assistant window, passing true.
            if (e.Error != null || (bool)e.Result == false)
                Assistant.CloseWindow(true);
        }
        /// <summary>
        /// Runs on its own thread; it only sleeps, then hands all drive reads, event raising and
        /// dialogs to the UI dispatcher.
        /// </summary>
        private void CheckAutotuningIsFinished()
        {
            Thread.Sleep((int)(WaitAfterAutotuningFinish * 1000));

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any diagnostics value above zero counts as failure whatever the fault state, and
                // skips the aux-code check.
                if (Convert.ToInt32(DiagnosticsParameter.Value) > 0)
                {
                    if (AutotuningFinished != null)
                        AutotuningFinished(this, new BoolEventArgs(false));

                    ShowAutotuningFailedMessage();
                    return;
                }

                // Aux codes are refreshed before FaultAndAuxCode is searched below.
                Assistant.DriveNotifyChanged.GetAuxCodes();

                bool finished;
                // Normal means success, and an unknown state means failure. For Warning or Fault,
                // only the code text is lowercased before the search, so a warning whose text
                // contains AutotuningWarningFail fails and any other warning passes.
                if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Normal)
                    finished = true;
                else if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Warning)
                    finished = !Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningWarningFail);
                else if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault)
                    finished = !Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningErrorFail);
                else
                    finished = false;

                // Subscribers are notified before the blocking dialog, so they react while it is
                // open.
                if (AutotuningFinished != null)
                    AutotuningFinished(this, new BoolEventArgs(finished));

                if (finished)
                    ShowAutotuningFinishedMessage();
                else
                    ShowAutotuningFailedMessage();
            }));
        }
        #endregion Methods
    }
}
