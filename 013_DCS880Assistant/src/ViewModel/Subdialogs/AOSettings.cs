using System;
using DCS880_Assistant.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;
using Microsoft.Practices.Prism.Commands;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using ConfigurationParameterControl = DCS880_Assistant.View.Components.ConfigurationParameter;

namespace DCS880_Assistant.ViewModel.Subdialogs
{
    /// <summary>
    /// Subdialog to set the analog output parameters
    /// </summary>
    public class AOSettings : SubdialogViewModel
    {
        public AOSettings(AssistantViewModel assistant) : base(assistant)
        {
            AO1Source = new ObservableCollection<Control>();
            AO1Misc = new ObservableCollection<Control>();
            AO1ActualValue = new ObservableCollection<Control>();
            AO2Source = new ObservableCollection<Control>();
            AO2Misc = new ObservableCollection<Control>();
            AO2ActualValue = new ObservableCollection<Control>();
            _settingsList = new[]
            {
                new[] { AO1Source, AO1Misc, AO1ActualValue },
                new[] { AO2Source, AO2Misc, AO2ActualValue }
            };
            _settingsList2 = new[] { AO1Source, AO1Misc, AO1ActualValue, AO2Source, AO2Misc, AO2ActualValue };
            NavigationCommands = new SubdialogNavigationCommands
            {
                Cancel = new DelegateCommand(GotoPageTwo),
                OK = new DelegateCommand(ApplySettings),
                ShowHelp = new DelegateCommand(ShowHelp)
            };
        }

        #region privateclassvars
        /// <summary>
        /// Contains all settings controls, each row is a collection itself
        /// </summary>
        private readonly ObservableCollection<Control>[][] _settingsList;

        /// <summary>
        /// Contains all settings control collections
        /// </summary>
        private readonly ObservableCollection<Control>[] _settingsList2;

        /// <summary>
        /// The setting controls for Analog Output 1 Actual Value
        /// </summary>
        private ObservableCollection<Control> ao1ActualValue;

        /// <summary>
        /// The setting controls for Analog Output 1 Miscellaneous
        /// </summary>
        private ObservableCollection<Control> ao1Misc;

        /// <summary>
        /// The setting controls for Analog Output 1 Source
        /// </summary>
        private ObservableCollection<Control> ao1Source;

        /// <summary>
        /// The setting controls for Analog Output 2 Actual Value
        /// </summary>
        private ObservableCollection<Control> ao2ActualValue;

        /// <summary>
        /// The setting controls for Analog Output 2 Miscellaneous
        /// </summary>
        private ObservableCollection<Control> ao2Misc;

        /// <summary>
        /// The setting controls for Analog Output 2 Source
        /// </summary>
        private ObservableCollection<Control> ao2Source;

        /// <summary>
        /// True if the GenericParameter1 ComboBox was opened already
        /// </summary>
        private bool parameter1Opened;

        /// <summary>
        /// True if the GenericParameter2 ComboBox was opened already
        /// </summary>
        private bool parameter2Opened;

        #endregion privateclassvars

        #region classproperties

        /// <summary>
        /// The setting controls for Analog Output 1 Actual Value
        /// </summary>
        public ObservableCollection<Control> AO1ActualValue
        {
            get { return ao1ActualValue; }
            set { ao1ActualValue = value; }
        }

        /// <summary>
        /// The setting controls for Analog Output 1 Miscellaneous
        /// </summary>
        public ObservableCollection<Control> AO1Misc
        {
            get { return ao1Misc; }
            set { ao1Misc = value; }
        }

        /// <summary>
        /// The setting controls for Analog Output 1 Source
        /// </summary>
        public ObservableCollection<Control> AO1Source
        {
            get { return ao1Source; }
            set { ao1Source = value; }
        }

        /// <summary>
        /// The setting controls for Analog Output 2 Actual Value
        /// </summary>
        public ObservableCollection<Control> AO2ActualValue
        {
            get { return ao2ActualValue; }
            set { ao2ActualValue = value; }
        }

        /// <summary>
        /// The setting controls for Analog Output 2 Miscellaneous
        /// </summary>
        public ObservableCollection<Control> AO2Misc
        {
            get { return ao2Misc; }
            set { ao2Misc = value; }
        }

        /// <summary>
        /// The setting controls for Analog Output 2 Source
        /// </summary>
        public ObservableCollection<Control> AO2Source
        {
            get { return ao2Source; }
            set { ao2Source = value; }
        }

        /// <summary>
        /// True if the GenericParameter1 ComboBox was opened already
        /// </summary>
        private bool Parameter1Opened
        {
            get { return parameter1Opened; }
            set { parameter1Opened = value; }
        }

        /// <summary>
        /// True if the GenericParameter2 ComboBox was opened already
        /// </summary>
        private bool Parameter2Opened
        {
            get { return parameter2Opened; }
            set { parameter2Opened = value; }
        }

        #endregion classproperties

        #region publicclassmethods

        /// <summary>
        /// Unregister the event handlers
        /// </summary>
        /// <param name="windowId">Passed on to the base class</param>
        public override void Dispose(Guid windowId)
        {
            // Collects the controls from every settings collection so each event subscription made
            // during setup can be removed.
            var controls = new List<Control>();
            foreach (var collection in _settingsList2)
                controls.AddRange(collection);

            foreach (var control in controls)
            {
                var field = control as ConfigurationParameterControl;
                // Only source controls subscribed to ValueSelected. The drop-down handlers
                // attached to the combo boxes are not removed here.
                if (field != null)
                    field.ValueSelected -= ListParameterValueSelectedEventHandler;
            }

            base.Dispose(windowId);
        }

        /// <summary>
        /// Initialize logic is executed only once per lifetime cycle of this ViewModel. All stuff that needs to be
        /// set only once per lifetime cycle of this ViewModel goes here.
        /// </summary>
        public override void Initialize()
        {
            // Runs once per view model lifetime, so the controls are built only once.
            PopulateControls();
        }
        #endregion publicclassmethods

        #region privateclassmethods

        /// <summary>
        /// Shows the assistant page with index 2
        /// </summary>
        private void GotoPageTwo()
        {
            Assistant.GotoPage(2);
        }

        /// <summary>
        /// Retrieves the settings line containing the specified control
        /// </summary>
        /// <param name="control">The settings control</param>
        /// <returns>The settings line containing the control</returns>
        private ObservableCollection<Control>[] FindSettingsLine(Control control)
        {
            return _settingsList.FirstOrDefault(lines => lines.Any(line => line.Contains(control)));
        }

        /// <summary>
        /// Retrieves the settings collection containing the specified control
        /// </summary>
        /// <param name="control">The settings control</param>
        /// <returns>The settings collection containing the control</returns>
        private ObservableCollection<Control> FindSettingsCollection(Control control)
        {
            return _settingsList2.FirstOrDefault(line => line.Contains(control));
        }

        /// <summary>
        /// Setup settings controls
        /// </summary>
        private void PopulateControls()
        {
            AnalogOutputs analogOutputs = Assistant.Config.Parameters.Dialogs.AOSettings;

            // All six parameter lists must be configured. A missing one aborts setup with a single
            // shared error message.
            if (analogOutputs.AO1Source == null)
                throw new Exception(Language.strAOSetupError);
            if (analogOutputs.AO1Misc == null)
                throw new Exception(Language.strAOSetupError);
            if (analogOutputs.AO1ActualValue == null)
                throw new Exception(Language.strAOSetupError);
            if (analogOutputs.AO2Source == null)
                throw new Exception(Language.strAOSetupError);
            if (analogOutputs.AO2Misc == null)
                throw new Exception(Language.strAOSetupError);
            if (analogOutputs.AO2ActualValue == null)
                throw new Exception(Language.strAOSetupError);

            IUiDrive drive = Assistant.Drive;
            IDriveParameterSource parameterSource = Assistant.Server.GetParameterSource(drive.Channel, drive.DriveNode);

            // Source
            foreach (var par in analogOutputs.AO1Source)
            {
                var parameter = LoadParameter(parameterSource, par);

                // Any parameter that cannot be loaded aborts the whole setup, with its group and
                // index in the message.
                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));

                // Each parameter is cloned and wrapped in a CachedDriveParameter, so edits stay
                // local until ApplySettings writes them.
                parameter = Clone(parameter);

                parameter.Parameter = new CachedDriveParameter(parameter.Parameter);

                var valueList = parameter.ValueList;

                // Handle a potentially missing "Not Selected", which must be an unique value
                if (par.Group == 13 && par.Index == 12)
                {
                    // Appends a "Not Selected" entry whose value is one past the largest existing
                    // value, so it cannot collide with a real entry. Example: values {0, 3, 7}
                    // give 8. On an empty list the value is 0. The loop uses >= so an entry equal
                    // to the running maximum still pushes it up.
                    uint maxValue = 0;
                    foreach (var item in valueList)
                    {
                        if (item.Value >= maxValue)
                            maxValue = item.Value + 1;
                    }
                    // Inserted at index 0, so the drop-down handler treats SelectedIndex 0 as this
                    // entry.
                    valueList.Insert(0, new ValueListItem() { Name = Language.strNotSelected, Value = maxValue });
                }
                var visibleList = new FilteredValueList(valueList, par.VisibleSelectionListItems);

                var control = new ConfigurationParameterControl(new ConfigurationParameter(parameter, visibleList,
                    par.AllowArbitraryValues, par.HasDependentParameters), Language.strMissing);
                control.Compact(true);

                // Only the group 13 index 12 source opens the pointer editor when its drop-down
                // closes.
                if (par.Group == 13 && par.Index == 12)
                    control.ValueComboBox.DropDownClosed += ComboBoxGenericParameter1;

                control.ValueSelected += ListParameterValueSelectedEventHandler;
                AO1Source.Add(control);
            }

            // Misc
            foreach (var par in analogOutputs.AO1Misc)
            {
                var parameter = LoadParameter(parameterSource, par);

                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));

                parameter = Clone(parameter);

                parameter.Parameter = new CachedDriveParameter(parameter.Parameter);

                var control = new GeneralParameter(parameter, Language.strMissing);
                control.ShowLimits = false;
                AO1Misc.Add(control);
            }

            // Actual Value
            foreach (var par in analogOutputs.AO1ActualValue)
            {
                var parameter = LoadParameter(parameterSource, par);

                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));

                GeneralParameter control = new GeneralParameter(parameter, Language.strMissing);
                control.ShowLimits = false;
                AO1ActualValue.Add(control);
            }

            foreach (var par in analogOutputs.AO2Source)
            {
                var parameter = LoadParameter(parameterSource, par);

                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));
                parameter = Clone(parameter);

                parameter.Parameter = new CachedDriveParameter(parameter.Parameter);
                var valueList = parameter.ValueList;

                // Handle a potentially missing "Not Selected", which must be an unique value
                uint maxValue = 0;
                foreach (var item in valueList)
                {
                    if (item.Value >= maxValue)
                        maxValue = item.Value + 1;
                }
                valueList.Insert(0, new ValueListItem() { Name = Language.strNotSelected, Value = maxValue });

                var visibleList = new FilteredValueList(valueList, par.VisibleSelectionListItems);

                var control = new ConfigurationParameterControl(new ConfigurationParameter(parameter, visibleList,
                    par.AllowArbitraryValues, par.HasDependentParameters), Language.strMissing);
                control.Compact(true);

                control.ValueSelected += ListParameterValueSelectedEventHandler;
                control.ValueComboBox.DropDownClosed += ComboBoxGenericParameter2;
                AO2Source.Add(control);
            }

            foreach (var par in analogOutputs.AO2Misc)
            {
                var parameter = LoadParameter(parameterSource, par);

                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));

                parameter = Clone(parameter);

                parameter.Parameter = new CachedDriveParameter(parameter.Parameter);
                var control = new GeneralParameter(parameter, Language.strMissing);
                control.ShowLimits = false;
                AO2Misc.Add(control);
            }

            foreach (var par in analogOutputs.AO2ActualValue)
            {
                var parameter = LoadParameter(parameterSource, par);

                if (parameter == null)
                    throw new Exception(string.Format(Language.strCannotLoadParameter, par.Group, par.Index));

                var control = new GeneralParameter(parameter, Language.strMissing);
                control.ShowLimits = false;
                AO2ActualValue.Add(control);
            }
        }

        /// <summary>
        /// Discards pending changes of the parameter shown by the control and locks it
        /// </summary>
        /// <param name="control">The settings control</param>
        private void RefreshParameter(Control control)
        {
            // Source controls bind a ConfigurationParameter and the other controls bind a
            // ParameterViewModel directly. The fallback covers the former.
            var vm = control.DataContext as ParameterViewModel;

            if (vm == null)
            {
                vm = ((ConfigurationParameter)control.DataContext).Parameter;
            }

            var cachedParameter = vm.Parameter as CachedDriveParameter;
            // Actual-value controls wrap the loaded parameter without a CachedDriveParameter, so
            // they are skipped here.
            if (cachedParameter == null)
                return;

            if (cachedParameter.IsChanged)
            {
                // Discards the pending edit and reloads the value, because the drive may change
                // dependent parameters after a source change.
                cachedParameter.RefreshValue();
                vm.OnPropertyChanged("Parameter.Value");
            }

            // Locks the parameter after refreshing it. The empty property name tells bindings that
            // all properties changed.
            cachedParameter.IsLocked = true;
            vm.OnPropertyChanged(string.Empty);
        }

        private void ComboBoxGenericParameter1(object sender, EventArgs e)
        {
            var tag = (ComboBox)sender;

            // Only index 0, the entry inserted during setup, opens the pointer editor. Any other
            // choice is handled by the value-selected handler.
            if (tag.SelectedIndex != 0)
                return;

            // Reads the first AO1 source control, which assumes the configured group 13 index 12
            // parameter is the first entry in AO1Source.
            var parameterViewModel = ((ConfigurationParameter)AO1Source[0].DataContext).Parameter;
            // The pointer editor works on a clone, so the edited value reaches the combo box only
            // through the Text assignment below.
            var editedParameter = Clone(parameterViewModel);

            new PointerEditorViewModel(editedParameter).ShowBitPointerEditorDialog(Helpers.MainWindow);

            tag.Text = editedParameter.Value;

            // Dependent values are refreshed only when the cached parameter holds an unapplied
            // change.
            if (!((CachedDriveParameter)parameterViewModel.Parameter).IsChanged)
                return;

            // The notice and the refresh of dependent values run at most once per dialog lifetime
            // for AO1. Later changes return here without refreshing.
            if (Parameter1Opened)
                return;

            Parameter1Opened = true;
            PopupMsgAfterwrite();
            // Assumes AO1Source holds at least two controls. The second is refreshed along with
            // every AO1 miscellaneous control.
            RefreshParameter(AO1Source[1]);

            foreach (var item in AO1Misc)
            {
                RefreshParameter(item);
            }
        }

        private void ComboBoxGenericParameter2(object sender, EventArgs e)
        {
            var tag = (ComboBox)sender;

            if (tag.SelectedIndex != 0)
                return;

            // Uses the AO2 source control whose combo box raised the event.
            var sourceControl = AO2Source.OfType<ConfigurationParameterControl>().First(c => ReferenceEquals(c.ValueComboBox, tag));
            var parameterViewModel = ((ConfigurationParameter)sourceControl.DataContext).Parameter;
            var editedParameter = Clone(parameterViewModel);

            new PointerEditorViewModel(editedParameter).ShowBitPointerEditorDialog(Helpers.MainWindow);

            tag.Text = editedParameter.Value;

            if (!((CachedDriveParameter)parameterViewModel.Parameter).IsChanged)
                return;

            // Same once-per-lifetime guard as for AO1. Here only the AO2 miscellaneous controls
            // are refreshed, not a second source control.
            if (Parameter2Opened)
                return;

            Parameter2Opened = true;
            PopupMsgAfterwrite();

            foreach (var item in AO2Misc)
            {
                RefreshParameter(item);
            }
        }

        /// <summary>
        /// Process selection changed events.
        /// </summary>
        /// <param name="sender">The settings control whose value was selected</param>
        /// <param name="e">The parameter selection event arguments</param>
        private void ListParameterValueSelectedEventHandler(object sender, ListParameterValueSelectedEventArgs e)
        {
            var tag = (ConfigurationParameterControl)sender;
            var configurationParameter = (ConfigurationParameter)tag.DataContext;

            // Ignores selections that leave the cached value unchanged, and parameters not marked
            // as having dependents.
            if (!((CachedDriveParameter)configurationParameter.Parameter.Parameter).IsChanged)
                return;

            if (!configurationParameter.HasDependentParameters)
                return;

            // Retrieve the setting line containing the modified parameter
            var settingsLine = FindSettingsLine(tag);

            for (var i = 0; i < settingsLine.Length; i++)
            {
                foreach (var control in settingsLine[i])
                {
                    // Skips the control that raised the event so its new, unapplied selection is
                    // not discarded.
                    if (control == tag)
                        continue;

                    RefreshParameter(control);
                }
            }

            PopupMsgAfterwrite();
        }

        /// <summary>
        /// Writes all modified parameters to the drive
        /// </summary>
        private void ApplySettings()
        {
            var controls = new List<Control>();
            foreach (var collection in _settingsList2)
                controls.AddRange(collection);

            foreach (var control in controls)
            {
                var vm = control.DataContext as ParameterViewModel;
                if (vm == null)
                    vm = ((ConfigurationParameter)control.DataContext).Parameter;

                var cachedParameter = vm.Parameter as CachedDriveParameter;
                // Writes only cached parameters with pending changes. Unchanged and uncached
                // parameters are never written.
                if (cachedParameter == null || !cachedParameter.IsChanged)
                    continue;

                cachedParameter.ApplyChanges();
            }

            // Switches to page 2 after all writes have been issued.
            GotoPageTwo();
        }

        private void ShowHelp()
        {
            AssistantExtensions.ShowHelp(Language.strMissing, null);
        }

        /// <summary>
        /// Informs the user about the modified analog output settings
        /// </summary>
        private void PopupMsgAfterwrite()
        {
            var torvimexMessageBoxDialog = new TorvimexMessageBox()
            {
                MessageText = FactoryInstanceContainer.Localization.Translate(new string[] { Language.strInfo, "strAOAngeschlossen" }),
                MessageText2 = FactoryInstanceContainer.Localization.Translate(new string[] { Language.strInfo, "strAOSchreibfehler" })
            };

            torvimexMessageBoxDialog.DialogHeight = 200;
            torvimexMessageBoxDialog.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
            torvimexMessageBoxDialog.ShowDialog();
        }
        #endregion privateclassmethods
    }
}
