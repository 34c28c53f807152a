using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace DRAVEVIO.DriveStartup.Excel.Xlsx
{
   public partial class XLSXWorksheet
   {
      /// <summary>
      /// Reads the sheet's cells into the grid, shared strings resolved, then aligns it.
      /// </summary>
      void Init()
      {
         var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
         var sharedStringTable = workbookPart.SharedStringTablePart?.SharedStringTable;
         sheetValue = GetSheetData(worksheetPart.Worksheet.GetFirstChild<SheetData>(), sharedStringTable);
         AlignData();
      }
   }
}
