using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// Named list type for allowed values; both constructors only pass through to List.
    /// </summary>
    public class FilteredValueList : List<ValueListItem>
    {
        public FilteredValueList()
        {
        }

        public FilteredValueList(IEnumerable<ValueListItem> collection) : base(collection)
        {
        }
    }
}
