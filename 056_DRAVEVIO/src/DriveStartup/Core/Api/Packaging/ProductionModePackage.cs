/*
 * Package type for production mode. It mirrors the commissioning package but selects the steps
 * definition whose mode is Production.
 */
using System.Linq;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;

namespace DRAVEVIO.DriveStartup.Core.Api.Packaging
{
    /// <summary>
    /// Both package types serialize under the same root name, so the XML itself does not tell the
    /// modes apart.
    /// </summary>
    [XmlRoot("DriveStartupPackage")]
    public class ProductionModePackage : DriveStartupPackage
    {
        public ProductionModePackage()
        {
        }
        public ProductionModePackage(DriveStartupPackage dsPckg) : base(dsPckg)
        {
        }
        public override ConfigurationFile StepsDefinition => ApplicationConfiguration.StepsDefinitions.SingleOrDefault(sd => sd.Mode == DriveStartupMode.Production);
        public override DRAVEVIO.WizardEngine.Api.Packaging.IPackage Clone()
        {
            return new ProductionModePackage(this);
        }
    }
}
