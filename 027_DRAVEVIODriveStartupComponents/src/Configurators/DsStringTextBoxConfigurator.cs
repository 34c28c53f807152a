/*
 * Fills a string text box's config from a drive parameter definition. The base configurator runs
 * first, and then the parameter's unit, minimum and maximum are copied onto the config when
 * present.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsStringTextBoxConfigurator : DsComponentConfigurator<DsStringTextBox>
    {
        public DsStringTextBoxConfigurator(IExpressionEvaluator expressionEvaluator,
                         IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        protected override void ConfigureFromParameterDefinition(DsStringTextBox component, IParameter parameter)
        {
            base.ConfigureFromParameterDefinition(component, parameter);

            // A null or empty value is skipped, so whatever the config already holds for that
            // field, including anything set by the base call, is kept rather than cleared.
            if (!string.IsNullOrEmpty(parameter.Unit))
            {
                component.Config.Unit = parameter.Unit;
            }

            // Min and Max are copied as plain strings, with no parsing or range check.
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
