using Core.Lib.BaseClass;
using System.Collections.Generic;
using System.Linq;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// Named list type for allowed values; the first two only pass through to List.
    /// </summary>
    public class FilteredValueList : List<ValueListItem>
    {
        public FilteredValueList()
        {
        }

        public FilteredValueList(IEnumerable<ValueListItem> collection) : base(collection)
        {
        }

        /// <summary>
        /// Keeps the entries whose position the configuration lists as visible; with none listed, all.
        /// </summary>
        public FilteredValueList(IList<ValueListItem> collection, List<int> visibleSelectionListItems)
            : base(visibleSelectionListItems == null || visibleSelectionListItems.Count == 0
                ? collection : collection.Where((item, i) => visibleSelectionListItems.Contains(i)))
        {
        }
    }
}
