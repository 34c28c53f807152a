/*
 * Presents one table of a shared OLE DB connection as a worksheet. The whole table is read into a
 * DataTable only on first use of the indexer, ColumnsCount or RowsCount, and later reads use that
 * cache. The display name comes from the table name through a regex, while queries use the raw
 * name. The cache is released either when the worksheet is disposed or when the shared connection
 * raises Disposed.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using DRAVEVIO.DriveStartup.Excel;

namespace WorksheetModels
{
    internal class OleDbWorksheet : IWorksheet, IDisposable
    {
        private static readonly Regex TableNamePattern;

        private readonly OleDbConnection connection;

        private DataTable data;

        private string name;

        private readonly string tableName;

        internal OleDbWorksheet(string tableName, OleDbConnection connection)
        {
            // The unanchored pattern skips leading '$' characters and takes the first run of word
            // characters, whitespace, '!' or '_'. For example, "Sheet1$" yields "Sheet1" and
            // "Q1-Data$" yields "Q1".
            Match match = TableNamePattern.Match(tableName);
            if (match.Success)
            {
                Name = match.Groups["TableName"].Value;
            }
            else
            {
                Name = tableName;
            }
            // The original name is kept because the SELECT must use the exact source table name.
            this.tableName = tableName;
            this.connection = connection;
            // The worksheet subscribes so that its cached rows are dropped when the shared
            // connection is disposed.
            connection.Disposed += OnConnectionDisposed;
        }

        public void Dispose()
        {
            if (data != null)
            {
                data.Dispose();
            }
            data = null;
            // Unsubscribing stops the connection from keeping a reference to this worksheet.
            connection.Disposed -= OnConnectionDisposed;
        }

        private void OnConnectionDisposed(object sender, EventArgs e)
        {
            if (data != null)
            {
                data.Dispose();
            }
            data = null;
            connection.Disposed -= OnConnectionDisposed;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public object this[int row, int column]
        {
            get
            {
                if (!DataLoaded)
                {
                    LoadData();
                }
                // Both row and column are zero-based positions into the loaded DataTable.
                return data.Rows[row][column];
            }
        }

        private void LoadData()
        {
            // Brackets quote the name and any ']' is doubled, so "a]b" becomes "[a]]b]".
            string quotedTableName = string.Concat("[", tableName.Replace("]", "]]"), "]");
            using (OleDbDataAdapter oleDbDataAdapter = new OleDbDataAdapter("SELECT * FROM " + quotedTableName, connection))
            {
                data = new DataTable(Name);
                oleDbDataAdapter.Fill(data);
            }
        }

        public int ColumnsCount
        {
            get
            {
                if (!DataLoaded)
                {
                    LoadData();
                }
                return data.Columns.Count;
            }
        }

        public int RowsCount
        {
            get
            {
                if (!DataLoaded)
                {
                    LoadData();
                }
                return data.Rows.Count;
            }
        }

        /// <summary>
        /// A null cache means the data was either never loaded or has been released by Dispose or
        /// by disposal of the connection.
        /// </summary>
        private bool DataLoaded => data != null;

        static OleDbWorksheet()
        {
            TableNamePattern = new Regex("[\\$]*(?<TableName>[\\w\\s!_]+)[\\$]*");
        }
    }
}
