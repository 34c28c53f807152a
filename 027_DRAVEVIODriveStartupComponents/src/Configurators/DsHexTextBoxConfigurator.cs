/*
 * Configures hex text box components from drive parameter definitions and registers their unit
 * text for English. The base configuration runs first; unit, min and max are then copied from the
 * parameter, with both bounds passed through the raw-to-formatted hex conversion before being
 * stored. Translations add the unit under the "Unit" key for en_GB after the base translations.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsHexTextBoxConfigurator : DsComponentConfigurator<DsHexTextBox>
    {
        public DsHexTextBoxConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers) { }

        public override void AddEnglishTranslations(IWizardComponent component)
        {
            base.AddEnglishTranslations(component);

            // The cast throws InvalidCastException if the component is not a DsHexTextBox.
            component.Config.AddOrUpdateTranslation(component, ((DsHexTextBox)component).Config.Unit, "Unit", ResourcesLib.Languages.Languages.en_GB, false);
        }

        protected override void ConfigureFromParameterDefinition(DsHexTextBox component, IParameter parameter)
        {
            // Base configuration runs first, so the assignments below take precedence over
            // anything it set on the same fields.
            base.ConfigureFromParameterDefinition(component, parameter);

            // A null or empty unit leaves the existing configured unit unchanged rather than
            // clearing it.
            if (!string.IsNullOrEmpty(parameter.Unit))
            {
                component.Config.Unit = parameter.Unit;
            }

            if (!string.IsNullOrEmpty(parameter.Min))
            {
                // Bounds are stored in formatted hex form, not as the raw parameter string.
                string min = ValueUtils.FormatRawHexStringToFormattedHexString(parameter.Min);
                component.Config.Min = min;
            }

            if (!string.IsNullOrEmpty(parameter.Max))
            {
                string max = ValueUtils.FormatRawHexStringToFormattedHexString(parameter.Max);
                component.Config.Max = max;
            }
        }
    }
}
