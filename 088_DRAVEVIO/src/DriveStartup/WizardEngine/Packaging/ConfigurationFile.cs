/*
 * Maps one configuration entry of a package to XML attributes for XmlSerializer, keeping FullPath
 * and Version outside the XML so they are filled at runtime. After deserializing,
 * InitializeFullPath must run before FullPath is read. The shared Empty instance stands for "no
 * file", with its strings set to empty rather than null.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.WizardEngine.Packaging
{
    public class ConfigurationFile
    {
        public static ConfigurationFile Empty;

        [XmlAttribute("displayAs")]
        public virtual string Alias { get; set; }

        [XmlIgnore]
        public virtual string FullPath { get; set; }

        [XmlAttribute("icon")]
        public virtual string Icon { get; set; }

        [XmlAttribute("path")]
        public virtual string Path { get; set; }

        [XmlAttribute("removeEmptyColumns")]
        [DefaultValue(false)]
        public virtual bool RemoveEmptyColumns { get; set; }

        [XmlAttribute("reportType")]
        public virtual ReportType ReportType { get; set; }

        [XmlAttribute("requiredVersion")]
        public virtual string RequiredVersion { get; set; }

        [XmlIgnore]
        public virtual string Version { get; set; }

        /// <summary>
        /// Path.Combine ignores basePath when Path is rooted; for example "C:\pkg" and
        /// "reports\a.xml" give "C:\pkg\reports\a.xml".
        /// </summary>
        public virtual void InitializeFullPath(string basePath)
        {
            FullPath = System.IO.Path.Combine(basePath, Path);
        }

        public ConfigurationFile()
        {
        }

        static ConfigurationFile()
        {
            ConfigurationFile f = new ConfigurationFile();
            f.Path = string.Empty;
            f.FullPath = string.Empty;
            f.Version = string.Empty;
            f.Alias = string.Empty;
            f.RequiredVersion = string.Empty;
            f.Icon = string.Empty;
            Empty = f;
        }
    }
}
