
/*
 * Grid configuration that adds nothing to DataGridViewConfig.
 */
namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsCfrTableConfig : DataGridViewConfig
    {
        public DsCfrTableConfig()
		{
		}
    }
}
