/*
 * Carries an enum component's list of possible values between three sources: a parameter
 * definition, the XML configuration and serialized output. Serialize writes the values as
 * EnumValue elements. DeserializeConfigNode reads them back through CreateEnumValueFromNode, using
 * the same attribute and text layout, so a written list can be read again. Subclasses decide how a
 * list is applied to the component and whether English translations are added after loading.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Base configurator for the Enum Data components
    /// </summary>
    public abstract class EnumComponentConfigurator<T> : DsComponentConfigurator<T> where T : WizardComponent
    {
        protected EnumComponentConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }        

        public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
        {
            XElement xElement = base.Serialize(component, parent, document, typeDescriptionProvider);
            // Components without an enum config, or with no possible values set, are serialized
            // without a PossibleValues element.
            var enumComponent = (component.Config as Configs.EnumComponentConfig);
            if (enumComponent != null && enumComponent.PossibleValues.HasValue)
            {
                // The document root's namespace is used, so the new elements sit in the same
                // namespace as the rest of the document.
                var elementNamespace = document.Root.Name.Namespace;
                // Each value's Value goes into the unLocValueKey attribute and its Name becomes
                // the element text. For example, Value "k" with Name "Text" is written as an
                // EnumValue element with unLocValueKey="k" and text "Text".
                var xValues = enumComponent.PossibleValues.Value.Cast<EnumValue>()
                          .Select(ev => new XElement(elementNamespace + "EnumValue",
                              new XAttribute("unLocValueKey", ev.Value),
                              ev.Name));

                xElement.Add(new XElement(elementNamespace + "PossibleValues", xValues));
            }
            return xElement;
        }

        /// <summary>
        /// Applies the possible values.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="possibleValues">The possible values.</param>
        protected abstract void ApplyPossibleValues(IWizardComponent component, IEnumerable<EnumValue> possibleValues);

        /// <summary>
        /// This does nothing by default. It runs right after possible values are loaded from XML.
        /// </summary>
        protected virtual void AddEnglishTranslationsForPossibleValues(IWizardComponent component) { }

        /// <summary>
        /// Configures the component from input source.
        /// </summary>
        protected override void ConfigureFromParameterDefinition(T component, IParameter parameter)
        {
            base.ConfigureFromParameterDefinition(component, parameter);
            var enumParameter = parameter as IEnumParameter;
            if (enumParameter != null)
            {
                // Parameters that are not enum parameters leave the possible values untouched.
                ApplyPossibleValues(component, enumParameter.PossibleValues);
            }
        }

        protected override void DeserializeConfigNode(T component, XmlNode xNode)
        {
            var enumComponent = component.Config as Configs.EnumComponentConfig;
            switch (xNode.Name)
            {
                case "PossibleValues":
                    
                    // Every child node of PossibleValues becomes one value, and the values keep
                    // their document order.
                    var values = new List<EnumValue>();

                    foreach (XmlNode chConfigElementNode in xNode.ChildNodes)
                    {
                        values.Add(CreateEnumValueFromNode(chConfigElementNode));
                    }
                    enumComponent.PossibleValues.ValueAsObject = values;
                    // Translations are added only after the new list has been assigned, so they
                    // see the loaded values.
                    AddEnglishTranslationsForPossibleValues(component);
                    // Returning here stops the base class from also handling the PossibleValues
                    // node. Every other node name falls through to the base.
                    return;
            }
            base.DeserializeConfigNode(component, xNode);
        }

        protected virtual EnumValue CreateEnumValueFromNode(XmlNode xNode)
        {
            string value;
            // When the attribute is present, it is the value and the text is the display name.
            // When it is absent, the text serves as the value, and no Name is set.
            if (xNode.GetAttributeValue("unLocValueKey", out value))
                return new EnumValue(value) { Name = xNode.InnerText };
                        
            return new EnumValue(xNode.InnerText);
        }
    }
}
