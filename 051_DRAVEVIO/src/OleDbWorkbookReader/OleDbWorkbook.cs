/*
 * Opens an OLE DB connection to a workbook file and exposes every table listed in that
 * connection's schema as a worksheet that shares the same connection. The constructor checks that
 * the file exists, builds and opens the connection, names the workbook after the file, and then
 * enumerates the schema. Dispose closes the connection, and each worksheet hears of that through
 * the connection's Disposed event and releases its cached rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using DRAVEVIO.DriveStartup.Excel;

namespace OleDbWorkbookReader
{
    internal class OleDbWorkbook : IWorkbook, IDisposable
    {
        private readonly List<IWorksheet> worksheets;

        private OleDbConnection connection;

        private string name;

        public OleDbWorkbook(string path, string connectionStringFormat)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(path + TextResources.StringTable.File_does_not_exist_, path);
            }
            worksheets = new List<IWorksheet>();
            connection = new OleDbConnection();
            // The format string must contain a {0} placeholder, which receives the file path; for
            // example "Data Source={0};" with C:\a.xls becomes "Data Source=C:\a.xls;".
            connection.ConnectionString = string.Format(connectionStringFormat, path);
            connection.Open();
            Name = Path.GetFileNameWithoutExtension(path);
            // This has to run after Open, because the schema query needs a live connection.
            LoadWorksheets();
        }

        private void LoadWorksheets()
        {
            IEnumerator enumerator = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DataRow dataRow = (DataRow)enumerator.Current;
                    // The raw TABLE_NAME is passed through unchanged; the worksheet derives its
                    // own display name from it.
                    worksheets.Add(new WorksheetModels.OleDbWorksheet(dataRow["TABLE_NAME"].ToString(), connection));
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public int WorksheetCount => worksheets.Count;

        public IEnumerable<IWorksheet> Worksheets => worksheets;

        public void Dispose()
        {
            if (connection != null)
            {
                // Disposing the connection raises its Disposed event, which makes each worksheet
                // drop its cached DataTable.
                connection.Dispose();
                connection = null;
            }
            worksheets.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
