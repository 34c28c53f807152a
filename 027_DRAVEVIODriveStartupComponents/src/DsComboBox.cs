/*
 * Shows a drop-down list whose items come from the config's translated possible values, and reads
 * and writes its selection as the string Value of the chosen EnumValue. Items are rebuilt on
 * initialization and on language refresh, and each rebuild tries to keep the previous selection by
 * index, by value and name, or from the configuration entry named by DataBinding. A value missing
 * from the list is still shown by adding one placeholder item, kept in _config and dropped on
 * Hide. SelectedValueChanged raises OnValueChanged only while the control is displayed. Rebuilds
 * and programmatic selections detach that handler so they do not report a user change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Components
{
    [ReportElement("Line")]
    [ReportParentElement("Paragraph")]
    [ComponentConfigurator(typeof(DsComboBoxConfigurator))]
    public class DsComboBox : DsLabeledComponent<ComboBoxParameterControl, DsComboBoxConfig>
    {
        private const string ConfigPackageTranslationId = "";

        /// <summary>
        /// The single placeholder item added for a value that is not among the possible values; it
        /// is replaced rather than accumulated, and is null when none is shown.
        /// </summary>
        private EnumValue _config;

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // Read and ReadOnce modes override any request to enable, so the control stays
                // disabled even when a caller sets true.
                if (Enabled && (Config.Mode == ControlMode.Read || Config.Mode == ControlMode.ReadOnce))
                {
                    base.Enabled = false;
                }
            }
        }

        public override string Value
        {
            get
            {
                if (!IsControlCreated)
                {
                    // Before the control exists there is no selection to read, so the stored
                    // config value is returned instead.
                    return (string)GetConfigValue();
                }
                var selectedItem = InnerComboBox.SelectedItem as EnumValue;
                return selectedItem == null ? string.Empty : (string)selectedItem.Value;
            }
            set
            {
                var found = false;
                foreach (EnumValue item in InnerComboBox.Items)
                {
                    if (ValueUtils.CompareValues((string)item.Value, value, false))
                    {
                        InnerComboBox.SelectedItem = item;
                        found = true;
                        break;
                    }
                }
                // An empty or null value that matches nothing leaves the selection untouched
                // instead of creating an empty placeholder.
                if (found || string.IsNullOrEmpty(value))
                {
                    return;
                }
                // The handler is detached so that inserting the placeholder does not fire
                // ValueChanged; for example, setting "X" when only "A" and "B" exist adds an item
                // with name and value "X" and selects it quietly.
                InnerComboBox.SelectedValueChanged -= Control_SelectedValueChanged;
                if (_config != null)
                {
                    InnerComboBox.Items.Remove(_config);
                }
                _config = new EnumValue(value, value);
                InnerComboBox.Items.Add(_config);
                InnerComboBox.SelectedItem = _config;
                InnerComboBox.SelectedValueChanged += Control_SelectedValueChanged;
            }
        }

        private DRAVEVIO.DriveStartup.Forms.ComboBox InnerComboBox
        {
            get
            {
                return InnerControl.InnerControl;
            }
        }

        public override void Display()
        {
            base.Display();
            // Removing before adding keeps exactly one subscription, even if Display runs several
            // times.
            InnerComboBox.SelectedValueChanged -= Control_SelectedValueChanged;
            InnerComboBox.SelectedValueChanged += Control_SelectedValueChanged;
        }

        public override void Hide()
        {
            if (IsControlCreated)
            {
                InnerComboBox.SelectedValueChanged -= Control_SelectedValueChanged;
            }
            // Forgetting the placeholder means the next rebuild will not try to reuse an item that
            // was cleared with the old list.
            _config = null;
            base.Hide();
        }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            // Without a created control or translated values there are no items to rebuild, so
            // only the base texts change.
            if (InnerControl == null || !IsControlCreated || Config.TranslatedPossibleValues.Value == null)
            {
                return;
            }

            InnerControl.DefaultValue = (string)Config.TranslatedDefaultValue;
            Control.Tooltip = TranslatedDescription;

            // Index and value are captured before FillItems clears the list, because clearing
            // loses the selection.
            var selectedIndex = InnerComboBox.SelectedIndex;
            var val = string.Empty;
            if (InnerComboBox.SelectedItem != null)
            {
                val = (string)((EnumValue)InnerComboBox.SelectedItem).Value;
            }

            InnerComboBox.SelectedValueChanged -= Control_SelectedValueChanged;
            // Passing false avoids jumping to the first item, so RestoreSelection decides what is
            // selected.
            FillItems(Config.TranslatedPossibleValues.Value, false);
            if (InnerComboBox.Items.Count > 0)
            {
                RestoreSelection(val, selectedIndex);
            }
            InnerComboBox.SelectedValueChanged += Control_SelectedValueChanged;
        }

        public override string TranslatedValueMeaningBuilder(string val)
        {
            return Config != null
                ? BuildMeaning(val, Config.TranslatedPossibleValues)
                : base.ValueMeaningBuilder(val);
        }

        public override string ValueMeaningBuilder(string val)
        {
            return Config != null
                ? BuildMeaning(val, Config.PossibleValues)
                : base.ValueMeaningBuilder(val);
        }

        protected override void AdjustControlWidth()
        {
            // A null ControlWidth keeps the current width.
            InnerComboBox.Width = Config.ControlWidth ?? InnerComboBox.Width;
        }

        protected override void InitializeControl()
        {
            base.InitializeControl();

            // Only an unset width is computed, as label plus inner control plus comments panel, so
            // a configured width is kept.
            if (!Config.Width.HasValue)
            {
                Config.Width = Control.LabelWidth + InnerControl.Width + Control.commentsPannel.Width;
            }

            // DropDownList stops free typing, so the selection can come only from the items,
            // including the placeholder.
            InnerComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            RefreshItems(true);
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            InnerControl.DefaultValue = (string)Config.TranslatedDefaultValue;
            InnerControl.Min = string.Empty;
            InnerControl.Max = string.Empty;
            InnerControl.Unit = string.Empty;
            // IsEditable reads Enabled first, so a component that is already disabled stays
            // disabled here.
            Enabled = IsEditable();
            RefreshItems(true);
        }

        private void Control_SelectedValueChanged(object sender, EventArgs e)
        {
            OnValueChanged(EventArgs.Empty);
        }

        private void RefreshItems(bool selectFirst)
        {
            if (Config.TranslatedPossibleValues.Value == null)
            {
                return;
            }
            // Both sides are sorted by Name so that the same items in a different order do not
            // cause a rebuild.
            var currentItems = InnerComboBox.Items.OfType<EnumValue>().OrderBy(x => x.Name);
            var possibleValues = Config.TranslatedPossibleValues.Value.OfType<EnumValue>().OrderBy(x => x.Name);
            if (currentItems.SequenceEqual(possibleValues))
            {
                return;
            }

            InnerComboBox.SelectedValueChanged -= Control_SelectedValueChanged;

            var selectedIndex = InnerComboBox.SelectedIndex;
            var selectedValue = string.Empty;
            var selectedName = string.Empty;
            if (InnerComboBox.SelectedItem != null)
            {
                selectedValue = (string)((EnumValue)InnerComboBox.SelectedItem).Value;
                selectedName = (string)((EnumValue)InnerComboBox.SelectedItem).Name;
            }

            FillItems(Config.TranslatedPossibleValues.Value, selectFirst);

            // A previous selection is restored only when it had both a value and a name; otherwise
            // the configuration entry decides.
            if (InnerComboBox.Items.Count > 0 && !string.IsNullOrWhiteSpace(selectedValue) && !string.IsNullOrWhiteSpace(selectedName))
            {
                SelectPrevious(selectedValue, selectedIndex, selectedName);
            }
            else
            {
                SetFromPackage();
            }

            // The handler is attached again only while displayed; otherwise Display will attach it
            // later.
            if (IsDisplayed)
            {
                InnerComboBox.SelectedValueChanged += Control_SelectedValueChanged;
            }
        }

        private void SetFromPackage()
        {
            if (InnerComboBox.Items.Count <= 0)
            {
                return;
            }

            // Without a binding, or when the configuration has no entry for it, the selection made
            // by FillItems stays.
            if (string.IsNullOrWhiteSpace(Config.DataBinding))
            {
                return;
            }

            if (!Configuration.Contains(Config.DataBinding))
            {
                return;
            }

            try
            {
                var package = (string)Configuration[Config.DataBinding].Value;
                // The first item whose value equals the configuration value exactly
                // (case-sensitive) wins; no match leaves the selection unchanged.
                foreach (var item in InnerComboBox.Items)
                {
                    var enumValue = item as EnumValue;
                    if (enumValue != null && string.Equals((string)enumValue.Value, package))
                    {
                        InnerComboBox.SelectedItem = item;
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void FillItems(IList possibleValues, bool selectFirst)
        {
            if (!IsControlCreated || possibleValues == null)
            {
                return;
            }

            InnerComboBox.Items.Clear();
            // Non-EnumValue entries in the source list are skipped.
            InnerComboBox.Items.AddRange(possibleValues.OfType<EnumValue>().ToArray());

            if (Config.AllowUnknown)
            {
                // The Unknown entry is always appended after the possible values, so it is last in
                // the list.
                InnerComboBox.Items.Add(EnumValue.Unknown);
            }

            if (selectFirst && InnerComboBox.Items.Count > 0)
            {
                // With selectFirst the first possible value is chosen, or Unknown if it is the
                // only item.
                InnerComboBox.SelectedIndex = 0;
            }
        }

        private bool IsEditable()
        {
            return Enabled && Config.Mode != ControlMode.Read && Config.Mode != ControlMode.ReadOnce;
        }

        private EnumValue ByValueOf(string val, CollectionDynamicProperty<List<EnumValue>> possibleValues)
        {
            if (string.IsNullOrWhiteSpace(val) || possibleValues == null || !possibleValues.HasValue)
            {
                return null;
            }

            // Matching uses an exact string comparison of values; the first match wins.
            return possibleValues.Value.FirstOrDefault(v => (string)v.Value == val);
        }

        private void SelectPrevious(string selectedValue, int selectedIndex, string selectedName)
        {
            // A fast path: if the item at the old index still has the same value and name, it is
            // reselected by index. For example, index 2 holding "B"/"Beta" both before and after
            // the rebuild.
            if (InnerComboBox.Items.Count > selectedIndex)
            {
                var item = InnerComboBox.Items[selectedIndex] as EnumValue;
                if (item != null && string.Equals((string)item.Value, selectedValue) && string.Equals((string)item.Name, selectedName))
                {
                    InnerComboBox.SelectedIndex = selectedIndex;
                    return;
                }
            }

            // Otherwise the list is searched, so a moved item is still found; if nothing matches,
            // the selection from FillItems remains.
            SelectByValueAndName(selectedValue, selectedName);
        }

        private void SelectByValueAndName(string selectedValue, string selectedName)
        {
            foreach (var item in InnerComboBox.Items)
            {
                var enumValue = item as EnumValue;
                if (enumValue == null)
                {
                    continue;
                }
                if (string.Equals((string)enumValue.Value, selectedValue) && string.Equals((string)enumValue.Name, selectedName))
                {
                    InnerComboBox.SelectedItem = item;
                    return;
                }
            }
        }

        private void RestoreSelection(string selectedValue, int selectedIndex)
        {
            // When the kept value matches a config-package translation id entry and no
            // ConfigurationItem is attached, the translated default is selected instead; if no
            // item has that default value, the selection is cleared.
            if (Config.ConfigpkgTranslations.Any(t => string.Equals(t.TranslationId, ConfigPackageTranslationId) && string.Equals(t.Value, selectedValue))
                && ConfigurationItem == null)
            {
                var defaultValue = (string)Config.TranslatedDefaultValue;
                InnerComboBox.SelectedItem = InnerComboBox.Items.OfType<EnumValue>().FirstOrDefault(v => string.Equals((string)v.Value, defaultValue));
                return;
            }

            // Restoring by position keeps the same choice in the new language, because the
            // translated lists line up index by index. An index of -1 also passes this test and
            // clears the selection.
            if (InnerComboBox.Items.Count > selectedIndex)
            {
                InnerComboBox.SelectedIndex = selectedIndex;
                return;
            }

            // If the placeholder is still in the list it is already in place, so no second one is
            // added.
            if (_config != null && InnerComboBox.Items.Contains(_config))
            {
                return;
            }

            // When the old index is beyond the new list, the old value is kept visible as a
            // placeholder whose name and value are the same.
            _config = new EnumValue(selectedValue, selectedValue);
            InnerComboBox.Items.Add(_config);
            InnerComboBox.SelectedItem = _config;
        }

        private string BuildMeaning(string val, CollectionDynamicProperty<List<EnumValue>> possibleValues)
        {
            if (Config != null)
            {
                var enumValue = ByValueOf(val, possibleValues);
                if (enumValue != null)
                {
                    // A matching possible value is described by its own ToString; an unknown or
                    // blank value falls back to the base description.
                    return enumValue.ToString();
                }
            }

            return base.ValueMeaningBuilder(val);
        }
    }
}
