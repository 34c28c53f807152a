/*
 * Describes a software package as an XML-serializable set of configuration files plus a version
 * attribute. Info is excluded from serialization, so after deserializing it stays unset until code
 * assigns it.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using System.Xml.Serialization;

// ReSharper disable InconsistentNaming
namespace DRAVEVIO.DriveStartup.Packaging
{
    #region using directives


    #endregion

    public class SoftwarePackage
    {
        private ConfigurationFile configParam;
        private ISoftwareInfo info;
        private ConfigurationFile loadingPackage;
        private ConfigurationFile[] manuals;
        private ConfigurationFile paramsDescription;
        private ConfigurationFile paramfile;
        private string version;

        /// <summary>
        /// Starts every file property at ConfigurationFile.Empty and Manuals at an empty array, so
        /// a fresh instance holds no null file entries until a caller assigns one; Info and Version
        /// are left unset.
        /// </summary>
        public SoftwarePackage()
        {
            ConfigParam = ConfigurationFile.Empty;
            LoadingPackage = ConfigurationFile.Empty;
            Manuals = new ConfigurationFile[0];
            ParametersDescription = ConfigurationFile.Empty;
            ParamInfo = ConfigurationFile.Empty;
        }

        [XmlElement("ConfigParam")]
        public ConfigurationFile ConfigParam
        {
            get { return configParam; }
            set { configParam = value; }
        }

        [XmlIgnore]
        public ISoftwareInfo Info
        {
            get { return info; }
            set { info = value; }
        }

        [XmlElement("LoadingPackage")]
        public ConfigurationFile LoadingPackage
        {
            get { return loadingPackage; }
            set { loadingPackage = value; }
        }

        /// <summary>
        /// Serialized as a Manuals element that wraps one Manual element per file.
        /// </summary>
        [XmlArray("Manuals")]
        [XmlArrayItem("Manual")]
        public ConfigurationFile[] Manuals
        {
            get { return manuals; }
            set { manuals = value; }
        }

        [XmlElement("ParamsDescription")]
        public ConfigurationFile ParametersDescription
        {
            get { return paramsDescription; }
            set { paramsDescription = value; }
        }

        /// <summary>
        /// The XML element is named ParamInfo while the backing field is paramfile; both hold the
        /// same value.
        /// </summary>
        [XmlElement("ParamInfo")]
        public ConfigurationFile ParamInfo
        {
            get { return paramfile; }
            set { paramfile = value; }
        }

        /// <summary>
        /// Written as an attribute on the package element rather than as a child element.
        /// </summary>
        [XmlAttribute("version")]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
    }

}
