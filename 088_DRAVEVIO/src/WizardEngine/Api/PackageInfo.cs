/*
 * Describes a package for XML serialization: its identifier, primary flag, version strings,
 * configuration items, step states, selection lists and common board structure. The two lookup
 * methods search Configuration by item name using exact, case-sensitive string equality.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;

namespace DRAVEVIO.WizardEngine.Api
{
    public class PackageInfo
    {
        [XmlArray("Configuration")]
        [XmlArrayItem("ConfigurationItem")]
        public virtual ConfigurationItemInfo[] Configuration { get; set; }

        [XmlAttribute("Id")]
        public virtual string Identyfier { get; set; }

        [XmlElement("IsPrimary")]
        public virtual bool IsPrimary { get; set; }

        [XmlElement("PackageVersion")]
        public virtual string PackageVersion { get; set; }

        [XmlElement("StepsDefinitionVersion")]
        public virtual string StepsDefinitionVersion { get; set; }

        [XmlArray("StepStates")]
        [XmlArrayItem("Step")]
        public virtual WizardStepInfo[] StepsState { get; set; }

        [XmlArray("Lists")]
        [XmlArrayItem("List")]
        public virtual SelectionList[] Lists { get; set; }

        [XmlElement("CommonBoardStructure")]
        public virtual CommonBoardStructureDTO CommonBoardStructure { get; set; }

        public virtual bool ContainsConfigurationItem(string name)
        {
            // Enumerable.Any throws ArgumentNullException when Configuration is null, for example
            // when no Configuration element was deserialized.
            return Configuration.Any(item => item.Name == name);
        }

        public virtual ConfigurationItemInfo GetConfigurationItem(string name)
        {
            // Returns null when no item matches. If two items share a name, SingleOrDefault throws
            // InvalidOperationException, while ContainsConfigurationItem still returns true for
            // that name.
            return Configuration.SingleOrDefault(item => item.Name == name);
        }
    }
}
