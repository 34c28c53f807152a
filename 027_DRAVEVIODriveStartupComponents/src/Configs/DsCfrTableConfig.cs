using DRAVEVIO.Model.Designers.Cfr.CfrTable;
using DRAVEVIO.Model.Resource;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// Grid configuration with no settings beyond those of DataGridViewConfig.
    /// </summary>
    public class DsCfrTableConfig : DataGridViewConfig
    {
        public DsCfrTableConfig()
		{
		}
    }
}
