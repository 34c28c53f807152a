/*
 * Shows analog input settings for three inputs as WPF controls held in seven collections, lets the
 * user edit local copies of drive parameters, and writes the changes to the drive on OK.
 * Initialize reads the dialog configuration and the three standard analog input definitions, then
 * loads each parameter from the drive's parameter source. Writable parameters are wrapped in a
 * cache, so edits stay local until ApplyAnalogInputSettings. When a list selection that has
 * dependent parameters changes, the other controls in the same group are refreshed and locked.
 * Dispose walks the same collections to release parameters and remove event handlers.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls;
using Core.UserControls.Dialogs;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ConfigurationParameterControl = DCS880_Assistant.View.Components.ConfigurationParameter;

namespace DCS880_Assistant.ViewModel.Subdialogs
{
    public class AISettings : SubdialogViewModel
    {
        public AISettings(AssistantViewModel assistant) : base(assistant)
        {
            AnalogInput1 = new ObservableCollection<Control>();
            AI1ActualValue = new ObservableCollection<Control>();
            AnalogInput2 = new ObservableCollection<Control>();
            AI2ActualValue = new ObservableCollection<Control>();
            AI3AttachedParameter = new ObservableCollection<Control>();
            AnalogInput3 = new ObservableCollection<Control>();
            AI3ActualValue = new ObservableCollection<Control>();
            // The array keeps the seven collection instances created above. Dispose,
            // ApplyAnalogInputSettings and GetAnalogInput all go through it, so its order is the
            // order in which parameters are applied.
            _allAnalogInputs = new[] { AnalogInput1, AI1ActualValue, AnalogInput2, AI2ActualValue, AI3AttachedParameter, AnalogInput3, AI3ActualValue };
            // OK writes the cached edits and then leaves the page, while Cancel leaves without
            // writing, so the cached edits are simply dropped.
            NavigationCommands = new SubdialogNavigationCommands
            {
                Cancel = new DelegateCommand(ExitPage),
                OK = new DelegateCommand(ApplyAnalogInputSettings),
                ShowHelp = new DelegateCommand(ShowHelp)
            };
        }

        private readonly ObservableCollection<Control>[] _allAnalogInputs;

        public ObservableCollection<Control> AI1ActualValue { get; set; }
        public ObservableCollection<Control> AI2ActualValue { get; set; }
        public ObservableCollection<Control> AI3ActualValue { get; set; }
        public ObservableCollection<Control> AI3AttachedParameter { get; set; }
        public ObservableCollection<Control> AnalogInput1 { get; set; }
        public ObservableCollection<Control> AnalogInput2 { get; set; }
        public ObservableCollection<Control> AnalogInput3 { get; set; }

        public override void Dispose(Guid windowId)
        {
            // The collections are first flattened into one list, so the loop below handles every
            // control from all seven groups in a single pass.
            List<Control> list = new List<Control>();

            foreach (ObservableCollection<Control> value in _allAnalogInputs)
                list.AddRange(value);

            foreach (Control control in list)
            {
                // A control is checked both for an IOParameter data context and for the list
                // control type, so one control can be both disposed and unsubscribed.
                if (control.DataContext is IOParameter parameter)
                    parameter.Dispose();

                // This removes the handler that CreateParameterUiComponent attached, so the dialog
                // no longer receives selection events from these controls.
                if (control is ConfigurationParameterControl option)
                    option.ValueSelected -= ConfigurationValueChanged;
            }

            base.Dispose(windowId);
        }

        public override void Initialize()
        {
            InitializeAnalogInputs();
        }

        /// <summary>
        /// Loads the view model for one configured parameter and throws, naming group.index, if
        /// none is returned. Writable parameters get a clone whose Parameter is wrapped in
        /// CachedDriveParameter, and read-only ones keep the loaded view model. TextList parameters
        /// become list controls limited to the configured visible items, and all other types become
        /// general controls with limits hidden.
        /// </summary>
        private Control CreateParameterUiComponent(IDriveParameterSource source, DCS880Parameter parameter)
        {
            ParameterViewModel viewModel = LoadParameter(source, parameter);
            if (viewModel == null)
                throw new Exception($"Failed to load viewmodel for parameter {parameter.Group}.{parameter.Index}");

            if (!viewModel.IsReadOnly)
            {
                // The cache wrapper is set on a copy, not on the instance that LoadParameter
                // returned.
                viewModel = Clone(viewModel);
                viewModel.Parameter = new CachedDriveParameter(viewModel.Parameter);
            }

            if (viewModel.Parameter.Type == DriveParameterType.TextList)
            {
                FilteredValueList valueList = new FilteredValueList(viewModel.ValueList, parameter.VisibleSelectionListItems);
                ConfigurationParameterControl option = new ConfigurationParameterControl(new ConfigurationParameter(viewModel, valueList, parameter.AllowArbitraryValues, parameter.HasDependentParameters), nameof(AISettings));

                option.Compact(false);
                // This subscription is the one removed again in Dispose.
                option.ValueSelected += ConfigurationValueChanged;
                return option;
            }

            GeneralParameter general = new GeneralParameter(viewModel, nameof(AISettings));
            general.ShowLimits = false;
            return general;
        }

        /// <summary>
        /// Returns the first of the seven collections that contains the control, or null if none
        /// does.
        /// </summary>
        private ObservableCollection<Control> GetAnalogInput(Control control)
        {
            return _allAnalogInputs.FirstOrDefault((list) => list.Contains(control));
        }
        private void InitializeAnalogInputs()
        {
            // Every section is checked before anything is built, so a failed check throws while
            // all collections are still empty.
            AnalogInputs settings = Assistant.Config.Parameters.Dialogs.AISettings;
            StandardIO info = Assistant.Config.Parameters.StandardIO;

            if (settings.AI1 == null)
                throw new Exception("No data available for AI1 settings.");

            if (settings.AI1ActualValue == null)
                throw new Exception("No data available for AI1 [actual value] settings.");

            if (settings.AI2 == null)
                throw new Exception("No data available for AI2 settings.");

            if (settings.AI2ActualValue == null)
                throw new Exception("No data available for AI2 [actual value] settings.");

            if (settings.AI3 == null)
                throw new Exception("No data available for AI3 settings.");

            if (settings.AI3ActualValue == null)
                throw new Exception("No data available for AI3 [actual value] settings.");

            if (info.StandardAnalogInputs == null)
                throw new Exception("No data available for analog input parameters.");

            // Exactly three standard analog inputs are required, because indices 0, 1 and 2 are
            // read below.
            if (info.StandardAnalogInputs.Count != 3)
                throw new Exception("Invalid data for analog input parameters.");

            IUiDrive drive = Assistant.Drive;
            // One parameter source for the current drive's channel and node serves all controls
            // built here.
            IDriveParameterSource parameterSource = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);
            AnalogInputAttachedParameter attachedParameter;
            DCS880IOParameter paramater;

            // Each input's attached-parameter control is added first, aligned to the right, ahead
            // of that input's configured parameters.
            paramater = info.StandardAnalogInputs[0];
            attachedParameter = new AnalogInputAttachedParameter(LoadParameter(parameterSource, paramater))
            {
                HorizontalAlignment = HorizontalAlignment.Right
            };

            AnalogInput1.Add(attachedParameter);

            foreach (DCS880Parameter item in settings.AI1)
                AnalogInput1.Add(CreateParameterUiComponent(parameterSource, item));

            foreach (DCS880Parameter item in settings.AI1ActualValue)
                AI1ActualValue.Add(CreateParameterUiComponent(parameterSource, item));

            paramater = info.StandardAnalogInputs[1];
            attachedParameter = new AnalogInputAttachedParameter(LoadParameter(parameterSource, paramater))
            {
                HorizontalAlignment = HorizontalAlignment.Right
            };
            AnalogInput2.Add(attachedParameter);

            foreach (DCS880Parameter item in settings.AI2)
                AnalogInput2.Add(CreateParameterUiComponent(parameterSource, item));

            foreach (DCS880Parameter item in settings.AI2ActualValue)
                AI2ActualValue.Add(CreateParameterUiComponent(parameterSource, item));

            paramater = info.StandardAnalogInputs[2];
            attachedParameter = new AnalogInputAttachedParameter(LoadParameter(parameterSource, paramater))
            {
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // For the third input, the attached-parameter control goes into its own collection
            // instead of AnalogInput3. Because of that, GetAnalogInput returns a different group
            // for it than for the AI3 parameters.
            AI3AttachedParameter.Add(attachedParameter);

            foreach (DCS880Parameter item in settings.AI3)
                AnalogInput3.Add(CreateParameterUiComponent(parameterSource, item));

            foreach (DCS880Parameter item in settings.AI3ActualValue)
                AI3ActualValue.Add(CreateParameterUiComponent(parameterSource, item));
        }
        /// <summary>
        /// Finds the view model either directly from the data context or through a
        /// ConfigurationParameter, and returns if neither is present or the parameter is not
        /// cached. If the parameter has pending edits, it reloads the value and raises Value. In
        /// every case that reaches the end, it locks the parameter and raises IsLocked so the view
        /// updates.
        /// </summary>
        private void RefreshUiComponent(Control control)
        {
            ParameterViewModel vm = control.DataContext as ParameterViewModel;
            CachedDriveParameter parameter;

            if (vm == null)
            {
                ConfigurationParameter option = control.DataContext as ConfigurationParameter;

                if (option == null)
                    return;

                vm = option.Parameter;
            }

            parameter = vm.Parameter as CachedDriveParameter;

            if (parameter == null)
                return;

            if (parameter.IsChanged)
            {
                parameter.RefreshValue();
                vm.OnPropertyChanged("Value");
            }

            parameter.IsLocked = true;
            vm.OnPropertyChanged("IsLocked");
        }
        /// <summary>
        /// Does nothing unless the selected parameter actually changed and is marked as having
        /// dependent parameters. Otherwise it refreshes and locks every other control in the same
        /// group, then shows an OK-only message.
        /// </summary>
        private void ConfigurationValueChanged(object sender, ListParameterValueSelectedEventArgs e)
        {
            ConfigurationParameterControl control = (ConfigurationParameterControl)sender;
            ConfigurationParameter config = (ConfigurationParameter)control.DataContext;
            CachedDriveParameter parameter = (CachedDriveParameter)config.Parameter.Parameter;

            if (!parameter.IsChanged)
                return;

            if (!config.HasDependentParameters)
                return;

            foreach (Control item in GetAnalogInput(control))
            {
                // The control that raised the event is skipped, so its new selection is not
                // reloaded or locked here.
                if (item == control)
                    continue;

                RefreshUiComponent(item);
            }

            TorvimexMessageBox msgBox = new TorvimexMessageBox();

            // Both message lines are localized texts looked up under the Messages section.
            msgBox.MessageText = FactoryInstanceContainer.Localization.Translate(new string[] { "Messages", "UnsavedValueChangeMessage1" });
            msgBox.MessageText2 = FactoryInstanceContainer.Localization.Translate(new string[] { "Messages", "UnsavedValueChangeMessage3" });
            msgBox.DialogHeight = 200;
            msgBox.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
            msgBox.ShowDialog();
        }

        private void ExitPage()
        {
            Assistant.GotoPage(2);
        }
        /// <summary>
        /// Flattens all collections in array order and fetches the current drive's parameter
        /// source. It then applies every cached parameter that has changes. Controls with neither
        /// data context type are handled as attached-parameter controls: their edited attached
        /// parameters are saved against the input id, together with the original list.
        /// </summary>
        private void ApplyAnalogInputSettings()
        {
            List<Control> parameters = new List<Control>();
            IDriveParameterSource source;

            foreach (ObservableCollection<Control> item in _allAnalogInputs)
                parameters.AddRange(item);

            IUiDrive drive = Assistant.Drive;
            source = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);

            foreach (Control control in parameters)
            {
                ParameterViewModel vm = control.DataContext as ParameterViewModel;
                CachedDriveParameter parameter;
                ConfigurationParameter config;

                if (vm == null)
                {
                    config = control.DataContext as ConfigurationParameter;

                    if (config == null)
                    {
                        // Any control that reaches this point is treated as an
                        // AnalogInputAttachedParameter.
                        AnalogInputAttachedParameter options = control as AnalogInputAttachedParameter;

                        if (options.HasChangedAttachedParameters)
                            SaveAttachedParameterChanges(source, options.Input.Id, options.Input.AttachedParameters, options.AttachedParameters);

                        continue;
                    }

                    vm = config.Parameter;
                }

                parameter = vm.Parameter as CachedDriveParameter;

                // Read-only parameters were never wrapped in the cache, so they fall out here and
                // nothing is written for them.
                if (parameter == null)
                    continue;

                // Only parameters with pending edits are written, so unchanged ones cause no
                // writes to the drive.
                if (parameter.IsChanged)
                    parameter.ApplyChanges();
            }

            // The page is left after every control has been processed.
            ExitPage();
        }

        private void ShowHelp()
        {
            // Help is opened with this dialog's class name.
            AssistantExtensions.ShowHelp(nameof(AISettings), null);
        }
    }
}
