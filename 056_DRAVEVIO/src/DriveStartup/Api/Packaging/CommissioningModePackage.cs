/*
 * Package type for commissioning mode. It selects the commissioning steps definition and clones
 * itself through the copying constructor, so copies keep this type.
 */
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.Api.Packaging
{
    [XmlRoot("DriveStartupPackage")]
    public class CommissioningModePackage : DriveStartupPackage
    {
        public CommissioningModePackage()
        {
        }
        public CommissioningModePackage(DriveStartupPackage dsPckg) : base(dsPckg)
        {
        }
        /// <summary>
        /// SingleOrDefault yields null when no definition has the commissioning mode, and throws
        /// when more than one does.
        /// </summary>
        public override ConfigurationFile StepsDefinition => ApplicationConfiguration.StepsDefinitions.SingleOrDefault(sd => sd.Mode == DriveStartupMode.Commissioning);
        public override DRAVEVIO.WizardEngine.Api.Packaging.IPackage Clone()
        {
            return new CommissioningModePackage(this);
        }
    }
}
