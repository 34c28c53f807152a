/*
 * Opens a spreadsheet read-only with the OpenXML SDK and returns it wrapped as an IWorkbook.
 */
using DRAVEVIO.DriveStartup.Excel;
using DocumentFormat.OpenXml.Packaging;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Excel.Xlsx
{
    public class XLSXProvider : IExcelProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IWorkbook ReadFile(string fileName)
        {
            // Open the document read-only.
            SpreadsheetDocument spreadSheet = SpreadsheetDocument.Open(fileName, false);

            // The workbook now holds the open document, and disposing the workbook closes the
            // file.
            IWorkbook workbook = new XLSXWorkbook(fileName, spreadSheet);

            return workbook;
        }
    }
}
