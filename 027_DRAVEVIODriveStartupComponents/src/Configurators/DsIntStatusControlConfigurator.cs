/*
 * Loads and saves bit-status components. On load, the base configurator runs first, then the bit
 * list is replaced with descriptions read from the XML, then one English translation is registered
 * per bit, so the translations match the bits just read. On save, a BitDefinition element listing
 * every bit is appended to the element the base produced.
 */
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

namespace DRAVEVIO.DriveStartup.Components.Configurators
{    
    public class DsIntStatusControlConfigurator : BitComponentConfigurator<DsIntStatusControl>
    {
        public DsIntStatusControlConfigurator(IExpressionEvaluator expressionEvaluator,
            IDSLoggerManager loggerManager,
            IEnumerable<IConditionSerializer> conditionsSerializers)
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        /// <summary>
        /// Each bit's Name is the translation key, and its English text is built from its bit
        /// number. For example, bit 3 gets the format string with 3 inserted.
        /// </summary>
        public virtual void AddBitsEnglishTranslations(IWizardComponent component)
        {
            foreach (BitDescription bitDescription in ((DsIntStatusControl)component).Config.BitDescriptions )
            {
                component.Config.AddOrUpdateTranslation(component, bitDescription.Name, GetBitTranslationText(bitDescription.BitNumber), 
                    ResourcesLib.Languages.Languages.en_GB,false);
            }
        }

        public override XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider)
        {
            XElement xElement = base.Serialize(component, parent, document, typeDescriptionProvider);

            DsIntStatusControl intStatusControl = (DsIntStatusControl)component;
            // The element uses the document root's namespace. It is attached only when at least
            // one bit exists, so an empty list writes no BitDefinition element.
            XElement xBitDef = new XElement(document.Root.Name.Namespace + "BitDefinition");
            if (intStatusControl.Config.BitDescriptions.Any())
            {
                foreach (BitDescription bit in intStatusControl.Config.BitDescriptions)
                {
                    // Each bit is written as a Bit element with its number in the nr attribute
                    // and its name as the text.
                    xBitDef.Add(new XElement(document.Root.Name.Namespace + "Bit",
                        new XAttribute("nr", bit.BitNumber), 
                        bit.Name));
                }

                xElement.Add(xBitDef);
            }

            return xElement;
        }

        protected override void ConfigureFromXml(IWizardComponent component, XmlNode xComponent)
        {
            base.ConfigureFromXml(component, xComponent);

            ((DsIntStatusControl)component).Config.BitDescriptions = ReadBitDescriptions(xComponent);

            // This must follow the read above, because it walks the freshly loaded
            // BitDescriptions.
            AddBitsEnglishTranslations(component);   
        }

        private string GetBitTranslationText(int bitNumber)
        {
            // The bit number is the only argument passed to the format string.
            return string.Format(DeviceConfigurationResourcesLib.BitNTranslationIdformat, bitNumber);
        }
    }
}
