/*
 * Reads and replaces the DsTextBox's list of possible enum values through its config's
 * PossibleValues dynamic property, and registers an English translation for each value.
 */
using DRAVEVIO.DriveStartup.Components.Components;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
	public class DsTextBoxConfigurator : EnumComponentConfigurator<DsTextBox>
	{
		public DsTextBoxConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers) : base(expressionEvaluator, loggerManager, conditionsSerializers)
		{
		}

		protected override void AddEnglishTranslationsForPossibleValues(IWizardComponent component)
		{
			// Each value gets one translation keyed by its Name, whose English text inserts its
			// Value into the shared parameter-value format; an empty list adds nothing.
			foreach (EnumValue item in ((DynamicProperty<List<EnumValue>>)((DsTextBox)component).Config.PossibleValues).Value)
			{
				component.Config.AddOrUpdateTranslation(component, item.Name, string.Format(ComponentsResources.Configurator_ParameterValueTranslation, item.Value), ComponentsResources.CommonTranslationCategory, false);
			}
		}

		/// <summary>
		/// Replaces the whole list rather than merging it: ToList makes a new List, so later
		/// changes to the source sequence are not seen.
		/// </summary>
		protected override void ApplyPossibleValues(IWizardComponent component, IEnumerable<EnumValue> possibleValues)
		{
			((DynamicProperty<List<EnumValue>>)((DsTextBox)component).Config.PossibleValues).ValueAsObject = possibleValues.ToList();
		}
	}
}
