using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Excel
{
    public class ExcelUtils
    {
        /// <summary>
        /// Convert a column name to a column number.
        /// 
        /// Column names are A-Z, then AA-AB on so on.  Column 1 = A
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ColNameToColNumber(String name)
        {
            // Base-26 with no zero digit, so "AB" = (26*1) + 2 = 28. Letters outside A-Z are not
            // rejected and give wrong numbers.
            return name.ToUpper().Aggregate(0, (column, letter) => 26 * column + letter - 'A' + 1);
        }

        /// <summary>
        /// Convert a column number (one-based) to a column name
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ColNumberToColName(int columnNumberOneBased)
        {
            int baseLetter = Convert.ToInt32('A');
            int index = columnNumberOneBased - 1;
            String columnName = String.Empty;

            // Recurse on the quotient for the leading letters, e.g. 28 gives index 27, prefix from
            // 27/26 = 1 ("A") and last letter 27%26 = 1 ("B"), so "AB".
            if (columnNumberOneBased > 26)
                columnName = ColNumberToColName(index / 26);

            return columnName + Convert.ToChar(baseLetter + index % 26).ToString();
        }

        /// <summary>
        /// Pulls the column name out of a string like "C4" and returns the "C" part
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetColNameFormCellReference(string cellReference)
        {
            // Only upper-case letters match, so "c4" throws; text after the digits is not checked.
            Match m = new Regex(@"^([A-Z]+)\d+").Match(cellReference);
            if (!m.Success)
                throw new ArgumentException(cellReference + " is not a valid Cell Reference", "cellReference");
            else
                return m.Groups["1"].Value;
        }
    }
}
