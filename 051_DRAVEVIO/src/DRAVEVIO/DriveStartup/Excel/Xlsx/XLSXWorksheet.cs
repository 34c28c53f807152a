/*
 * Turns one OpenXML worksheet into a grid of strings behind IWorksheet. GetSheetData walks rows by
 * RowIndex and GetRowData walks cells by column, filling gaps with empty entries and resolving
 * shared strings through the workbook's table. AlignData then trims trailing blank cells and rows
 * and pads every row to the widest width. The indexer and count properties call Init while
 * sheetValue is still null, so the grid is built on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace DRAVEVIO.DriveStartup.Excel.Xlsx
{
   public partial class XLSXWorksheet : IWorksheet
   {
      public XLSXWorksheet(Sheet sheet, WorkbookPart workbookPart)
      {
         this.workbookPart = workbookPart;
         this.sheet = sheet;
      }
      
      /// <summary>
      /// Null until the grid is loaded; the accessors test it to decide whether to call Init.
      /// </summary>
      List<List<string>> sheetValue;
      readonly WorkbookPart workbookPart;
      readonly Sheet sheet;

      // Worksheet size limits of the SpreadsheetML format.
      const long MaxRowIndex = 1048576;
      const int MaxColumnIndex = 16384;

      /// <summary>
      /// Builds one list per row index from 1 up to the last Row's RowIndex, so list position i
      /// holds row i+1; e.g. rows 1 and 3 give [row 1, empty list, row 3].
      /// </summary>
      List<List<string>> GetSheetData(SheetData sheetData, SharedStringTable sharedStringTable)
      {
         var result = new List<List<string>>();
         var maxRowIndex = sheetData.Elements<Row>().LastOrDefault();
         if (maxRowIndex == null)
         {
            return result;
         }
         if (maxRowIndex.RowIndex != null && maxRowIndex.RowIndex.Value > MaxRowIndex)
         {
            throw new FormatException("Row index " + maxRowIndex.RowIndex.Value + " exceeds the worksheet limit.");
         }
         var rowsByIndex = new Dictionary<long, Row>();
         foreach (var r in sheetData.Elements<Row>())
         {
            // Rows without an index are skipped, and a repeated index keeps its first Row.
            if (r.RowIndex != null && !rowsByIndex.ContainsKey(r.RowIndex.Value))
            {
               rowsByIndex.Add(r.RowIndex.Value, r);
            }
         }
         for (var i = 1L; i <= maxRowIndex.RowIndex; i++)
         {
            Row row;
            rowsByIndex.TryGetValue(i, out row);
            if (row != null)
            {
               result.Add(GetRowData(row, sharedStringTable));
            }
            else
            {
               result.Add(new List<string>());
            }
         }
         return result;
      }

      /// <summary>
      /// Returns cell texts for columns 1 up to the last cell's column, with empty strings where no
      /// cell exists; e.g. cells A5 and C5 give [A5 text, "", C5 text].
      /// </summary>
      List<string> GetRowData(Row row, SharedStringTable sharedStringTable)
      {
         var rowData = new List<string>();
         var maxCell = row.Elements<Cell>().LastOrDefault();
         if (maxCell == null)
         {
            return rowData;
         }
         var maxCellIndex = ExcelUtils.ColNameToColNumber(ExcelUtils.GetColNameFormCellReference(maxCell.CellReference));
         if (maxCellIndex > MaxColumnIndex)
         {
            throw new FormatException("Column index " + maxCellIndex + " exceeds the worksheet limit.");
         }
         var cellsByReference = new Dictionary<string, Cell>();
         foreach (var c in row.Elements<Cell>())
         {
            // Cells without a reference are skipped, and a repeated reference keeps the first
            // cell.
            if (c.CellReference != null && c.CellReference.Value != null && !cellsByReference.ContainsKey(c.CellReference.Value))
            {
               cellsByReference.Add(c.CellReference.Value, c);
            }
         }
         for (var i = 1; i <= maxCellIndex; i++)
         {
            // The key is rebuilt from column letters plus the row's own index, so it matches
            // CellReference only when that uses the same form, such as C5.
            var cellReference = ExcelUtils.ColNumberToColName(i) + row.RowIndex;
            Cell cell;
            cellsByReference.TryGetValue(cellReference, out cell);
            if (cell == null)
            {
               rowData.Add(String.Empty);
               continue;
            }
            // For a shared string the cell value is an index into the table; other cells give
            // the text of their value, or their own inner text when they have no value.
            if (cell.DataType != null && cell.DataType == CellValues.SharedString)
            {
               var sharedStringIndex = Int32.Parse(cell.CellValue.InnerText);
               if (sharedStringIndex < 0 || sharedStringIndex >= sharedStringTable.ChildElements.Count)
               {
                  throw new FormatException("Shared string index " + sharedStringIndex + " is out of range.");
               }
               rowData.Add(sharedStringTable.ChildElements[sharedStringIndex].InnerText);
            }
            else
            {
               rowData.Add(cell.CellValue != null ? cell.CellValue.InnerText : cell.InnerText);
            }
         }
         return rowData;
      }

      /// <summary>
      /// Trims each row's trailing empty strings while finding the widest, drops trailing empty
      /// rows, then pads every row to that width; e.g. [a,""], [b,c], [] becomes [a,""], [b,c].
      /// </summary>
      void AlignData()
      {
         var columnsCount = 0;
         foreach (var row in sheetValue)
         {
            TrimList(row);
            if (columnsCount < row.Count)
            {
               columnsCount = row.Count;
            }
         }

         TrimList(sheetValue);


         foreach (var row in sheetValue)
         {
            while (row.Count < columnsCount)
            {
               row.Add(String.Empty);
            }
         }
      }

      /// <summary>
      /// Walks from the end and removes entries until a non-empty one is met, so blanks between
      /// values stay.
      /// </summary>
      void TrimList(List<string> list)
      {
         for (var i = list.Count; i > 0; i--)
         {
            if (!String.IsNullOrEmpty(list.ElementAt(i - 1)))
            {
               break;
            }
            list.RemoveAt(i - 1);
         }
      }

      /// <summary>
      /// Same walk for rows: trailing rows with no entries are removed, and an inner empty row
      /// stays.
      /// </summary>
      void TrimList(List<List<String>> list)
      {
         for (var i = list.Count; i > 0; i--)
         {
            if (list.ElementAt(i - 1).Count != 0)
            {
               break;
            }
            list.RemoveAt(i - 1);
         }
      }

      public string Name => sheet.Name;

      public object this[int row, int column] 
      {
         get
         {
            if (sheetValue == null)
            {
               Init();
            }
            // Row and column are zero-based into the loaded grid; indexes outside it throw from
            // List.
            return sheetValue[row][column];
         }
      }

      public int RowsCount 
      {
         get 
         {
            if (sheetValue == null)
            {
               Init();
            }
            return sheetValue.Count;
         }
      }

      public int ColumnsCount 
      {
         get 
         {
            if (sheetValue == null)
            {
               Init();
            }
            if (sheetValue.Count == 0)
            {
               return 0;
            }
            // Reads the first row's width, which matches every row once AlignData has padded them.
            return sheetValue.First().Count;
         }
      }
   }
}
