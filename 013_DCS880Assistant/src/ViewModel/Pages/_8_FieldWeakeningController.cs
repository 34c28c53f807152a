/*
 * Runs step 8 of the assistant: it loads the field weakening controller's drive parameters into
 * two observable control collections and runs a two-stage field autotuning. Initialize starts a
 * BackgroundWorker on LoadData, which checks the configuration, reads each parameter from the
 * drive's parameter source and queues the creation of its control onto the UI dispatcher;
 * OnCompleted then closes the loading window, and on failure also the assistant window.
 * StartAutotuning launches stage one and watches autotuningParameter until it reports the ready
 * value. The drive is then stopped, and a worker thread waits before returning to the UI thread to
 * check diagnostics and fault codes. Only after those checks does StartFluxLinearizationAutotuning
 * launch stage two, which is checked the same way. Assistant.IsAutotuningOn, switched through
 * IsOn, gates both EnableAutotuning and the navigation commands while tuning runs.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using DCS880_Assistant.Model;
using DCS880_Assistant.View;
using DCS880_Assistant.View.Components;
using DCS880_Assistant.View.Pages;
using DCS880_Assistant.ViewModel.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// 8 Field weakening controller Parameter settings
/// </summary>
namespace DCS880_Assistant.ViewModel.Pages
{
    /// <summary>
    /// Page view model for step 8; it also raises PropertyChanged itself so the view can rebind
    /// EnableAutotuning whenever conditions or the autotuning state change.
    /// </summary>
    public class _8_FieldWeakeningController : PageViewModel, INotifyPropertyChanged
    {
        public _8_FieldWeakeningController(AssistantViewModel assistant) : base(assistant)
        {
        }

        /// <summary>
        /// Event that is fired when the autotuning is finished.
        /// </summary>
        public event EventHandler<BoolEventArgs> AutotuningFinished;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigned only at the end of LoadData and only when the configuration names a progress
        /// parameter; otherwise it stays null, so bindings must tolerate a missing value.
        /// </summary>
        public Core.Lib.BaseClass.ParameterViewModel AutotuningProgressParameter { get; set; }

        /// <summary>
        /// Value that autotuningParameter must reach before Step1Finished or Step2Finished treats a
        /// stage as done; like the next two values it is read from the configuration on every
        /// access.
        /// </summary>
        private int autotuningReadyValue => Assistant.Config.Parameters.FieldWeakeningController.AutotuningReadyValue;

        private int autotuningStep1Value => Assistant.Config.Parameters.FieldWeakeningController.AutotuningStep1Value;

        private int autotuningStep2Value => Assistant.Config.Parameters.FieldWeakeningController.AutotuningStep2Value;

        public System.Collections.ObjectModel.ObservableCollection<Control> ChangedParameters { get; set; }

        /// <summary>
        /// True only while the loaded enable conditions pass and no autotuning is running, so the
        /// start button stays disabled during both stages.
        /// </summary>
        public bool EnableAutotuning => ConditionPasses && !Assistant.IsAutotuningOn;

        public System.Collections.ObjectModel.ObservableCollection<Control> GeneralParameters { get; set; }

        public override int StepNumber => 8;

        /// <summary>
        /// Delay in seconds that the finish threads sleep before checking the drive; it is
        /// converted to whole milliseconds, so 1.2345 becomes 1234 ms.
        /// </summary>
        private double waitAfterAutotuningFinish => Assistant.Config.Parameters.FieldWeakeningController.WaitAfterAutotuningFinish;

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose(Guid windowID)
        {
            // Detaches the handlers and clears both events so that the assistant and the view no
            // longer hold references to this page after it is disposed.
            ConditionStateChanged -= OnPropertyChanged;
            PropertyChanged = null;
            AutotuningFinished = null;
            base.Dispose(windowID);
        }

        /// <summary>
        /// Loads the page parameters in the background
        /// </summary>
        public override void Initialize(Action callback)
        {
            // The loading window stays open until OnCompleted closes it; callback is invoked
            // straight away, before LoadData has finished.
            ShowLoadingWindow();
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += LoadData;
            backgroundWorker.RunWorkerCompleted += OnCompleted;
            backgroundWorker.RunWorkerAsync();
            callback();
        }

        public void ShowAutotuningHelp() => AssistantExtensions.ShowHelp(StepNumber.ToString(), "Autotuning");

        public void ShowAutotuningWarningHelp() => AssistantExtensions.ShowHelp(StepNumber.ToString(), "AutotuningWarning");

        /// <summary>
        /// Starts the field winding autotuning.
        /// </summary>
        ///<returns>true if the first step started successfully, false otherwise</returns>
        public bool StartAutotuning()
        {
            // The step 1 handler is attached only when the start succeeded. IsOn(false) marks
            // autotuning as running, which disables EnableAutotuning and navigation until
            // IsOn(true) is called by AdaptGui or by the end of stage two.
            bool res = StartAutotuning(autotuningStep1Value, true);
            if (res)
            {
                autotuningParameter.PropertyChanged += Step1Finished;
                IsOn(false);
            }
            return res;
        }

        public bool StartFluxLinearizationAutotuning()
        {
            // Stage two is started only from Step1FinishedAction. It does not call IsOn, so the
            // running state set for stage one carries over.
            bool res = StartAutotuning(autotuningStep2Value, false);
            if (res)
            {
                autotuningParameter.PropertyChanged += Step2Finished;
            }
            return res;
        }

        private void AdaptGui()
        {
            // Shows a modal error that depends on the drive's fault state: the fault text for
            // Fault and the warning text for any other state, including the diagnostics-failure
            // path. Only after the user closes it does IsOn(true) end the running state.
            var dlg = new TorvimexMessageBox();
            var header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Common.ErrorMessage.Header");
            var state = Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault ? Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Common.ErrorMessage.FaultState") : Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Common.ErrorMessage.WarningState");
            var msg = string.Format("{0}\n\n{1}", header, state);

            dlg.MessageText = msg;
            dlg.MessageText2 = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Autotuning.DriveMustBeResettedManually");
            dlg.DialogHeight = 150;
            dlg.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
            dlg.ShowDialog();
            IsOn(true);
        }

        private void Dialog(int step)
        {
            // Modal confirmation that stage 1 or stage 2 has finished; any step other than 1 shows
            // the stage 2 text.
            var dlg = new TorvimexMessageBox
            {
                MessageText = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Autotuning.Step") + " " + step + ": " + (step == 1 ? Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Autotuning.Step1Finished") : Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Autotuning.Step2Finished")),
                ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok
            };
            dlg.ShowDialog();
        }

        private void Step1Finished(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The sender must be a ParameterViewModel whose value converts to an int. A failed
                // cast is only logged, so the handler stays attached and waits for the next
                // change.
                var par = (Core.Lib.BaseClass.ParameterViewModel)sender;
                if (Convert.ToInt32(par.ValueAsObject) == autotuningReadyValue)
                {
                    // The handler detaches itself before stopping the drive so that further value
                    // changes cannot start a second finish sequence. The wait and the checks then
                    // run on a new thread to keep this notification from blocking.
                    autotuningParameter.PropertyChanged -= Step1Finished;
                    Assistant.StopDrive();
                    Thread thread = new Thread(delegate () { Step1FinishedAction(); });
                    thread.Start();
                }
            }
            catch (InvalidCastException err)
            {
                Logger.Instance.Error(string.Format("Autotuning step1 finished, error: {0}", err.Message));
            }
        }

        private void Step2Finished(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Mirrors Step1Finished for stage two, but hands off to Step2FinishedAction.
                var par = (Core.Lib.BaseClass.ParameterViewModel)sender;
                if (Convert.ToInt32(par.ValueAsObject) == autotuningReadyValue)
                {
                    autotuningParameter.PropertyChanged -= Step2Finished;
                    Assistant.StopDrive();
                    Thread thread = new Thread(delegate () { Step2FinishedAction(); });
                    thread.Start();
                }
            }
            catch (InvalidCastException err)
            {
                Logger.Instance.Error(string.Format("Autotuning step2 finished, error: {0}", err.Message));
            }
        }

        /// <summary>
        /// Uses inverted logic: value true means autotuning is off, and false means it is running.
        /// It refreshes the navigation commands and raises the EnableAutotuning change.
        /// </summary>
        private void IsOn(bool value = true)
        {
            Assistant.IsAutotuningOn = !value;
            Assistant.RecheckNavigationCommandsState();
            OnPropertyChanged(this, new EventArgs());
        }

        //Background-Worker DoWork

        private void LoadData(object sender, DoWorkEventArgs e)
        {
            // Each required configuration entry is checked in turn, and the first null one is
            // logged and ends loading with Result false, which makes OnCompleted close the window.
            var fwkconfig = Assistant.Config.Parameters.FieldWeakeningController;
            var genPars = fwkconfig.GeneralParameters;

            if (genPars.M1NominalVoltage == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.M1NominalVoltage is null");
                e.Result = false;
                return;
            }
            if (genPars.M1NominalSpeed == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.M1NominalSpeed is null");
                e.Result = false;
                return;
            }
            if (genPars.M1MinimumSpeed == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.M1MinSpeed is null");
                e.Result = false;
                return;
            }
            if (genPars.M1MaximumSpeed == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.M1MaxSpeed is null");
                e.Result = false;
                return;
            }
            if (genPars.M1NominalFieldCurrent == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.M1NominalFieldCurrent is null");
                e.Result = false;
                return;
            }
            if (genPars.FieldControlMode == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.GeneralParameters.FieldControlMode is null");
                e.Result = false;
                return;
            }
            if (fwkconfig.ChangedParameters == null)
            {
                Logger.Instance.Error("_8_FieldWeakeningController:Pars.ChangedParameters is null");
                e.Result = false;
                return;
            }
            if (fwkconfig.AutotuningEnableCondition == null)
            {
                // A missing enable condition list is replaced by an empty one, so the loop below
                // builds no conditions instead of failing.
                fwkconfig.AutotuningEnableCondition = new List<DCS880Condition>();
            }

            IUiDrive drive = Assistant.Drive;
            IDriveParameterSource drivePars;
            drivePars = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            var dispatcher = Application.Current.Dispatcher;
            // Result starts as true and is set to false by any parameter that cannot be loaded.
            // Controls already queued before such a failure are still added to the collection.
            e.Result = true;

            // Each control is created inside a BeginInvoke delegate because WPF controls must be
            // built on the UI thread. GeneralParameters and ChangedParameters are never assigned
            // in this class, so they must already hold collections when these delegates run.
            var m1VoltageBasePar = LoadParameter(drivePars, genPars.M1NominalVoltage);
            if (m1VoltageBasePar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1VoltageBasePar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1nannominal not found");
                e.Result = false;
                return;
            }

            var m1SpeedBasePar = LoadParameter(drivePars, genPars.M1NominalSpeed);
            if (m1SpeedBasePar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1SpeedBasePar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1mspeedbase not found");
                e.Result = false;
                return;
            }

            var m1SpeedMinPar = LoadParameter(drivePars, genPars.M1MinimumSpeed);
            if (m1SpeedMinPar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1SpeedMinPar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1mspeedmin not found");
                e.Result = false;
                return;
            }

            var m1SpeedMaxPar = LoadParameter(drivePars, genPars.M1MaximumSpeed);
            if (m1SpeedMaxPar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1SpeedMaxPar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1mspeedmax not found");
                e.Result = false;
                return;
            }

            var m1FieldCurrentBasePar = LoadParameter(drivePars, genPars.M1NominalFieldCurrent);
            if (m1FieldCurrentBasePar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1FieldCurrentBasePar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1iannbase not found");
                e.Result = false;
                return;
            }

            var m1FieldCurrentMinPar = LoadParameter(drivePars, genPars.M1FieldCurrentLowLevel);
            if (m1FieldCurrentMinPar != null)
            {
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.GeneralParameter(m1FieldCurrentMinPar, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:m1iminnominal not found");
                e.Result = false;
                return;
            }

            var fieldControlMode = genPars.FieldControlMode;
            var fieldControlModePar = LoadParameter(drivePars, fieldControlMode);
            if (fieldControlModePar != null)
            {
                // The field control mode is shown as a selection, limited to the list items the
                // configuration marks as visible, and passes on the configured arbitrary-value and
                // dependency flags.
                var filteredValueList = new FilteredValueList(fieldControlModePar.ValueList, fieldControlMode.VisibleSelectionListItems);
                var p2 = new ConfigurationParameter(fieldControlModePar, filteredValueList, fieldControlMode.AllowArbitraryValues, fieldControlMode.HasDependentParameters);
                dispatcher.BeginInvoke(new Action(delegate
                {
                    var gp = new DCS880_Assistant.View.Components.ConfigurationParameter(p2, StepNumber.ToString());
                    GeneralParameters.Add(gp);
                }));
            }
            else
            {
                Logger.Instance.Error("_8_FieldWeakeningController:fieldcontrolmode not found");
                e.Result = false;
                return;
            }

            // Each configured condition pairs the loaded drive parameter with its allowed values;
            // the result is stored in MyCondition and then announced so EnableAutotuning is
            // re-evaluated.
            var conditions = new List<ParameterCondition>();
            foreach (var cond in fwkconfig.AutotuningEnableCondition)
            {
                var par = new ParameterCondition(LoadParameter(drivePars, cond.Parameter), cond.AllowedValues);
                conditions.Add(par);
            }
            MyCondition = conditions;
            OnPropertyChanged(this, new EventArgs());

            LoadAutotuningParameter(drivePars);
            // Diagnostistcs
            LoadDiagnostistcsParameter(drivePars);

            // Every configured changed parameter must load. The first one that is missing is
            // logged with its group and index and stops loading with Result false.
            foreach (var p in fwkconfig.ChangedParameters)
            {
                var par = LoadParameter(drivePars, p);
                if (par != null)
                {
                    dispatcher.BeginInvoke(new Action(delegate
                    {
                        var gp = new DCS880_Assistant.View.Components.GeneralParameter(par, StepNumber.ToString());
                        ChangedParameters.Add(gp);
                    }));
                }
                else
                {
                    Logger.Instance.Error("_8_FieldWeakeningController:changedPar not found->" + p.Group + "/" + p.Index);
                    e.Result = false;
                    return;
                }
            }

            // The progress parameter is optional, so a missing configuration entry is not an
            // error.
            if (fwkconfig.AutotuningProgressParameter != null)
            {
                // Load optional output parameter Autotuning Progress, (read-only)
                AutotuningProgressParameter = LoadParameter(drivePars, fwkconfig.AutotuningProgressParameter);
            }
        }

        private void OnPropertyChanged(object sender, EventArgs e)
        {
            // Always reports EnableAutotuning, whatever the sender or arguments, because that is
            // the only computed property that depends on the conditions and the running state.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EnableAutotuning"));
        }

        private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CloseLoadingWindow();
            // Error is tested first because reading Result after DoWork threw an exception raises
            // an exception itself; either a failure or a false result closes the assistant window.
            if (e.Error != null || !(bool)e.Result)
            {
                Assistant.CloseWindow(true);
            }
        }

        //Threads

        private void Step1FinishedAction()
        {
            // Blocks only this worker thread for the configured delay, giving the drive time to
            // report diagnostics and faults before they are read.
            System.Threading.Thread.Sleep((int)(waitAfterAutotuningFinish * 1000d));
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // A diagnostics value above zero counts as a failed stage, reported through
                // AutotuningFinished(false) and the error dialog.
                if (Convert.ToInt32(DiagnosticsParameter.Value) > 0)
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    AdaptGui();
                    return;
                }
                // The aux codes are refreshed before FaultState is read. FaultAndAuxCode is
                // lower-cased before the search, so it matches only a lower-case
                // AutotuningErrorFail or AutotuningWarningFail string.
                Assistant.DriveNotifyChanged.GetAuxCodes();
                if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault)
                {
                    if (Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningErrorFail))
                    {
                        AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                        AdaptGui();
                        return;
                    }
                }
                else if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Warning)
                {
                    if (Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningWarningFail))
                    {
                        AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                        AdaptGui();
                        return;
                    }
                }
                else if (Assistant.DriveNotifyChanged.FaultState != default(DriveFaultState))
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    AdaptGui();
                    return;
                }
                // The user confirms stage 1 before stage 2 starts; if stage 2 cannot start, the
                // failure is reported and AdaptGui ends the running state.
                Dialog(1);
                if (!StartFluxLinearizationAutotuning())
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    AdaptGui();
                }
            }));
        }

        private void Step2FinishedAction()
        {
            // Performs the same delay and the same checks as stage one, but a passing result ends
            // the whole autotuning instead of starting another stage.
            System.Threading.Thread.Sleep((int)(waitAfterAutotuningFinish * 1000d));
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (Convert.ToInt32(DiagnosticsParameter.Value) > 0)
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    AdaptGui();
                    return;
                }
                Assistant.DriveNotifyChanged.GetAuxCodes();
                if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Fault)
                {
                    if (Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningErrorFail))
                    {
                        AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                        AdaptGui();
                        return;
                    }
                }
                else if (Assistant.DriveNotifyChanged.FaultState == DriveFaultState.Warning)
                {
                    if (Assistant.DriveNotifyChanged.FaultAndAuxCode.ToLowerInvariant().Contains(Assistant.AutotuningWarningFail))
                    {
                        AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                        AdaptGui();
                        return;
                    }
                }
                else if (Assistant.DriveNotifyChanged.FaultState != default(DriveFaultState))
                {
                    AutotuningFinished?.Invoke(this, new BoolEventArgs(false));
                    AdaptGui();
                    return;
                }
                // Success is reported before the modal stage 2 dialog, and IsOn(true) only
                // re-enables navigation and the start button after the user closes it.
                AutotuningFinished?.Invoke(this, new BoolEventArgs(true));
                Dialog(2);
                IsOn(true);
            }));
        }
    }
}
