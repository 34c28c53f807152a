/*
 * A named, disposable workbook that gives its worksheets both as a sequence and as a separate
 * count.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Excel
{
    public interface IWorkbook : IDisposable
    {
        IEnumerable<IWorksheet> Worksheets { get; }

        int WorksheetCount { get; }

        string Name { get; }
    }
}
