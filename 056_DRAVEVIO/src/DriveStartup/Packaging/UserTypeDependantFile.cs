/*
 * Adds a startup mode to a configuration file, serialized as its mode XML attribute, so each file
 * entry can be tied to a DriveStartupMode value.
 */
using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using System.Xml.Serialization;

// ReSharper disable InconsistentNaming
// - match Drive Manager file attributes

namespace DRAVEVIO.DriveStartup.Packaging
{
    public class UserTypeDependantFile : ConfigurationFile
    {
        private DriveStartupMode mode;

        public UserTypeDependantFile()
        {
        }

        [XmlAttribute("mode")]
        public DriveStartupMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }
    }
}
