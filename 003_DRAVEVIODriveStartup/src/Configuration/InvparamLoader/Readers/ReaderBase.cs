using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// Base of the worksheet readers: cells by 1-based row and column, and comment rows skipped.
    /// A comment row is one whose first cell starts with "//".
    /// </summary>
    public abstract class ReaderBase<T> : IWorksheetReader<T>
    {
        private const string CommentMark = "//";

        protected readonly IDSLoggerManager m_loggerManager;

        protected ReaderBase(IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;
        }

        public abstract IEnumerable<T> Read(IWorksheet worksheet, object tag);

        IEnumerable IWorksheetReader.Read(IWorksheet worksheet, object tag) => Read(worksheet, tag);

        /// <summary>
        /// The cell's text; null past the last row or column.
        /// </summary>
        protected string ReadValue(IWorksheet worksheet, int row, int column)
        {
            return (row <= worksheet.RowsCount && column <= worksheet.ColumnsCount) ? worksheet[row - 1, column - 1]?.ToString() : null;
        }

        /// <summary>
        /// The trimmed address in the cell; an empty one is a format error unless allowed.
        /// </summary>
        protected string ReadAddress(IWorksheet worksheet, int row, int column, bool allowEmpty)
        {
            var address = ReadValue(worksheet, row, column)?.Trim();
            if (string.IsNullOrEmpty(address) && !allowEmpty)
            {
                throw new InvparamFormatException(string.Format(DiagnosticMessages.Reader_AddressMissing, worksheet.Name, row, column));
            }
            return address;
        }

        protected int SkipComments(IWorksheet worksheet, bool skipEmpty = false) => SkipComments(worksheet, 1, skipEmpty);

        /// <summary>
        /// The first row from <paramref name="row"/> on that is no comment (nor empty, when
        /// <paramref name="skipEmpty"/>), looking at most <see cref="InvparamFormatDefs.CommentsLimit"/> rows on.
        /// </summary>
        protected int SkipComments(IWorksheet worksheet, int row, bool skipEmpty)
        {
            for (int limit = row + InvparamFormatDefs.CommentsLimit; row <= worksheet.RowsCount && row < limit; row++)
            {
                var first = ReadValue(worksheet, row, 1);
                if (first != null && first.TrimStart().StartsWith(CommentMark)) { continue; }
                if (skipEmpty && string.IsNullOrWhiteSpace(first)) { continue; }
                break;
            }
            return row;
        }
    }
}
