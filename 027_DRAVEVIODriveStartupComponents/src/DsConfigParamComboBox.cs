/*
 * A labeled drop-down whose choices come from the ConfigurationOption whose identifier equals the
 * config's TabName. Connect resolves an InvparamLoader and copies that option's possible values,
 * default and identifier into the config. It then passes the component to its configurator for
 * translations. Once the control exists, the list is filled from PossibleValues, optionally
 * followed by Unknown, and the first entry is selected. On apply, the selected item is written to
 * the configuration item's ValueMeaning and the matching option is passed to the configuration for
 * processing.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.Components.Configurators;
    using DRAVEVIO.DriveStartup.Configuration.Invparam;
    using DRAVEVIO.DriveStartup.Controls;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Services.Api.Configuration;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;

    /// <summary>
    /// Drop-down list with parameter values
    /// </summary>
    [ComponentConfigurator(typeof(DsConfigParamComboBoxConfigurator))]
    [ReportElement("Line")]
    [ReportParentElement("Paragraph")]
    public class DsConfigParamComboBox : DsLabeledComponent<ConfigParamComboBoxControl, DsConfigParamComboBoxConfig>
    {
        /// <summary>
        /// Assigned only in Connect outside design mode. Reloading returns early while it is null,
        /// but ApplyConfigurationOptions reads it directly, so RunOnApplyActions needs Connect to
        /// have run first.
        /// </summary>
        private InvparamLoader invparamLoader;

        public override string DisplayName
        {
            get
            {
                // Prefixes the tab name, so TabName "T1" with base name "Speed" reads "T1:Speed".
                // The setter stores the unprefixed value, so each read adds the prefix again.
                return string.Format("{0}:{1}", this.Config.TabName, base.DisplayName);
            }

            set
            {
                base.DisplayName = value;
            }
        }

        public override string TranslatedDisplayName
        {
            get
            {
                return string.Format("{0}:{1}", this.Config.TabName, base.TranslatedDisplayName);
            }

            set
            {
                base.TranslatedDisplayName = value;
            }
        }

        public override string Value
        {
            get
            {
                // Before the control exists the value comes from the config. Afterwards it comes
                // from the selected EnumValue, or is empty when nothing is selected.
                if (this.IsControlCreated)
                {
                    var item = this.InnerComboBox.SelectedItem as EnumValue;
                    if (item != null)
                    {
                        return (string)item.Value;
                    }

                    return string.Empty;
                }
                else
                {
                    return (string)this.GetConfigValue();
                }
            }

            set
            {
                if (this.IsControlCreated)
                {
                    // Items match by string comparison of their values. The loop does not break,
                    // so with duplicate values the last match stays selected. With no match, or
                    // before the control exists, the selection is unchanged.
                    foreach (EnumValue item in this.InnerComboBox.Items)
                    {
                        if ((string)item.Value != value)
                        {
                            continue;
                        }

                        this.InnerComboBox.SelectedItem = item;
                    }
                }
            }
        }

        private DRAVEVIO.DriveStartup.Forms.ComboBox InnerComboBox
        {
            get
            {
                // Null until the wrapped control has been created, which is why callers check it.
                return this.InnerControl?.InnerControl;
            }
        }

        /// <summary>
        /// Connects the component to the wizard context.
        /// </summary>
        /// <param name="context">The WizardContext.</param>
        public override void Connect(IWizardContext context)
        {
            base.Connect(context);
            // In design mode no services are resolved and the possible values keep their
            // configured state.
            if (this.IsDesignMode == true)
            {
                return;
            }

            this.invparamLoader = context.Resolve<InvparamLoader>();
            // The config's values are replaced before the configurator is handed this component.
            this.ReloadPossibleValuesConfiguration();
            // When no configurator is registered for this type, the error is only logged and no
            // translations are added.
            var configurator = context.Resolve<IWizardComponentConfiguratorProvider>().GetConfigurator(this.GetType());
            if (configurator != null)
            {
                ((DsConfigParamComboBoxConfigurator)configurator).AddEnglishTranslationsForPossibleValues(this);
            }
            else
            {
                m_loggerManager.LogError(this.GetType().ToString() + " Error in retrieving valid Configurator Object");
            }
        }

        public override bool IsWritingToProject()
        {
            return true;
        }

        /// <summary>
        /// Update all texts
        /// </summary>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (this.InnerControl != null)
            {
                // Skipped until the inner control exists.
                this.InnerControl.DefaultValue = this.TranslatedDefaultValue;
                this.Control.Tooltip = this.TranslatedDescription;
            }
        }

        public override bool RunOnApplyActions()
        {
            // The base result is returned unchanged. The value meaning is updated before the
            // option is processed.
            bool value = base.RunOnApplyActions();
            this.UpdateConfigurationItemValueMeaning();
            this.ApplyConfigurationOptions();
            return value;
        }

        public override string TranslatedValueMeaningBuilder(string val)
        {
            // The translated list is used here and the untranslated PossibleValues in
            // ValueMeaningBuilder.
            if (this.Config != null)
                return GetValueMeaning(val, Config.TranslatedPossibleValues);
            return base.ValueMeaningBuilder(val);
        }

        public override string ValueMeaningBuilder(string val)
        {
            if (this.Config != null)
                return GetValueMeaning(val, Config.PossibleValues);

            return base.ValueMeaningBuilder(val);
        }

        protected override void AdjustControlWidth()
        {
            // Without a configured width the control keeps its current width.
            this.InnerControl.InnerControl.Width = this.Config.ControlWidth.HasValue ? this.Config.ControlWidth.Value : this.InnerControl.InnerControl.Width;
        }

        protected override void InitializeControl()
        {
            base.InitializeControl();
            // DropDownList rules out typed text, so the value is always a listed item or empty.
            this.InnerControl.InnerControl.DropDownStyle = ComboBoxStyle.DropDownList;
            this.PopulateControlWithList(this.Config.PossibleValues.Value);
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            this.InnerControl.DefaultValue = this.Config.TranslatedDefaultValue;

            this.InnerControl.InnerControl.Width = this.Config.ControlWidth.HasValue ? this.Config.ControlWidth.Value : this.InnerControl.InnerControl.Width;

            this.Control.Label.Text = this.TranslatedDisplayName;

            // A list of choices has no range or unit, so these are cleared.
            this.InnerControl.Min = string.Empty;

            this.InnerControl.Max = string.Empty;

            this.InnerControl.Unit = string.Empty;
        }

        protected virtual void PopulateControlWithList(IList value)
        {
            // Nothing changes if the control does not exist yet or the list is null; existing
            // items are kept in that case.
            if (this.IsControlCreated)
            {
                if (value != null)
                {
                    this.InnerComboBox.Items.Clear();

                    // OfType silently drops entries that are not EnumValue.
                    this.InnerComboBox.Items.AddRange(value.OfType<EnumValue>().ToArray());

                    // Unknown goes after the real choices, so it is selected first only when the
                    // list is otherwise empty.
                    if (this.Config.AllowUnknown)
                    {
                        this.InnerComboBox.Items.Add(EnumValue.Unknown);
                    }

                    if (this.InnerComboBox.Items.Count > 0)
                    {
                        this.InnerComboBox.SelectedIndex = 0;
                    }
                }
            }
        }

        private static List<EnumValue> ItemCollector(object c)
        {
            var result = new List<EnumValue>();
            // Each possible value becomes an EnumValue with its value and meaning. The cast throws
            // if the argument is not a ConfigurationOption.
            result.AddRange(((ConfigurationOption)c).PosibleValues.Select(pv => new EnumValue(pv.Value, pv.ValueMeaning)));
             
            return result;
        }

        private void ReloadPossibleValuesConfiguration()
        {
            if (this.invparamLoader == null)
            {
                return;
            }

            // Takes the first option whose identifier equals TabName. Without a match the config
            // is left as loaded.
            var item = this.invparamLoader.GetData<ConfigurationOption>().Where(c => c.Identyfier == this.Config.TabName).FirstOrDefault();

            if (item == null)
            {
                return;
            }

            this.Config.PossibleValues.ValueAsObject = ItemCollector(item);
            this.Config.DefaultValue = item.DefaultValue.Value;
            // Binds the config to the matched identifier, which equals TabName.
            this.Config.DataBinding = item.Identyfier;
        }

        private void ApplyConfigurationOptions()
        {
            // SingleOrDefault throws when several options share the identifier. With none, an
            // array holding one null element is passed on.
            var configurationOption = this.invparamLoader.GetData<ConfigurationOption>().Where(e => e.Identyfier == this.Config.TabName).SingleOrDefault();
            this.Configuration.ProcessConfigurationOptions(new ConfigurationOption[] { configurationOption });
        }

        /// <summary>
        /// Finds the possible value that matches the given value
        /// </summary>
        /// <param name="value">Value to look for</param>
        /// <param name="possibleValues">All possible values</param>
        private EnumValue GetPossibleValue(string value, CollectionDynamicProperty<List<EnumValue>> possibleValues)
        {
            // Blank or whitespace values find nothing, so GetValueMeaning falls back to the base
            // builder.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (possibleValues == null || !possibleValues.HasValue)
            {
                return null;
            }

            // Matches by string comparison and returns the first hit.
            return possibleValues.Value.FirstOrDefault(v => (string)v.Value == value);
        }

        private void UpdateConfigurationItemValueMeaning()
        {
            EnumValue item = null;

            if (this.InnerComboBox is not null)
            {
                item = this.InnerComboBox.SelectedItem as EnumValue;
            }
            
            if (this.ConfigurationItem is not null && item is not null)
            {
                // A selected value "2" named "Fast" gives "2 : Fast". Nothing is written without
                // both a selection and a configuration item.
                this.ConfigurationItem.ValueMeaning = $"{item.Value} : {item.Name}";
            }
        }

        private string GetValueMeaning(string val, CollectionDynamicProperty<List<EnumValue>> possibleValues)
        {
            EnumValue item = null;
            if (Config != null)
            {
                item = GetPossibleValue(val, possibleValues);
                if (item != null)
                {
                    return item.ToString();
                }
            }

            // Both the translated and untranslated paths fall back to the untranslated base
            // builder when no possible value matches.
            return base.ValueMeaningBuilder(val);
        }
    }
}
