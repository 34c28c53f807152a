/*
 * Builds the standard I/O page of the assistant. Initialize shows a loading window and starts a
 * BackgroundWorker whose DoWork reads the StandardIO section of the configuration and resolves
 * each entry against the drive's parameter source through LoadIOParameter. It then hands each
 * result to the UI thread, where it is wrapped in a control and added to a bound collection.
 * LoadSingleIOParameters runs first: it loads the STO current detection, the main contactor
 * command and the two analog outputs, and queues the caller's completion callback. A missing
 * section or an unresolved parameter ends the work with a false result, and the completion handler
 * then closes the assistant window.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using DCS880_Assistant.View.Subdialogs;
using DCS880_Assistant.ViewModel.Subdialogs;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.Utils;
using Unity;
using DCS880_Assistant.Properties;
using Logger = Core.Lib.BaseClass.Logger;
using Resources = DCS880_Assistant.Properties.Resources;

namespace DCS880_Assistant.ViewModel.Pages
{
    /// <summary>
    /// View model for assistant step 2; the settings methods below open subdialogs for analog
    /// inputs, analog outputs and digital I/O.
    /// </summary>
    public class _2_StandardIO : PageViewModel
    {
        public _2_StandardIO(AssistantViewModel assistant) : base(assistant)
        {
        }

        /// <summary>
        /// Set by Initialize and queued on the UI dispatcher by LoadSingleIOParameters once the
        /// single parameters and analog outputs are loaded.
        /// </summary>
        private Action _loadingCompletedCallback;

        #region Commands

        public DelegateCommand EditAISettings { get; private set; }
        public DelegateCommand EditAOSettings { get; private set; }
        public DelegateCommand EditDigitalIOSettings { get; private set; }

        /// <summary>
        /// Assigned in LoadSingleIOParameters only after the STO current detection has loaded, so
        /// it stays null if loading stops before that point.
        /// </summary>
        public IOParameter MainContactorCloseCommand { get; set; }
        public ObservableCollection<STOStatus> SafeTorqueOff { get; set; }
        /// <summary>
        /// Filled on the UI thread through dispatcher calls queued from Bgw_DoWork, one AnalogInput
        /// per configured entry, in configuration order.
        /// </summary>
        public ObservableCollection<AnalogInput> StandardAnalogInputs { get; set; }
        /// <summary>
        /// Holds plain IOParameter items, not controls, filled by LoadSingleIOParameters; that
        /// method accepts exactly two entries.
        /// </summary>
        public ObservableCollection<IOParameter> StandardAnalogOutputs { get; set; }
        public ObservableCollection<DigitalInput> StandardDigitalInputs { get; set; }
        public ObservableCollection<DigitalInput> StandardDigitalInputsOutputsUsedAsInputs { get; set; }
        public ObservableCollection<OutputParameter> StandardDigitalInputsOutputsUsedAsOutputs { get; set; }
        public ObservableCollection<RelayOutput> StandardRelayOutputs { get; set; }

        /// <summary>
        /// Fixed position of this page in the assistant's sequence of steps.
        /// </summary>
        public override int StepNumber { get { return 2; } }
        /// <summary>
        /// Assigned first among the single parameters in LoadSingleIOParameters, before the main
        /// contactor command.
        /// </summary>
        public IOParameter STOCurrentDetection { get; set; }
        #endregion Commands

        #region Dispose

        /// <summary>
        /// Releases every item built during loading, then the base page. Digital, STO and relay
        /// entries are controls whose DataContext is the IOParameter, so their parameters are
        /// reached through DataContext. Analog inputs are disposed as items themselves. The single
        /// parameters are set in LoadSingleIOParameters, so they stay unset if loading failed first.
        /// </summary>
        public override void Dispose(Guid windowID)
        {
            foreach (AnalogInput item in StandardAnalogInputs)
            {
                item.Dispose();
            }

            // Gathers every control list in one place so that one loop can dispose the parameters
            // bound to them.
            List<Control> controls = new List<Control>();
            controls.AddRange(StandardDigitalInputs);
            controls.AddRange(StandardDigitalInputsOutputsUsedAsInputs);
            controls.AddRange(StandardDigitalInputsOutputsUsedAsOutputs);
            controls.AddRange(SafeTorqueOff);
            controls.AddRange(StandardRelayOutputs);

            foreach (IOParameter item in controls.Select(control => (IOParameter)control.DataContext))
            {
                item.Dispose();
            }

            foreach (IOParameter item in StandardAnalogOutputs)
            {
                item.Dispose();
            }

            // Null when LoadSingleIOParameters threw before assigning it, so the check is needed
            // here.
            if (STOCurrentDetection != null)
            {
                STOCurrentDetection.Dispose();
            }

            if (MainContactorCloseCommand != null)
            {
                MainContactorCloseCommand.Dispose();
            }


            // Runs after the page's own items are released.
            base.Dispose(windowID);
        }
        #endregion Dispose

        #region Initialize

        /// <summary>
        /// Returns at once; the loading window stays open until Bgw_RunWorkerCompleted closes it on
        /// the UI thread.
        /// </summary>
        public override void Initialize(Action callback)
        {
            _loadingCompletedCallback = callback;

            ShowLoadingWindow();

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += Bgw_DoWork;
            bgw.RunWorkerCompleted += Bgw_RunWorkerCompleted;
            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Builds a view-model parameter from one configuration entry, or returns null when the
        /// status parameter cannot be loaded; callers treat null as an invalid connector.
        /// </summary>
        private IOParameter LoadIOParameter(IDriveParameterSource driveParameterSource, DCS880IOParameter ioParameter)
        {
            IOParameter result = new IOParameter();
            // The status parameter is required; every other field is copied only after it has
            // loaded.
            result.StatusParameter = LoadParameter(driveParameterSource, ioParameter.StatusParameter);

            if (result.StatusParameter == null)
            {
                return null;
            }

            result.BitIndex = ioParameter.BitIndex;
            result.Id = ioParameter.Id;
            result.ConnectorPins = ioParameter.ConnectorPins;
            result.MeaningOverride = ioParameter.MeaningOverride;
            result.Kind = ioParameter.Type;

            // The attached-parameter search runs only for entries with an Id; a missing
            // fuzzy-search flag counts as false through GetValueOrDefault.
            if (result.Id != null)
            {
                result.FindAttachedParameter(driveParameterSource, ioParameter.AttachableParameters,
                    ioParameter.AttachedParameterFuzzySearch.GetValueOrDefault());
            }

            // The source parameter is optional and is loaded only when the configuration names
            // one.
            if (ioParameter.SourceParameter != null)
            {
                result.SourceParameter = LoadParameter(driveParameterSource, ioParameter.SourceParameter);
            }
            return result;
        }

        /// <summary>
        /// Runs on the worker thread. The section checks below stop at the first missing list, so
        /// only that list is logged, and the later control lists are never touched.
        /// </summary>
        private void Bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            StandardIO standardIO = Assistant.Config.Parameters.StandardIO;

            if (standardIO.StandardDigitalInputs == null)
            {
                Logger.Instance.Error("Missing standard digital inputs");
                e.Result = false;
                return;
            }

            if (standardIO.StandardDigitalInputsOutputsUsedAsInputs == null)
            {
                Logger.Instance.Error("Missing digital inputs/outputs used as inputs");
                e.Result = false;
                return;
            }

            if (standardIO.StandardDigitalInputsOutputsUsedAsOutputs == null)
            {
                Logger.Instance.Error("Missing digital inputs/outputs used as outputs");
                e.Result = false;
                return;
            }

            if (standardIO.SafeTorqueOff == null)
            {
                Logger.Instance.Error("Missing safe torque off");
                e.Result = false;
                return;
            }

            if (standardIO.StandardRelayOutputs == null)
            {
                Logger.Instance.Error("Missing standard relay outputs");
                e.Result = false;
                return;
            }

            if (standardIO.StandardAnalogInputs == null)
            {
                Logger.Instance.Error("Missing standard analog inputs");
                e.Result = false;
                return;
            }

            if (standardIO.StandardAnalogOutputs == null)
            {
                Logger.Instance.Error("Missing standard analog outputs");
                e.Result = false;
                return;
            }

            // The parameter source is tied to the drive's channel and node, so all parameters on
            // this page come from the same drive.
            IDriveParameterSource driveParameterSource = Assistant.Server.GetParameterSource(Assistant.Drive.Channel,
                Assistant.Drive.DriveNode);
            // Captured here because the control objects must be created and added on the UI
            // thread, while loading runs on this worker thread.
            Dispatcher dispatcher = Application.Current.Dispatcher;
            // Set to true before loading starts; every failure path below overwrites it with false
            // before returning.
            e.Result = true;

            try
            {
                // Runs before any list is loaded; the exceptions it throws carry the messages
                // logged in the catch block below.
                LoadSingleIOParameters(driveParameterSource);
            }
            catch (Exception exc)
            {
                Logger.Instance.Error(exc.Message);
                e.Result = false;
                return;
            }

            // A failure partway through returns false, while items already queued for earlier
            // indexes still get added on the UI thread.
            for (int i = 0; i < standardIO.StandardDigitalInputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardDigitalInputs[i];
                IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, ioParameter);
                if (ioParameterVM == null)
                {
                    // The message uses the first connector pin, so each configured entry is
                    // expected to have at least one.
                    Logger.Instance.Error(string.Format(Resources.InvalidDigitalInputConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                // The index goes in as a BeginInvoke argument instead of a captured i, because a
                // for loop has one shared i, and a lambda run later would read its final value.
                // With three inputs every control would get index 3, not 0, 1 and 2.
                dispatcher.BeginInvoke(
                    new Action<int>(index =>
                    {
                        DigitalInput digitalInput = new DigitalInput(ioParameterVM, index);
                        StandardDigitalInputs.Add(digitalInput);
                    }),
                    new object[] { i });
            }

            for (int i = 0; i < standardIO.StandardDigitalInputsOutputsUsedAsInputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardDigitalInputsOutputsUsedAsInputs[i];

                IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, ioParameter);
                if (ioParameterVM == null)
                {
                    Logger.Instance.Error(string.Format(Resources.InvalidDigitalInputConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(
                    new Action<int>(index =>
                    {
                        DigitalInput digitalInput = new DigitalInput(ioParameterVM, index);
                        StandardDigitalInputsOutputsUsedAsInputs.Add(digitalInput);
                    }),
                    new object[] { i });
            }

            // Entries here are wrapped as OutputParameter controls, unlike the two lists before,
            // which use DigitalInput.
            for (int i = 0; i < standardIO.StandardDigitalInputsOutputsUsedAsOutputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardDigitalInputsOutputsUsedAsOutputs[i];

                IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, ioParameter);
                if (ioParameterVM == null)
                {
                    Logger.Instance.Error(string.Format(Resources.InvalidDigitalInputConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(
                    new Action<int>(index =>
                    {
                        OutputParameter digitalInput = new OutputParameter(ioParameterVM, index);
                        StandardDigitalInputsOutputsUsedAsOutputs.Add(digitalInput);
                    }),
                    new object[] { i });
            }

            for (int index = 0; index < standardIO.SafeTorqueOff.Count; index++)
            {
                DCS880IOParameter ioParameter = standardIO.SafeTorqueOff[index];
                IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, ioParameter);
                if (ioParameterVM == null)
                {
                    Logger.Instance.Error(string.Format(Resources.InvalidDigitalInputConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(
                    new Action<int>(innerIndex =>
                    {
                        STOStatus digitalInput = new STOStatus(ioParameterVM, innerIndex);
                        SafeTorqueOff.Add(digitalInput);
                    }),
                    new object[] {index});
            }

            for (int i = 0; i < standardIO.StandardRelayOutputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardRelayOutputs[i];
                IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, ioParameter);
                if (ioParameterVM == null)
                {
                    // Relay failures use the relay connector message rather than the digital input
                    // one used by the loops above.
                    Logger.Instance.Error(string.Format(Resources.InvalidRelayConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                dispatcher.BeginInvoke(
                    new Action<int>(index =>
                    {
                        RelayOutput relayOutput = new RelayOutput(ioParameterVM, index);
                        StandardRelayOutputs.Add(relayOutput);
                    }),
                    new object[] { i });
            }

            for (int i = 0; i < standardIO.StandardAnalogInputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardAnalogInputs[i];
                IOParameter AIIOParameter = LoadIOParameter(driveParameterSource, ioParameter);
                if (AIIOParameter == null)
                {
                    Logger.Instance.Error(string.Format(Resources.InvalidAnalogInputConnector, ioParameter.ConnectorPins[0]));
                    e.Result = false;
                    return;
                }

                // Analog inputs are queued last, after all digital, STO and relay controls.
                dispatcher.BeginInvoke(
                    new Action<int>(index =>
                    {
                        AnalogInput ai = new AnalogInput(AIIOParameter, index);
                        StandardAnalogInputs.Add(ai);
                    }),
                    new object[] { i });
            }
        }

        /// <summary>
        /// Throws on any missing or invalid entry; Bgw_DoWork catches the exception, logs its
        /// message and reports false.
        /// </summary>
        private void LoadSingleIOParameters(IDriveParameterSource driveParameterSource)
        {
            StandardIO standardIO = Assistant.Config.Parameters.StandardIO;
            DCS880IOParameter stoCurrentDetection = standardIO.STOCurrentDetection;
            DCS880IOParameter mainContactorCloseCommand = standardIO.MainContactorCloseCommand;

            if (stoCurrentDetection == null)
            {
                throw new Exception("Missing STO current detect");
            }

            if (mainContactorCloseCommand == null)
            {
                throw new Exception("Missing main contactor close command");
            }

            // The count is checked before any parameter is loaded, so a configuration with 1 or 3
            // analog outputs fails without assigning any property.
            if (standardIO.StandardAnalogOutputs.Count != 2)
            {
                throw new Exception(Resources.InvalidStandardIOAnalogOutputCount);
            }

            IOParameter ioParameterVM = LoadIOParameter(driveParameterSource, stoCurrentDetection);
            if (ioParameterVM == null)
            {
                throw new Exception("Invalid STO current detect");
            }

            // Assigned before the main contactor command loads, so a later failure still leaves
            // this property set for Dispose.
            STOCurrentDetection = ioParameterVM;

            ioParameterVM = LoadIOParameter(driveParameterSource, mainContactorCloseCommand);
            if (ioParameterVM == null)
            {
                throw new Exception(Resources.InvalidMainContactorCommand);
            }

            MainContactorCloseCommand = ioParameterVM;

            for (int i = 0; i < standardIO.StandardAnalogOutputs.Count; i++)
            {
                DCS880IOParameter ioParameter = standardIO.StandardAnalogOutputs[i];
                IOParameter analogOutput = LoadIOParameter(driveParameterSource, ioParameter);
                if (analogOutput == null)
                {
                    throw new Exception(string.Format(Resources.InvalidAnalogOutputConnector, ioParameter.ConnectorPins[0]));
                }

                // Added straight from the calling worker thread, unlike the control lists, which
                // are built through the dispatcher.
                StandardAnalogOutputs.Add(analogOutput);
            }

            // Queued before the per-item additions of Bgw_DoWork, and queued whether or not those
            // later lists load.
            Application.Current.Dispatcher.BeginInvoke(_loadingCompletedCallback, new object[0]);
        }

        private void Bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes the loading window before the result is checked, so it closes on success and
            // on failure.
            CloseLoadingWindow();

            // An exception in DoWork leaves no result, so it counts as false; e.Result would rethrow it.
            bool result = e.Error == null && (bool)e.Result;
            // A false result, whether from a missing section, an unresolved parameter or an
            // exception, closes the assistant window with true.
            if (result == false)
            {
                Assistant.CloseWindow(true);
            }
        }

        #endregion Initialize

        #region Command methods
        /// <summary>
        /// Closes the assistant window with false, then opens the analog input settings subdialog.
        /// </summary>
        private void AISettings()
        {
            Assistant.CloseWindow(false);
            DCS880_Assistant.ViewModel.Subdialogs.AISettings viewModel = new DCS880_Assistant.ViewModel.Subdialogs.AISettings(Assistant);
            LoadChildWindow(viewModel, typeof(DCS880_Assistant.View.Subdialogs.AISettings));

        }
        private void AOSettings()
        {
            Assistant.CloseWindow(false);
            DCS880_Assistant.ViewModel.Subdialogs.AOSettings viewModel = new DCS880_Assistant.ViewModel.Subdialogs.AOSettings(Assistant);
            LoadChildWindow(viewModel, typeof(DCS880_Assistant.View.Subdialogs.AOSettings));
        }
        /// <summary>
        /// Passes "DigitalInputs" as the tab name, so the label comes from that key rather than
        /// from the view's type name.
        /// </summary>
        private void DigitalIOSettings()
        {
            Assistant.CloseWindow(false);

            DCS880_Assistant.ViewModel.Subdialogs.DigitalIOSettings viewModel = new DCS880_Assistant.ViewModel.Subdialogs.DigitalIOSettings(Assistant);
            LoadChildWindow(viewModel, typeof(DCS880_Assistant.View.Subdialogs.DigitalIOSettings), "DigitalInputs");
        }

        /// <summary>
        /// Opens a subdialog in a managed window. If the view model's Initialize throws, the error
        /// is logged and no window opens.
        /// </summary>
        private void LoadChildWindow(SubdialogViewModel mvvm, Type pageType, string tabName = null)
        {
            if (tabName == null)
            {
                // By default the label key is the view type's short name, for example
                // "AOSettings".
                tabName = pageType.Name;
            }

            try
            {
                mvvm.Initialize();
            }
            catch (Exception exc)
            {
                Logger.Instance.Error(exc.Message);
                return;
            }

            // The view is created through reflection, so pageType must implement IView and have a
            // constructor that takes the view model.
            IView page = (IView)Activator.CreateInstance(pageType, mvvm);

            // The label is looked up by a key path of module name, "Screens", "Subdialogs",
            // "Labels" and the tab name.
            string label = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(new[]
            {
                Assistant.ModuleName,
                "Screens",
                "Subdialogs",
                "Labels",
                tabName
            });

            IWindowManager p_interface = Assistant.UnityContainer.Resolve<IWindowManager>();
            // The window ID comes from the module name and the drive.
            Guid windowID = DCS880_AssistantModule.GetWindowID(Assistant.ModuleName, Assistant.Drive);

            // The window manager gets the already-built page through a factory lambda and gets
            // mvvm.Dispose as the cleanup action for the window.
            p_interface.Activate(
                windowID,
                label,
                Assistant.ModuleName,
                () => "",
                () => page,
                mvvm.Dispose,
                (string)null);
        }
        #endregion Command methods

    }
}
