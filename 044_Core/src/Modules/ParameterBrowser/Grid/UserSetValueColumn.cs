/*
 * Picks which user-set parameter view model a cell shows, using the column's Tag as an index into
 * the row's UserSetViewModels list.
 */
using Core.Lib.BaseClass;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace Core.Modules.ParameterBrowser.Grid
{
    public class UserSetValueColumn : ValueColumn
    {
        protected override ParameterViewModel GetParameter(DataGridCell cell, object dataItem)
        {
            BrowserParameterItem item = dataItem as BrowserParameterItem;

            UserSetValueColumn column = cell?.Column as UserSetValueColumn;

            // Tag must hold a boxed int, and any other value gives null. With three entries, Tag 2
            // selects the third, while Tag 3 or a null entry falls back to the base lookup.
            int? index = column?.Tag as int?;
            if (index != null && item != null && item.UserSetViewModels != null
                && index.Value >= 0 && index.Value < item.UserSetViewModels.Count)
            {
                var p = item.UserSetViewModels[index.Value];
                if (p != null)
                    return p;
            }

            return base.GetParameter(cell, dataItem);
        }
    }
}
