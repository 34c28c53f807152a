/*
 * Configures numeric text box components from drive parameter definitions, following the same
 * order as the hex configurator. Unlike it, min and max are copied verbatim as strings, and the
 * unit is also registered as an English translation.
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
    public class DsNumericTextBoxConfigurator : DsComponentConfigurator<DsNumericTextBox>
    {
        public DsNumericTextBoxConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers) { }

        public override void AddEnglishTranslations(IWizardComponent component)
        {
            base.AddEnglishTranslations(component);

            // The component must be a DsNumericTextBox, or the cast throws.
            component.Config.AddOrUpdateTranslation(component, ((DsNumericTextBox)component).Config.Unit, "Unit", ResourcesLib.Languages.Languages.en_GB, false);
        }

        protected override void ConfigureFromParameterDefinition(DsNumericTextBox component, IParameter parameter)
        {
            // Base configuration runs first so the unit and bounds set below override it.
            base.ConfigureFromParameterDefinition(component, parameter);

            if (!string.IsNullOrEmpty(parameter.Unit))
            {
                component.Config.Unit = parameter.Unit;
            }

            // Null or empty bounds are skipped, so previously configured limits stay in place.
            if (!string.IsNullOrEmpty(parameter.Min))
            {
                component.Config.Min = parameter.Min;
            }

            if (!string.IsNullOrEmpty(parameter.Max))
            {
                component.Config.Max = parameter.Max;
            }
        }
    }
}
