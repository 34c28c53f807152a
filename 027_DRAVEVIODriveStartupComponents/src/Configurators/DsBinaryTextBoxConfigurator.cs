/*
 * Configures a binary text box from a drive parameter definition and adds its unit to the English
 * translations. ConfigureFromParameterDefinition runs the base configuration first, then copies
 * unit, min and max only when the parameter gives non-empty values. Min and max are reformatted by
 * ValueUtils into 16-bit spaced binary strings.
 */
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsBinaryTextBoxConfigurator : DsComponentConfigurator<DsBinaryTextBox>
    {
        public DsBinaryTextBoxConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, System.Collections.Generic.IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Conditions.IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        { }

        public override void AddEnglishTranslations(IWizardComponent component)
        {
            base.AddEnglishTranslations(component);
            // The cast requires the component to be a DsBinaryTextBox and throws for any other
            // type; the unit text is stored under the "Unit" key.
            component.Config.AddOrUpdateTranslation(component, ((DsBinaryTextBox)component).Config.Unit, "Unit", ResourcesLib.Languages.Languages.en_GB, false);
        }

        protected override void ConfigureFromParameterDefinition(DsBinaryTextBox component, IParameter parameter)
        {
            base.ConfigureFromParameterDefinition(component, parameter);

            // An empty or null unit, min or max leaves whatever the base configuration set.
            if (string.IsNullOrEmpty(parameter.Unit) == false)
            {
                component.Config.Unit = parameter.Unit;
            }

            if (string.IsNullOrEmpty(parameter.Min) == false)
            {
                // The formatter's result is cast to string, so a non-string result throws here.
                component.Config.Min = (string) ValueUtils.FormatRawBinaryStringTo16BitsSpacedString(parameter.Min);
            }

            if (string.IsNullOrEmpty(parameter.Max) == false)
            {
                component.Config.Max = (string) ValueUtils.FormatRawBinaryStringTo16BitsSpacedString(parameter.Max);
            }
        }
    }
}
