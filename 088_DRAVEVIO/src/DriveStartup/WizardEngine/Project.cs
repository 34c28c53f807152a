using DRAVEVIO.WizardEngine.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Represent a project and its state
    /// </summary>
    [XmlRoot("Project")]
    public class Project
    {
        /// <summary>
        /// Version of the project xml definition
        /// </summary>
        [XmlElement("FormatVersion")]
        public virtual string FormatVersion { get; set; }

        /// <summary>
        /// Packages stays null if the XML has no Packages element, which makes the versions below
        /// throw and GetConfigurationItems raise InvalidOperationException.
        /// </summary>
        [XmlArray("Packages")]
        [XmlArrayItem("Package")]
        public virtual PackageInfo[] Packages { get; set; }

        /// <summary>
        /// Only the first package counts; with an empty array the result is null.
        /// </summary>
        [XmlIgnore]
        public virtual string PackageVersion => Packages.FirstOrDefault()?.PackageVersion;

        [XmlIgnore]
        public virtual string StepsDefinitionVersion => Packages.FirstOrDefault()?.StepsDefinitionVersion;

        /// <summary>
        /// Gets the configuration item value.
        /// </summary>
        /// <param name="name">Name of configuration item</param>
        /// <returns>Value of configuration item</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public virtual IEnumerable<ConfigurationItemInfo> GetConfigurationItems(string name)
        {
            if( Packages == null )
                throw new InvalidOperationException();

            // Matching is exact and case-sensitive; duplicate names across packages all come back,
            // in package order, and the query runs lazily on enumeration.
            return Packages.SelectMany(p => p.Configuration).Where(item => item.Name == name);
        }
    }

    public class UnsupportedProject : Project
    {
        readonly string _originalName;

        public UnsupportedProject(string fileName)
        {
            _originalName = fileName;
            FileName = fileName;
        }

        public virtual string FileName { get; private set; }

    }
}
