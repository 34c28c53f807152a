using System.Collections.Generic;
using System.Linq;

namespace EthernetScannerTool
{
    /// <summary>
    /// An ini value that holds a comma list, for example "10000,2000,500": composed from its items
    /// and split back into them in the same order.
    /// </summary>
    internal static class CommaSeparatedLineHandler
    {
        public static string Compose(IEnumerable<string> items) => string.Join(",", items);

        /// <summary>
        /// A missing or empty line gives null, so the caller pads with empty items.
        /// </summary>
        public static List<string> Decompose(string line) => string.IsNullOrEmpty(line) ? null : line.Split(',').ToList();
    }
}
