/*
 * Supplies parameter grid items on request and raises DataChanged so views can fetch again.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Views.ParametersView
{
    public interface IParametersViewDialogDataSource
    {
        IEnumerable<ParametersViewGridItem> GetData();
        event System.EventHandler DataChanged;
    }
}
