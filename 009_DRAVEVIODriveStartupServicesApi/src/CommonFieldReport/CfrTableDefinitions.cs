/*
 * Names the XML elements of a table and builds relative XPath strings from them for finding the
 * header and row collections.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport
{
    public class CfrTableDefinitions
    {
        public const string HeaderNode = "header";
        public const string HeaderValue = "name";
        public const string RowNode = "row";
        public const string RowsNode = "rows";
        public const string RowValue = "item";

        /// <summary>The table element that holds the header and the rows, as the view model writes them.</summary>
        public const string XmlTableTag = RowsNode;
        /// <summary>
        /// Header and row collections share the "row" element name; cells use "item".
        /// </summary>
        public const string HeaderValuesCollection = RowNode;
        public const string RowValuesCollection = RowNode;
        public const string CellValue = RowValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string XPathForHeaderValuesCollection()
        {
            // Argument indexes put the header before the row, so the result is "rows/header/row".
            return string.Format("{0}/{2}/{1}", RowsNode, RowNode, HeaderNode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string XPathForRowsCollection()
        {
            // Yields "rows/row/row": the rows element, then a row, then the row elements nested in
            // it.
            return string.Format("{0}/{1}/{2}", RowsNode, RowNode, RowNode);
        }
    }
}
