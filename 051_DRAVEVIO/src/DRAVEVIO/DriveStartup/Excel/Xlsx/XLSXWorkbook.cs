/*
 * Wraps an open SpreadsheetDocument as an IWorkbook and builds one XLSXWorksheet per kept sheet
 * when it is constructed, so the sheet list is complete from the start. The workbook owns the
 * document: Dispose closes it and empties the sheet list. After that, Name still returns the file
 * name, but Worksheets and WorksheetCount show no sheets.
 */
using DRAVEVIO.DriveStartup.Excel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Excel.Xlsx
{
    public class XLSXWorkbook : IWorkbook, IDisposable
    {
        private SpreadsheetDocument m_spreadsheetDocument = null;
        private String m_name;

        private List<IWorksheet> m_worksheets = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XLSXWorkbook(String name, SpreadsheetDocument document)
        {
            m_name = name;
            m_spreadsheetDocument = document;

            m_worksheets = new List<IWorksheet>();

            WorkbookPart workbookPart = document.WorkbookPart;
            
            // Only sheets with no State attribute are kept, so a sheet with any state value,
            // hidden ones included, is left out. Order follows the Sheets element.
            IEnumerable<DocumentFormat.OpenXml.Spreadsheet.Sheet> sheets =
                workbookPart.Workbook.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>()
                .Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>().Where(s => s.State == null);

            foreach (DocumentFormat.OpenXml.Spreadsheet.Sheet sheet in sheets)
            {
                m_worksheets.Add(new XLSXWorksheet(sheet, workbookPart));
            }
        }

        public String Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_name; }
        }

        public int WorksheetCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_worksheets.Count(); }
        }

        public IEnumerable<IWorksheet> Worksheets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_worksheets; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The null check and the reset make a second Dispose call skip the document.
            if (m_spreadsheetDocument != null)
            {
                m_spreadsheetDocument.Close();
                m_spreadsheetDocument = null;
            }
            m_worksheets.Clear();
        }
    }
}
