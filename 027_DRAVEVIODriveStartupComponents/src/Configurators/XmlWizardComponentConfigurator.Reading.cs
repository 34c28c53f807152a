/*
 * Reads a wizard component's definition from its XML node: its conditions, actions, translations
 * and plain config properties. GetComponentXMLNode takes the first XmlNode among the arguments
 * and, on first use, builds the namespace manager from that node's document. The ns-prefixed
 * queries in the Read methods need that manager to be set before they run. Each Read method
 * selects the child elements under a fixed path and passes them to FillCollection, together with a
 * factory that turns one node into a condition, an action or a translation entry. ConfigureLazy
 * configures the component at once, with nothing deferred.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    // Reads a component's config nodes, conditions, actions and translations from its XML node.
    public partial class XmlWizardComponentConfigurator<T>
    {
        /// <summary>
        /// These prefixes are joined with an element name: for example, ConditionsQuery +
        /// "ToDisplay" gives ns:Conditions/ns:ToDisplay, which selects those elements under the
        /// component's Conditions child.
        /// </summary>
        protected const string ConditionsQuery = "ns:Conditions/ns:";
        protected const string ActionsQuery = "ns:Actions/ns:";

        public virtual void ConfigureLazy(IWizardComponent component, params object[] args)
        {
            Configure(component, args);
        }

        // The first argument is the component's node; the "ns" prefix names its document's namespace.
        protected virtual XmlNode GetComponentXMLNode(object[] args)
        {
            // First throws when no XmlNode is among the arguments.
            var xComponent = args.OfType<XmlNode>().First();
            // The manager is built once per configurator and then reused for every later component
            // node.
            if (NamespaceManager == null)
            {
                var doc = xComponent.OwnerDocument;
                NamespaceManager = new XmlNamespaceManager(doc.NameTable);
                // This binds ns to the root element's namespace, so the queries match elements in
                // that default namespace; in XPath an unprefixed name would match only elements
                // that have no namespace.
                NamespaceManager.AddNamespace("ns", doc.DocumentElement.NamespaceURI);
            }
            return xComponent;
        }

        protected virtual ICondition CreateConditionFromXml(XmlNode xNode)
        {
            // An element child (a described Python condition's code) goes to the XElement overloads.
            var xElement = xNode.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (xElement != null)
            {
                var element = System.Xml.Linq.XElement.Parse(xElement.OuterXml);
                // The first serializer that accepts the element is used, and First throws when
                // none accepts it.
                return ConditionsSerializers.First(s => s.CanDeserialize(element)).Deserialize(element);
            }
            // When there is no element child, the node's text is the condition and goes to the
            // string overloads, with the same first-match rule.
            var serializer = ConditionsSerializers.First(s => s.CanDeserialize(xNode.InnerText));
            return serializer.Deserialize(xNode.InnerText);
        }

        protected virtual void ReadConditions(IWizardComponent component, XmlNode xComponent)
        {
            FillCollection(component.Config.DisplayConditions, xComponent.SelectNodes(ConditionsQuery + "ToDisplay", NamespaceManager), CreateConditionFromXml);
            FillCollection(component.Config.EnableConditions, xComponent.SelectNodes(ConditionsQuery + "ToEnable", NamespaceManager), CreateConditionFromXml);
        }

        protected virtual void ReadActions(IWizardComponent component, XmlNode xComponent)
        {
            var config = component.Config;
            // Each query selects every matching element and hands them all to FillCollection, with
            // getAction as the factory for every event type.
            FillCollection(config.OnApplyActions, xComponent.SelectNodes(ActionsQuery + "OnApply", NamespaceManager), getAction);
            FillCollection(config.OnClickActions, xComponent.SelectNodes(ActionsQuery + "OnClick", NamespaceManager), getAction);
            FillCollection(config.OnDisplayActions, xComponent.SelectNodes(ActionsQuery + "OnDisplay", NamespaceManager), getAction);
            FillCollection(config.OnHideActions, xComponent.SelectNodes(ActionsQuery + "OnHide", NamespaceManager), getAction);
            FillCollection(config.OnInitialize, xComponent.SelectNodes(ActionsQuery + "OnInitialize", NamespaceManager), getAction);
            FillCollection(config.OnValueChangeActions, xComponent.SelectNodes(ActionsQuery + "OnValueChange", NamespaceManager), getAction);
        }

        protected virtual void ReadTranslations(IWizardComponent component, XmlNode xComponent)
        {
            // The cast adapts the result of the entry factory to the collection's element type.
            FillCollection(component.Config.ConfigpkgTranslations, xComponent.SelectNodes(TranslationsQuery, NamespaceManager), n => (ITranslationEntry)CreateTranslationEntryFromXml(n));
        }

        // A child element of the component sets the config property of its name from its text.
        protected virtual void DeserializeConfigNode(T component, XmlNode xNode)
        {
            // Find is called with ignoreCase set to true, so letter case does not matter when
            // matching the element name to a property; an element with no matching property is
            // skipped.
            var property = TypeDescriptor.GetProperties(component.Config).Find(xNode.Name, true);
            if (property != null)
                SetPropertyValue(property, component.Config, xNode.InnerText);
        }
    }
}
