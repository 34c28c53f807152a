/*
 * Configures wizard steps from XML and registers their English translations. On top of the base
 * handling, it adds translations for a step's manual file and manual page, and for each enable
 * condition that supplies a description. After the base condition reading, it also reads the
 * OnNavigating conditions into the step's config.
 */
using DRAVEVIO.DriveStartup.Components.Components;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
	public class WizardStepConfigurator<T> : XmlWizardComponentConfigurator<T> where T : WizardStep
	{
		public WizardStepConfigurator(IExpressionEvaluator expressionEvaluator, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers) : base(expressionEvaluator, loggerManager, conditionsSerializers)
		{
		}

		public override void AddEnglishTranslations(IWizardComponent component)
		{
			// The base translations go in first, and the step-specific entries are then added or
			// updated on top of them.
			base.AddEnglishTranslations(component);
			// The component argument is only typed IWizardComponent, so the manual entries are
			// added only when it implements IWizardStep.
			if (component is IWizardStep)
			{
				component.Config.AddOrUpdateTranslation(component, ((IWizardStep)component).ManualFileName, ComponentsResources.Configurator_ManualFile, ComponentsResources.CommonTranslationCategory, false);
				component.Config.AddOrUpdateTranslation(component, String.Format(ComponentsResources.Configurator_Manual, ((IWizardStep)component).ManualPage), ComponentsResources.Configurator_TranslationList, ComponentsResources.CommonTranslationCategory, false);
			}
			// A null EnableConditions skips this block, and conditions that do not implement
			// IConditionDescriptionProvider add no entry.
			if(component.EnableConditions != null)
			{
				foreach (var condition in component.EnableConditions)
				{
					if (condition is IConditionDescriptionProvider)
					{
						component.Config.AddOrUpdateTranslation(component, (condition as IConditionDescriptionProvider).Description, ComponentsResources.Configurator_ConditionDescription, ComponentsResources.CommonTranslationCategory, false);
					}
				}
			}
		}

		public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
		{
			return base.Serialize(component, parent, document, typeDescriptionProvider);
		}

		protected override void ReadConditions(IWizardComponent component, XmlNode xComponent)
		{
			base.ReadConditions(component, xComponent);
			// OnNavigating conditions are selected with the same ConditionsQuery prefix and
			// NamespaceManager used for the query.
			XmlNodeList node = xComponent.SelectNodes(ConditionsQuery + "OnNavigating", NamespaceManager);
			try
			{
				// The config cast to IStepConfig sits inside the try, so a cast failure is handled
				// like a parse failure: it is logged as critical with the node's inner text and
				// rethrown unchanged by the bare throw.
				FillCollection(((IStepConfig)component.Config).OnNavigatingConditions, node, CreateConditionFromXml);
			}
			catch (Exception)
			{
				string name = string.Empty;
				if (xComponent != null)
				{
					name = xComponent.InnerText;
				}
				m_loggerManager.LogCritical(ComponentsResources.Configurator_ErrorParsingConditionMessage, NamespaceManager.DefaultNamespace, name);
				throw;
			}
		}
	}
}
