/*
 * Reads a wizard component of type T from an XML node and writes it back as an XElement. Configure
 * checks the type and holds the component in m_component for the whole run. It then calls
 * ConfigureFromXml and PostConfigure. ConfigureFromXml maps attributes, deserializes child
 * elements, reads conditions, actions and translations, and finally refreshes the English
 * translations. SetDynamicPropertyValue registers values on m_component, so dynamic properties can
 * only be set while Configure is running. Serialize emits a Component element that carries a Type
 * attribute and one attribute per property that converts to and from string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Utils.Ordering;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using Core.Lib.Utils;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public partial class XmlWizardComponentConfigurator<T> : XmlAttributesMapper, IWizardComponentConfigurator, IComponentSerializer
        where T : WizardComponent
    {
        /// <summary>
        /// Protected so that derived configurators share the same logger.
        /// </summary>
        protected readonly IDSLoggerManager
        m_loggerManager;

        private readonly IExpressionEvaluator m_expressionEvaluator;

        /// <summary>
        /// Set only for the duration of Configure and null otherwise. SetDynamicPropertyValue
        /// dereferences it.
        /// </summary>
        private T m_component;

        /// <summary>
        /// Both queries use the ns prefix, so they resolve only once a namespace manager binds that
        /// prefix.
        /// </summary>
        protected const string OnNavigatingConditions = "ns:Conditions/ns:OnNavigating";
        protected const string TranslationsQuery = "ns:Translations/ns:TranslationEntry";
        protected readonly string englishLanguageId = ResourcesLib.Languages.Languages.en_GB;
        private IEnumerable<IConditionSerializer> _conditionsSerializers;
        private XmlNamespaceManager _namespaceManager;

        public virtual IEnumerable<IConditionSerializer> ConditionsSerializers
        {
            get { return _conditionsSerializers; }
            private set { _conditionsSerializers = value; }
        }

        public virtual XmlNamespaceManager NamespaceManager
        {
            get { return _namespaceManager; }
            protected set { _namespaceManager = value; }
        }

        public XmlWizardComponentConfigurator(
            IExpressionEvaluator expressionEvaluator,
            IDSLoggerManager loggerManager,
            IEnumerable<IConditionSerializer> conditionsSerializers)
            : base()
        {
            m_loggerManager = loggerManager;
            m_expressionEvaluator = expressionEvaluator;

            ConditionsSerializers = conditionsSerializers;
        }

        public virtual void Configure(IWizardComponent component, params object[] args)
        {
            // A component that is not a T is rejected, and the message names both the expected
            // type and the actual type.
            if (component == null)
                throw new ArgumentNullException(nameof(component));

            if (!(component is T))
                throw new ArgumentNullException("Expected type is " + typeof(T).ToString() + " but current is " + component.GetType()?.ToString());

            m_component = component as T;

            var xComponent = GetComponentXMLNode(args);

            ConfigureFromXml(m_component, xComponent);

            PostConfigure(m_component);

            // Cleared only on the normal path. If a step above throws, the reference stays set
            // until the next Configure.
            m_component = null;
        }

        protected virtual IExpressionEvaluator ExpressionEvaluator
        {
            get { return m_expressionEvaluator; }
        }

        public virtual void AddEnglishTranslations(IWizardComponent component)
        {
            // DisplayName is registered under the empty key; Description and DefaultValue get
            // their own names as keys.
            component.Config.AddOrUpdateTranslation(component, component.DisplayName, "", englishLanguageId, false);
            component.Config.AddOrUpdateTranslation(component, component.Description, "Description", englishLanguageId, false);
            component.Config.AddOrUpdateTranslation(component, component.DefaultValue, "DefaultValue", englishLanguageId, false);
        }

        public virtual XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
        {
            var typeDescr = typeDescriptionProvider.GetTypeDescription(component.GetType());

            // The new element takes the document root's namespace so that it sits in the same
            // namespace as its siblings.
            XNamespace aw = document.Root.Name.Namespace;

            // A Component element whose Type names the component's type, as the steps reader
            // takes it (the persister renames a sub-step's element to Step).
            var xComponent = new XElement(aw + "Component", new XAttribute("Type", typeDescr.Name));

            SetPropertyValues(component, xComponent);

            return xComponent;
        }

        public virtual void UpdateTranslations(IWizardComponent component)
        {
            AddEnglishTranslations(component);
        }

        protected virtual void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
        {
            // The collected comments are handed to the attribute mapper together with the node.
            var comment = GetComments(xComponent);

            MappAttributesFromXml(component.Config, xComponent, comment);

            // Only element children are visited, so text and comment nodes are skipped.
            foreach (XmlNode xNode in xComponent.ChildNodes.OfType<XmlElement>())
                DeserializeConfigNode((T)component, xNode);

            ReadConditions(component, xComponent);

            ReadActions(component, xComponent);

            ReadTranslations(component, xComponent);

            // Runs after the XML translations are read, so English entries from the current values
            // are added or updated last.
            UpdateTranslations(component);
        }

        protected virtual TranslationEntry CreateTranslationEntryFromXml(XmlNode xNode)
        {
            // The XmlAttributeCollection indexer yields null for any attribute missing from the
            // entry.
            return new TranslationEntry(xNode.InnerText, xNode.Attributes["translationId"], xNode.Attributes["languageEnum"],
                xNode.Attributes["languageId"], xNode.Attributes["ifTranslated"], xNode.Attributes["translationTimestamp"]);
        }

        protected virtual void PostConfigure(T component)
        {
            // An Id is derived only when a binding exists and no identifier was given.
            if (!string.IsNullOrEmpty(component.DataBinding) && string.IsNullOrEmpty(component.Identyfier))
            {
                SetIdFromDataBinding(component);
            }
            // Enabled and Visible change only when the config holds a value; otherwise the
            // component keeps its current state.
            if (component.Config.enabled.Value != null)
            {
                component.Enabled = component.Config.enabled.Value.Value;
            }
            if (component.Config.visible.Value != null)
            {
                component.Visible = component.Config.visible.Value.Value;
            }
        }

        protected override bool SetPropertyValue(PropertyDescriptor propertyDescr, object instance, string strValue)
        {
            // Dynamic properties bypass base conversion and always report success.
            if (propertyDescr.IsDynamic())
            {
                SetDynamicPropertyValue(propertyDescr, instance, strValue);
                return true;
            }
            else
                return base.SetPropertyValue(propertyDescr, instance, strValue);
        }

        protected virtual bool ShouldSerializeProperty(object source, PropertyDescriptor property)
        {
            // Any casing of "comment" is excluded, as is any property marked XmlIgnore.
            if (property.Name.ToLower() == "comment")
                return false;

            if (property.Attributes.Contains(new XmlIgnoreAttribute()))
                return false;

            return property.ShouldSerializeValue(source);
        }

        private static string makeIdFromDataBinding(string str)
        {
            // For example, "{Binding Motor.Speed}" becomes "Motor_Speed_", and "{Binding 1.A}"
            // becomes "1_A_" and then gets the prefix "x1_A_", because the result must not start
            // with a digit.
            var idx = str.Replace('.', '_').Replace('}', '_').Replace("{Binding ", string.Empty);
            if (char.IsDigit(idx[0]))
            {
                return "x" + idx;
            }
            else
            {
                return idx;
            }
        }

        private static bool isConvertibleFromAndTo(TypeConverter converter, Type type)
        {
            // Both directions are required because the written string must be readable back into
            // the property.
            return (converter.CanConvertFrom(type) && converter.CanConvertTo(type));
        }

        private static void SetIdFromDataBinding(T component)
        {
            if (component.DataBinding.IsNullOrEmpty())
                throw new InvalidOperationException("DataBinding shouled't be null or empty.");

            component.Config.Id = makeIdFromDataBinding(component.DataBinding);
        }

        private void SetPropertyValues(IWizardComponent c, XElement e)
        {
            // Properties are visited in the order given by OrderingHelper, so attributes are
            // written in that order.
            foreach (PropertyDescriptor p in OrderingHelper.GetPropertiesOrdered(c.Config, Int32.MaxValue))
            {
                if (!ShouldSerializeProperty(c.Config, p))
                    continue;

                if (!isConvertibleFromAndTo(p.Converter, typeof(string)))
                    continue;

                var strValue = GetPropString(c, p);
                string name;

                // "ID" is written as "id"; every other name is converted with ToLowerCamelCase.
                if (p.Name == "ID")
                    name = "id";
                else
                    name = p.Name.ToLowerCamelCase();
                
                e.SetAttributeValue(name, strValue);
            }
        }

        private string GetPropString(IWizardComponent c, PropertyDescriptor p)
        {
            object o = null;

            // RelativeLocation is written from its Value rather than from the wrapper object.
            if (c.Config.RelativeLocation != null)
            {
                var pt = c.Config.RelativeLocation;
                if (p.Name.ToLower() == "relativelocation")
                {
                    return p.Converter.ConvertToInvariantString(pt.Value);
                }
            }

            o = p.GetValue(c.Config);
            return p.Converter.ConvertToInvariantString(o);
        }

        private void SetDynamicPropertyValue(PropertyDescriptor pd, object component, string value)
        {
            object newValue = null;
            var dynamicProperty = pd.GetValue(component) as DynamicProperty;
            // The property's first generic argument is the type used to convert literal values.
            Type propType = pd.PropertyType.GetGenericArguments().First();

            // Boolean or numeric text is stored as a value, and any other text is kept as an
            // expression. If the conversion yields null, the value is left unchanged, but the
            // property is still registered below.
            if (StringUtils.IsBoolean(value) || value.IsNumber())
            {
                newValue = StringUtils.CovertTo(propType, value);

                if (newValue != null)
                {
                    dynamicProperty.ValueAsObject = newValue;
                }
            }
            else
            {
                dynamicProperty.Expression = value;
            }

            // Registered under the property name on the component currently being configured.
            m_component.DynamicProperties.Add(pd.Name, dynamicProperty);
        }

        private IAction getAction(XmlNode node)
        {
            // The node's inner text becomes the action.
            return new WizardEngine.Steps.Action(node.InnerText);
        }
    }
}
