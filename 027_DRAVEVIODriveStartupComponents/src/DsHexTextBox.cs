using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DriveStartup.Resources;
using Core.Lib.Converters;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.Components.Configurators;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Wizard component for hexadecimal textbox
    /// </summary>
    [SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Has to be looked into")]
    [ComponentConfigurator(typeof(DsHexTextBoxConfigurator))]
    [ReportElement("Line")]
    [ReportParentElement("Paragraph")]
    public class DsHexTextBox : DsLabeledComponent<HexParameterControl, DsHexTextBoxConfig>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DsHexTextBox" /> class.
        /// </summary>
        public DsHexTextBox()
        {
            CommonWizardInitialization();
        }

        /// <summary>
        /// Gets or sets the translated unit.
        /// </summary>
        /// <value>
        /// The translated unit.
        /// </value>
        [Browsable(false)]
        public virtual string TranslatedUnit
        {
            // Reads and writes go to Config, so the component keeps no copy of the unit that could
            // drift.
            get => Config.TranslatedUnit;
            set => Config.UpdateTranslatedUnit(value, this);
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public override string Value
        {
            get
            {
                string value = null;
                // Before the control is created the value comes from the configuration, so reading
                // Value never forces the control into existence.
                if (IsControlCreated)
                {
                    value = InnerControl.Value;
                }
                else
                {
                    value = (string)GetConfigValue();
                }

                // Null and empty both come back as string.Empty, so callers and the meaning
                // builders only ever compare against string.Empty.
                return string.IsNullOrEmpty(value)
                    ? string.Empty
                    : value;
            }

            // Null is passed through unchanged; only string.Empty is mapped explicitly.
            set => InnerControl.Value = string.Equals(value, string.Empty) ? string.Empty : value;
        }

        /// <summary>
        /// Displays the component.
        /// </summary>
        public override void Display()
        {
            base.Display();
            // Removing before adding keeps a single subscription when Display runs more than once,
            // so each change raises ValueChanged only once.
            InnerControl.ValueChanged -= OnInnerControlValueChanged;
            InnerControl.ValueChanged += OnInnerControlValueChanged;
        }

        /// <summary>
        /// Fetches the translated unit from database.
        /// </summary>
        /// <returns>The value.</returns>
        public virtual string FetchTranslatedUnit()
            => Config.FetchTranslatedUnit();

        /// <summary>
        /// Hides the component.
        /// </summary>
        public override void Hide()
        {
            // The handler is detached only if the control exists, so Hide before any Display does
            // not create the inner control just to unsubscribe.
            if (IsControlCreated)
            {
                InnerControl.ValueChanged -= OnInnerControlValueChanged;
            }

            base.Hide();
        }

        /// <summary>
        /// Refreshes the translated texts after change cultures.
        /// </summary>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (InnerControl != null)
            {
                // Unit, default value and tooltip are reapplied here because InitializeFromConfig
                // set them only once, in the culture active at that time.
                InnerControl.Unit = Config.TranslatedUnit;
                InnerControl.DefaultValue = Config.TranslatedDefaultValue;
                Control.Tooltip = TranslatedDescription;
                // This runs after DefaultValue is updated, so a replaced value takes the default
                // of the new culture.
                UpdateTranslatedDefaultValue();
            }
        }

        /// <summary>
        /// Runs the on apply actions.
        /// </summary>
        /// <returns>True - success, False - failure</returns>
        public override bool RunOnApplyActions()
        {
            bool result = base.RunOnApplyActions();

            if (!string.IsNullOrEmpty(DataBinding))
            {
                // The configured unit is copied onto the bound item after the base apply, so the
                // stored value keeps its unit even when the base apply reports failure.
                var configurationItem = (ConfigurationItem)Configuration[DataBinding];
                if (configurationItem != null)
                {
                    configurationItem.Unit = Config.Unit;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void SetValue(ConfigurationItem item)
        {
            if (item == null)
            {
                return;
            }

            // A hex-typed item is normalised through HexConverter first; if parsing fails the raw
            // string is still shown instead of being dropped.
            if (item.ValueType == ConfigurationItemValueType.Hexadecimal)
            {
                string value = string.Empty;
                if (HexConverter.TryParseToHex((string)item.Value, out value))
                {
                    Value = value;
                    return;
                }
            }

            // A non-string item value makes this cast throw, so bound items are expected to hold
            // strings.
            Value = (string)item.Value;
        }

        /// <summary>
        /// Builds translated value meaning.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Translated value meaning</returns>
        public override string TranslatedValueMeaningBuilder(string val)
            => val == string.Empty
                ? string.Empty
                : val + " " + Config.TranslatedUnit;

        /// <summary>
        /// Updates the translated unit.
        /// </summary>
        /// <param name="translatedText">The translated text.</param>
        /// <param name="owner">The owner.</param>
        public virtual void UpdateTranslatedUnit(string translatedText, IWizardComponent owner)
            => Config.UpdateTranslatedUnit(translatedText, owner);

        /// <summary>
        /// Builds value meaning.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Value meaning</returns>
        public override string ValueMeaningBuilder(string val)
            => val == string.Empty
                ? string.Empty
                : val + " " + Config.Unit;

        /// <summary>
        /// Adjusts the control`s width.
        /// </summary>
        protected override void AdjustControlWidth()
            => InnerControl.InnerControl.Width = Config.ControlWidth ?? InnerControl.InnerControl.Width;

        /// <summary>
        /// Initializes from configuration.
        /// </summary>
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            InnerControl.Name = Identyfier + "Control";
            // Min and Max are passed through unchanged; range checking is left to the inner
            // control.
            InnerControl.Min = Config.Min;
            InnerControl.Max = Config.Max;
            InnerControl.Unit = Config.TranslatedUnit;
            InnerControl.DefaultValue = Config.TranslatedDefaultValue;
            // Disabled and ReadOnly both map to a read-only inner control; no other mode blocks
            // editing here.
            InnerControl.ReadOnly = Config.Mode == ControlMode.Read || Config.Mode == ControlMode.ReadOnce;
            Control.InnerControl.SetInfoPanelWidth(Config.InfoPanelWidth);
        }

        /// <summary>
        /// Forwards value changes of the inner control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnInnerControlValueChanged(object sender, EventArgs e)
            => OnValueChanged(e);

        /// <summary>
        /// Replaces a value that equals a label translation with the translated default value
        /// when no configuration item is bound.
        /// </summary>
        private void UpdateTranslatedDefaultValue()
        {
            // Only a value equal to a TRANS_LABEL translation is replaced, so a value the user
            // typed survives a culture change; with a bound configuration item the bound value
            // wins and nothing is replaced.
            if (Config.ConfigpkgTranslations.Any(c =>
                string.Equals(c.TranslationId, "TRANS_LABEL") && string.Equals(c.Value, InnerControl.Value))
                && ConfigurationItem == null)
            {
                InnerControl.Value = Config.TranslatedDefaultValue;
            }
        }
    }
}
