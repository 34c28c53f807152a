/*
 * Adds hot commissioning test parameter settings to the step's XML and reads them back. Serialize
 * first lets the base configurator build the component element, then appends a ParameterSettings
 * element holding one ParameterSetting child per entry. ConfigureFromXml reads those same child
 * nodes back into the config's list.
 */
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Components.Steps.Configurators
{
	internal class HotCommissioningTestConfigurator : WizardStepConfigurator<HotCommissioningTest>
	{
		public HotCommissioningTestConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
			: base(expressionEvaluator, loggerManager, conditionsSerializers)
		{
		}

		public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
		{
			// The base call builds the component's element, and the settings are then added
			// beneath the element it returns.
			var _parent = base.Serialize(component, parent, document, typeDescriptionProvider);

			// The new elements use the document root's namespace, so they match the rest of the
			// document.
			var elementNamespace = document.Root.Name.Namespace;
			// component.Config must be a HotCommissioningTestConfig; otherwise the as-cast gives
			// null and reading ParameterSettings throws.
			var parameterSettings = (component.Config as HotCommissioningTestConfig).ParameterSettings;
			// A null or empty list writes no ParameterSettings element at all.
			if (parameterSettings != null && parameterSettings.Any())
			{
				var parameterSettingsNodes =
					from s in parameterSettings
					select new XElement(elementNamespace + "ParameterSetting",
						new XAttribute("address", ParameterAddress.Parse(s.Address).ToUnifiedTwoDigitForm()),
						new XAttribute("value", s.Value));

				_parent.Add(new XElement(elementNamespace + "ParameterSettings", parameterSettingsNodes));
			}

			return _parent;
		}

		protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
		{
			base.ConfigureFromXml(component, xComponent);
			// Rebuilds the list from the ParameterSetting nodes that Serialize writes under the
			// component.
			FillCollection(
				((HotCommissioningTest)component).Config.ParameterSettings,
				xComponent.SelectNodes("ns:ParameterSettings/ns:ParameterSetting", NamespaceManager),
				x => new ParameterSetting());
		}
	}
}
