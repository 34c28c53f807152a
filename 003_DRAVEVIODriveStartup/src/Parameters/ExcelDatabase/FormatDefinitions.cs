/*
 * Fixed layout of a tab-separated parameter table: the header text, the zero-based position of
 * each field, and the separators between cells and rows. The column indexes follow the order of
 * the header cells, and the unnamed first cell holds the address.
 */
namespace DRAVEVIO.DriveStartup.Parameters.ExcelDatabase
{
    /// <summary>
    /// Class for defining XLS-file to be readable by this library
    /// </summary>
    internal class FormatDefinitions
    {
        internal const string Header = "\t" + // <- Address
                                       "Alt\t" +
                                       "Name\t" +
                                       "Unit\t" +
                                       "Family\t" +
                                       "Min\t" +
                                       "Max\t" +
                                       "Def\t" +
                                       "Int. Scaling\t" +
                                       "Descr";

        /// <summary>
        /// Column 1, "Alt", has no index constant.
        /// </summary>
        internal const int AddressColumn = 0;
        internal const int NameColumn = 2;
        internal const int UnitColumn = 3;
        internal const int FamilyColumn = 4;
        internal const int MinimumColumn = 5;
        internal const int MaximumColumn = 6;
        internal const int DefaultValueColumn = 7;
        internal const int ScalingColumn = 8;
        internal const int DescriptionColumn = 9;
        /// <summary>
        /// This matches the ten cells in Header.
        /// </summary>
        internal const int ColumnsCount = 10;

        internal const char Separator = '\t';      

        /// <summary>
        /// Both sub-table headers end with a tab before the row separator.
        /// </summary>
        internal const string BitValuesHeaders = "Bit\tName\tValue\tMeaning\t\n";
        internal const string EnumValuesHeaders = "Value\tName\tMeaning\t\n";

        internal const char TableRowSeparator = '\n';
    }
}
