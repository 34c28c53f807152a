using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Component for reading user input in a label and textbox in the same row.
    /// </summary>
    [ReportElement("Line")]
    [ReportParentElement("Paragraph")]
    [ComponentConfigurator(typeof(DsTextBoxConfigurator))]
    public class DsTextBox : DsLabeledComponent<Forms.TextBox, TextBoxComponentConfig>
    {
/// <summary>
/// value of the parameter/ result of user input
/// </summary>
        public override string Value
        {
            // Before the inner control exists, the value comes from the configuration; afterwards
            // the text box is the only source.
            get => IsControlCreated ? InnerControl.Text : (string)GetConfigValue();
            set
            {
                // Values set before the control is created are dropped, and null never clears the
                // text.
                if (!IsControlCreated || value == null)
                {
                    return;
                }

                // If the incoming value matches a known possible value, its display form is shown
                // instead of the raw value.
                var item = Config.PossibleValues.Value.FirstOrDefault(e => e.Value == value);
                // Special case: we should support initialization of massive form with EnumParameterComponents acting like combo box.
                // Desigeners provide massive configurations with EnumParameterComponents, they just can not configure them in otherway than just put enum value the same way as for raw parameter.
                if (item != null)
                {
                    InnerControl.Text = item.ToString();
                    return;
                }

                InnerControl.Text = value;
            }
        }

        public override void Display()
        {
            base.Display();
            // Unsubscribing first keeps repeated Display calls from attaching the handler twice,
            // which would report each change more than once.
            InnerControl.TextChanged -= ControlTextChanged;
            InnerControl.TextChanged += ControlTextChanged;
        }

        public override void Hide()
        {
            // Before creation there is no inner control to detach from.
            if (IsControlCreated)
            {
                InnerControl.TextChanged -= ControlTextChanged;
            }

            base.Hide();
        }

        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (InnerControl != null)
            {
                Control.Tooltip = TranslatedDescription;
                TranslateValues();
            }
        }

        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            // Disabled mode is also shown as read-only, so the text stays selectable but not
            // editable.
            InnerControl.ReadOnly = Config.Mode == ControlMode.Read ||
                                    Config.Mode == ControlMode.ReadOnce;
            InnerControl.UseSystemPasswordChar = Config.Masked;
        }

        private void ControlTextChanged(object sender, EventArgs e)
        {
            OnValueChanged(e);
        }

        private void TranslateValues()
        {
            // The translated default replaces the text only when the text still equals an
            // untranslated enum default and no configuration item is bound, so typed values
            // survive a language change.
            if (Config.ConfigpkgTranslations.Any(c => string.Equals(c.TranslationId, "DefaultValue") &&
                                                      string.Equals(c.Value, InnerControl.Text)) &&
                ConfigurationItem == null)
            {
                InnerControl.Text = Config.TranslatedDefaultValue;
            }
        }
    }
}
