/*
 * Pairs a ParameterViewModel with a column identifier, both set once through the constructor and
 * read-only from outside.
 */
using Core.Lib.BaseClass;

namespace Core.Utils
{
    public class ParameterBrowserCopyItem
    {
        public ParameterBrowserCopyItem(ParameterViewModel par, string columnId)
        {
            ColumnId = columnId;
            Parameter = par;
        }

        public string ColumnId { get; private set; }

        public ParameterViewModel Parameter { get; private set; }
    }
}
