/*
 * Describes a drive startup package that is read from and written to XML, with its configuration,
 * software list and drive attributes. Clone makes a copy through the copy constructor. Command
 * queries are passed on to ApplicationConfiguration, and null is returned when it is missing.
 * IsAvailableInMasterSlaveMode decides whether the package can be used in a multi-drive setup. The
 * nullable CanBeMaster reaches XML through XmlCanBeMaster and XmlCanBeMasterSpecified, so the
 * attribute is written only when it has a value.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Packaging
{
    public class DriveStartupPackage : IPackage
    {
        public DriveStartupPackage()
        {
            // Starts as an empty array rather than null, so readers of a new package can enumerate
            // it directly.
            SoftwarePackages = new SoftwarePackage[0];
        }

        /// <summary>
        /// Shallow copy: Content, ApplicationConfiguration and the SoftwarePackages array are
        /// shared with the source. ExpressionEvaluator is reset to null instead of copied, and Mode
        /// is not copied, so it keeps its default value.
        /// </summary>
        public DriveStartupPackage(DriveStartupPackage dsPckg)
        {
            Path = dsPckg.Path;
            Content = dsPckg.Content;
            Enabled = dsPckg.Enabled;
            CanBeMaster = dsPckg.CanBeMaster;
            ApplicationConfiguration = dsPckg.ApplicationConfiguration;
            SoftwarePackages = dsPckg.SoftwarePackages;
            Version = dsPckg.Version;
            FileName = dsPckg.FileName;
            DriveType = dsPckg.DriveType;
            ExpressionEvaluator = null;
            Multipackage = dsPckg.Multipackage;
            Multiplicity = dsPckg.Multiplicity;
        }

        [XmlElement("DriveStartupConfiguration")]
        public virtual ApplicationConfiguration ApplicationConfiguration { get; set; }

        [XmlIgnore]
        public bool? CanBeMaster { get; set; }

        public XmlNode Content { get; set; }

        [XmlAttribute("driveType")]
        public string DriveType { get; set; }

        [XmlIgnore]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public IExpressionEvaluator ExpressionEvaluator { get; set; }

        [XmlIgnore]
        public string FileName { get; set; }

        [XmlIgnore]
        public bool IsCommonFieldReport
        {
            get
            {
                // The comparison ignores letter case and uses the invariant culture, so a
                // driveType read from XML in any casing still matches either constant.
                return ((String.Compare(DriveType, Constants.DRIVE_TYPE_DCD500, true, CultureInfo.InvariantCulture) == 0)
                    || (String.Compare(DriveType, Constants.DRIVE_TYPE_DCS500_CSS_FIELD_REPORT, true, CultureInfo.InvariantCulture) == 0));
            }
        }

        [XmlIgnore]
        public DriveStartupMode Mode { get; set; }

        [XmlAttribute("Multipackage")]
        public bool Multipackage { get; set; }

        [XmlAttribute("Multiplicity")]
        public int Multiplicity { get; set; }

        [XmlIgnore]
        public string Path { get; set; }

        [XmlArray("Softwares")]
        [XmlArrayItem("Software")]
        public virtual SoftwarePackage[] SoftwarePackages { get; set; }

        public virtual ConfigurationFile StepsDefinition
        {
            // Always null here; the property is virtual so derived packages can supply a
            // definition.
            get { return null; }
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        public virtual IPackage Clone()
        {
            return new DriveStartupPackage(this);
        }

        public string GetCommand(string key)
        {
            if (ApplicationConfiguration == null)
                return null;
            return ApplicationConfiguration.GetCommand(key);
        }

        public bool HasCommands()
        {
            // False when the configuration is missing, its command collection is null, or that
            // collection is empty.
            return ApplicationConfiguration != null && ApplicationConfiguration.Commands != null && ApplicationConfiguration.Commands.Any();
        }

        public bool IsAvailableInMasterSlaveMode()
        {
            if (IsCommonFieldReport)
                return false; // it is a field report and not a drive project

            if (!Multipackage)
                return false; // it is not a multi drive package

            // Unlike IsCommonFieldReport, these Contains checks are case-sensitive and match
            // substrings anywhere in the value.
            if (Version != null && Version.Contains(Constants.DRIVE_TYPE_FIELD_REPORT))
                return false; // it is a field report and not a drive project

            if (DriveType != null && DriveType.Contains(Constants.DRIVE_TYPE_FIELD_REPORT))
                return false; // it is a field report and not a drive project

            return true;
        }

        [XmlAttribute("canBeMaster")]
        public bool XmlCanBeMaster
        {
            // An unset CanBeMaster reads as false.
            get { return CanBeMaster.GetValueOrDefault(); }
            set { CanBeMaster = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool XmlCanBeMasterSpecified
        {
            // XmlSerializer writes canBeMaster only when this returns true. Reading the attribute
            // goes through the XmlCanBeMaster setter, which gives CanBeMaster a value.
            get { return CanBeMaster.HasValue; }
        }
    }
}
