using System;
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Excel;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration.InvparamLoader
{
    /// <summary>
    /// Reads the items of one worksheet; the tag is what the caller passed to the parse.
    /// </summary>
    public interface IWorksheetReader
    {
        IEnumerable Read(IWorksheet worksheet, object tag);
    }

    /// <summary>
    /// Reads items of type T from one worksheet.
    /// </summary>
    public interface IWorksheetReader<out T> : IWorksheetReader
    {
        new IEnumerable<T> Read(IWorksheet worksheet, object tag);
    }

    /// <summary>
    /// A reader registered with a multi-sheet reader: which worksheets it takes, and whether one must.
    /// </summary>
    public interface IWorksheetReaderRegistration
    {
        IWorksheetReaderRegistration ApplyWhen(Predicate<IWorksheet> applyPredicate);

        IWorksheetReaderRegistration IsRequired();
    }
}
