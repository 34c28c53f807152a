/*
 * Fixed zero-based row and column indexes, plus a few names, that describe the layout of Invparam
 * spreadsheet sheets. The nested classes hold the positions for the config file and the Overview
 * tab.
 */
namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
  internal static class InvparamFormatDefs
  {
    internal const int CommentsLimit = 1000;
    internal const int FirstParameterColumn = 3;
    /// <summary>
    /// A value of 5 is one past ParameterUnitRow (4), the highest of the header row indexes, which
    /// run 0 to 4.
    /// </summary>
    internal const int FirstValueOffset = 5;
    internal const int OptionMultiplicityColumn = 2;
    internal const int ParameterAdressRow = 0;
    internal const int ParameterCommentRow = 3;
    internal const int ParameterDataTypeRow = 1;
    internal const int ParameterNameRow = 2;
    internal const int ParameterUnitRow = 4;
    internal const int SelectionRullesColum = 4;
    internal const int ValueColumn = 1;

    internal class ConfigFile
    {
      internal const int DriveSmartIdColumn = 1;
      internal const string ExtraInfo = "ExtraInfo_XML";
      internal const int InternalIdColumn = 5;
      internal const int ParameterAddressColumn = 4;
    }

    internal class Overview
    {
      internal const int ParameterAddressColumn = 2;
      internal const int SelectionFunctionColum = 4;
      internal const string TabName = "Overview";
    }
  }
}
