using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Reporting;

namespace DRAVEVIO.WizardEngine.Reporting
{
    /// <summary>
    /// Maps a CFR table component to the report's table: one row element per table row, one cell
    /// element per value. Other components give no table.
    /// </summary>
    public class CfrTableToReportMapper : ICfrTableToReportMapper
    {
        public XElement Map(IWizardComponent component)
        {
            if (!(component is DsCfrTable table))
            {
                return null;
            }

            var result = new XElement("Table");
            for (int row = 0; row < table.GetRowCount(); row++)
            {
                result.Add(new XElement("Row", table.GetRowValues(row).Select(value => new XElement("Cell", value))));
            }

            return result;
        }
    }
}
