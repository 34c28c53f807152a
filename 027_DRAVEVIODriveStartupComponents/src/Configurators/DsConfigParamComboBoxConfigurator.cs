namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    using System.Collections.Generic;
    using System.Linq;
    using DriveConnectivity.Api.Parameters;
    using Utils;
    using WizardEngine;
    using WizardEngine.Api;

    using WizardEngine.Conditions;

    /// <summary>
    /// Configurator for drop-down lists controls.
    /// </summary>
    public class DsConfigParamComboBoxConfigurator : EnumComponentConfigurator<DsConfigParamComboBox>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DsConfigParamComboBoxConfigurator"/> class.
        /// </summary>
        /// <param name="expressionEvaluator">The expression evaluator.</param>
        /// <param name="loggerManager">The logger manager.</param>
        /// <param name="conditionsSerializers">A collection of available conditions serializers.</param>
        public DsConfigParamComboBoxConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        /// <summary>
        /// Adds translations for each of the enumeration values.
        /// </summary>
        /// <param name="component">The component for which possible values provided.</param>
        public virtual void AddEnglishTranslationsForPossibleValues(DsConfigParamComboBox component)
        {
            // The method reads the list that ApplyPossibleValues stored, so it must run after the
            // possible values have been applied.
            foreach (var enumValue in component.Config.PossibleValues.Value)
            {
                // Each option is keyed as "dropDownOption_" plus its value, so options 0 and 1 get
                // the keys "dropDownOption_0" and "dropDownOption_1". Options that share a value
                // share a key, and the later option's name replaces the earlier one.
                component.Config.AddOrUpdateTranslation(component, enumValue.Name, "dropDownOption_" + enumValue.Value, "", false);
            }
        }

        /// <summary>
        /// Applies possible values to component.
        /// </summary>
        /// <param name="component">Target component.</param>
        /// <param name="possibleValue">Possible values.</param>
        protected override void ApplyPossibleValues(IWizardComponent component, IEnumerable<EnumValue> possibleValue)
        {
            ((DsConfigParamComboBox)component).Config.PossibleValues.ValueAsObject = possibleValue.ToList();
        }
    }
}
