/*
 * Contract turning one wizard component into an XML element for reports.
 */
using System.Xml.Linq;

using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.WizardEngine.Api.Reporting
{
    public interface ICfrTableToReportMapper
    {
        XElement Map(IWizardComponent component);
    }
}
