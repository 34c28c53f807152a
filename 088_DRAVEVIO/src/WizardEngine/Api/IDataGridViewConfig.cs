/*
 * Declares grid settings: an edit flag and a list of column configurations.
 */
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface IDataGridViewConfig
    {
        bool AllowEdit { get; set; }

        List<IGridViewColumnConfig> GetColumns();
    }
}
