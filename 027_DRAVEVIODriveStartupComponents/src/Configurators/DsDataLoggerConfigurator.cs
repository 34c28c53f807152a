/*
 * Moves a data logger component's data items and triggers between its config and the wizard XML.
 * Serialize adds a data item list and a trigger list to the base component element, leaving out
 * each list when it is empty, and names the new elements in the namespace of the document root.
 * ConfigureFromXml runs the base reading first, then fills the data item and trigger collections
 * from the component node. Only after that does it build display-name translations, because they
 * are derived from the data items just read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    /// <summary>
    /// Configurator for DS Data Logger component.
    /// </summary>
    public class DsDataLoggerConfigurator : XmlWizardComponentConfigurator<DsDataLoggerComponent>
    {
        public DsDataLoggerConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager,
            IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        /// <summary>
        ///  Adds DataItems English translations to component config
        /// </summary>
        /// <param name="component">Instance of the component</param>
        public virtual void AddDataItemsEnglishTranslations(IWizardComponent component)
        {
            ParameterAddress parameterAddress;
            // Casts to DsDataLoggerComponent to reach its data items. Each item gets a translation
            // keyed by its DisplayName, with text built from its parameter address and bit.
            foreach (var dataItem in ((DsDataLoggerComponent) component).Config.DataItems)
            {
                // Items whose binding is not a readable parameter address get no translation.
                if (!ParameterAddress.TryParse(dataItem.DataBinding, out parameterAddress)) continue;
                // The translation is stored under the name of Translator.CurrentCultureInfo, such
                // as "en-US", or under the thread's UI culture when that is null.
                component.Config.AddOrUpdateTranslation(component, dataItem.DisplayName,
                    GetTranslationValue(parameterAddress, dataItem),
                    (ResourcesLib.Languages.Translator.CurrentCultureInfo ?? System.Threading.Thread.CurrentThread.CurrentUICulture).Name, false);
            }
        }

        public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document,
            ITypeDescriptionProvider typeDescriptionProvider)
        {
            var componentElt = base.Serialize(component, parent, document, typeDescriptionProvider);

            // The "as" cast leaves config null for any other component type; both helpers then
            // return null, and only the base element is returned.
            var config = component as DsDataLoggerComponent;

            // Child elements take the namespace of the document root, so they sit in the same
            // namespace as the rest of the document.
            var dataItems = SerializeDataItems(config?.Config, document.Root.Name.Namespace);
            if (dataItems != null)
                componentElt.Add(dataItems);

            // The trigger list is added after the data item list, so it follows that list in the
            // output.
            var triggers = SerializeTriggers(config?.Config, document.Root.Name.Namespace);
            if (triggers != null)
                componentElt.Add(triggers);

            return componentElt;
        }

        protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
        {
            // The base settings are read first, before this component's own collections.
            base.ConfigureFromXml(component, xComponent);
            var config = component as DsDataLoggerComponent;
            ReadDataItems(config?.Config, xComponent);
            ReadDataLoggerTriggers(config?.Config, xComponent);
            // This must follow ReadDataItems, since it iterates the data items that call has just
            // filled.
            AddDataItemsEnglishTranslations(component);
        }

        /// <summary>
        /// Serializes <see cref="DsDataLoggerComponent.Config"/> triggers.
        /// </summary>
        /// <param name="config"> The config.</param>
        /// <param name="ns">The namespace</param>
        private static XElement SerializeTriggers(DataLoggerComponentConfig config, XNamespace ns)
        {
            // Returns null for a missing or empty collection, so Serialize writes no empty trigger
            // list.
            if (config?.Triggers == null || !config.Triggers.Any()) return null;

            var triggerElements = new List<XElement>();
            foreach (var datalogTrigger in config.Triggers)
            {
                // Attribute names are constants turned to lower camel case. A null Variable is
                // written as an empty string, so each trigger element carries all six attributes.
                // Type is written as its ToString text.
                var e = new XElement(ns + XmlConsts.DataLoggerTrigger,
                    new XAttribute(XmlConsts.DatalogTriggerHysteresis.ToLowerCamelCase(), datalogTrigger.Hysteresis),
                    new XAttribute(XmlConsts.DatalogTriggerLevel.ToLowerCamelCase(), datalogTrigger.Level),
                    new XAttribute(XmlConsts.DatalogTriggerTimeLevel.ToLowerCamelCase(), datalogTrigger.TimeLevel),
                    new XAttribute(XmlConsts.DatalogTriggerIndex.ToLowerCamelCase(), datalogTrigger.TriggerIndex),
                    new XAttribute(XmlConsts.DatalogTriggerVariable.ToLowerCamelCase(), datalogTrigger.Variable ?? ""),
                    new XAttribute(XmlConsts.DatalogTriggerType.ToLowerCamelCase(), datalogTrigger.Type.ToString()));
                triggerElements.Add(e);
            }

            // All trigger elements are wrapped in one list element.
            var triggerRootElement = new XElement(ns + XmlConsts.DataLoggerTriggers, triggerElements);
            return triggerRootElement;
        }

        /// <summary>
        /// Serializes <see cref="DsDataLoggerComponent.Config"/> data items.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="ns">The namespace</param>
        private static XElement SerializeDataItems(PlotBasedComponentConfig config, XNamespace ns)
        {
            // Returns null for a missing or empty collection, so Serialize writes no empty data
            // item list.
            if (config?.DataItems == null || !config.DataItems.Any()) return null;

            var dataItems = new List<XElement>();
            foreach (var dataItem in config.DataItems)
            {
                // Every binding is re-parsed and written in the unified two-digit address form; a
                // binding that does not parse as a parameter address is written as it was read.
                ParameterAddress address;
                var scopeVariableElt = new XElement(ns + XmlConsts.DataItem,
                    new XAttribute(XmlConsts.DataItemDataBinding.ToLowerCamelCase(),
                        ParameterAddress.TryParse(dataItem.DataBinding, out address) ? address.ToUnifiedTwoDigitForm() : dataItem.DataBinding),
                    new XAttribute(XmlConsts.DataItemDisplayName.ToLowerCamelCase(), dataItem.DisplayName ?? string.Empty),
                    new XAttribute(XmlConsts.DataItemOffsetName.ToLowerCamelCase(), dataItem.Offset),
                    new XAttribute(XmlConsts.DataItemScaleName.ToLowerCamelCase(), dataItem.Scale));
                // A Bit of -1 means no bit, and the attribute is left out. For example, Bit 3
                // writes the attribute with the value 3, while Bit -1 writes nothing.
                if (dataItem.Bit != -1)
                    scopeVariableElt.Add(new XAttribute(XmlConsts.DataItemBitName.ToLowerCamelCase(), dataItem.Bit));
                dataItems.Add(scopeVariableElt);
            }
            var dataItemsRootElement = new XElement(ns + XmlConsts.DataItemList, dataItems);
            return dataItemsRootElement;
        }

        private string GetTranslationValue(ParameterAddress parameterAddress, DataItemConfig dataItemConfig)
        {
            // Any negative Bit gives an empty string, leaving the bit slot of the format blank.
            // For example, Bit 3 gives "Bit 3", while Bit -1 gives "".
            string bit = dataItemConfig.Bit < 0 ? string.Empty : string.Format("Bit {0}", dataItemConfig.Bit);
            return string.Format(Strings.DsDataloggerComponentEditor_DataItems_TranslationValue, parameterAddress.IdentifierForm, bit);
        }

        #region Deserialization

        private void ReadDataItems(DataLoggerComponentConfig config, XmlNode node)
        {
            // Returns without reading when the component was not a data logger, so config is null,
            // or when the collection is null.
            if (config?.DataItems == null)
                return;

            if (node != null)
            {
                // Selects the data item nodes with the XPath in DataItemDataPath, resolved through
                // NamespaceManager. The factory ignores the node and returns a new DataItemConfig
                // for each one, handing it to FillCollection.
                FillCollection(config.DataItems,
                    node.SelectNodes(XmlConsts.DataItemDataPath, NamespaceManager),
                    n =>
                    {
                        var item = new DataItemConfig();
                        return item;
                    });
            }
        }

        private void ReadDataLoggerTriggers(DataLoggerComponentConfig config, XmlNode node)
        {
            // Uses the same early return as ReadDataItems when there is no trigger collection to
            // fill.
            if (config?.Triggers == null)
                return;
            if (node != null)
            {
                // Selects the trigger nodes with DataLoggerTriggerPath. The factory returns a new
                // DataLoggerTriggerComponentConfig for each node, without reading the node itself.
                FillCollection(config.Triggers,
                    node.SelectNodes(XmlConsts.DataLoggerTriggerPath, NamespaceManager),
                    n =>
                    {
                        var item = new DataLoggerTriggerComponentConfig();
                        return item;
                    });
            }
        }

        #endregion
    }
}
