/*
 * Adjusts how wizard components are loaded from and saved to XML, on top of the shared XML
 * configurator. On load it gives a default anchor when the XML has none. On save it always writes
 * AutoScroll.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    public class DsGroupBoxConfigurator : XmlWizardComponentConfigurator<WizardComponent>
    {
        public DsGroupBoxConfigurator(IExpressionEvaluator expressionEvaluator,
                                      IDSLoggerManager loggerManager,
                                      IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
        {
            // The default is set only when the Anchor attribute is absent, and before the base
            // call, so the component starts pinned to the top, left and right edges of its parent.
            if (xComponent.Attributes["Anchor"] == null)
            {
                component.Config.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }

            base.ConfigureFromXml(component, xComponent);
        }

        protected override bool ShouldSerializeProperty(object source, System.ComponentModel.PropertyDescriptor property)
        {
            // AutoScroll is always serialized. Every other property follows the base decision.
            if (property.Name == "AutoScroll" || base.ShouldSerializeProperty(source, property))
            {
                return true;
            }

            return false;
        }
    }
}
