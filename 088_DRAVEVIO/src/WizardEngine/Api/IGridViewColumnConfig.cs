/*
 * Settings for one grid view column: its name, column type and visibility.
 */
using DRAVEVIO.Model.Configuration;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface IGridViewColumnConfig
    {
        string Name { get; set; }
        DataGridViewColumnType Type { get; set; }
        bool Visible { get; set; }
    }
}
