/*
 * Reads the worksheets of a spreadsheet through an OleDb connection. The constructor opens the
 * connection and loads every table name from the provider's schema into a list. The worksheet
 * lookup and enumeration methods rely on that open connection, so they only work between
 * construction and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;


namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
  internal sealed class ExcelHelper : IDisposable
  {
    /// <summary>
    /// Example: "Sheet1$" gives group 1 "Sheet1", and "`Data`" gives "Data".
    /// </summary>
    private static readonly Regex _worksheetNameRegex = new Regex(@"^`?(.+?)`?[\$]?$"); //Group(0) - value + optional "$" at the end, Group(1) - value.
    private readonly IDSLoggerManager _loggerManager;
    private readonly List<string> worksheetNames;
    private OleDbConnection connection;

    internal ExcelHelper(string connectionString, IDSLoggerManager loggerManager)
    {
      _loggerManager = loggerManager;
      worksheetNames = new List<string>();
      connection = new OleDbConnection
      {
        ConnectionString = connectionString,
      };
      connection.Open();
      ReadDocumentSheetNames();
    }

    internal System.Collections.Generic.IEnumerable<DataTable> GetAllWorksheets()
    {
      // Lazy: each sheet is queried only when the caller advances the enumeration, so the helper
      // must not be disposed mid-loop.
      foreach (var ws in worksheetNames)
      {
        yield return GetWorksheet(ws);
      }
    }

    internal DataTable GetWorksheet(string name)
    {
      var match = _worksheetNameRegex.Match(name);
      // The lazy group needs at least one character, so only an empty name fails here.
      if (!match.Success)
      {
        throw new ArgumentException($"Name {name} wasn't recognized as valid worksheet name.", nameof(name));
      }
      _loggerManager.LogInformation("Parsing " + Environment.NewLine + $"{ name}");
      // The query uses the name exactly as passed, while the DataTable is named with the stripped
      // group 1 value.
      OleDbDataAdapter dataAdapter = new OleDbDataAdapter($"SELECT * FROM [{name}]", connection);

      try
      {
        DataTable table = new DataTable(match.Groups[1].Value);
        dataAdapter.Fill(table);

        return table;
      }
      finally
      {
        // The adapter is released whether Fill succeeds or throws.
        dataAdapter?.Dispose();
      }
    }

    internal bool WorksheetExist(string worksheetName)
    { 
      // List.Contains is an exact, case-sensitive match against the schema names, so callers must
      // pass a name as the schema stores it.
      return worksheetNames.Contains(worksheetName);
    }

    private void ReadDocumentSheetNames()
    {
      // Passing default as the restrictions applies no filter, so every row's TABLE_NAME is added.
      worksheetNames.AddRange(connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, default).Rows.OfType<DataRow>().Select(dr => dr["TABLE_NAME"].ToString()));
    }

    public void Dispose()
    {
      if (connection != null)
      {
        connection.Dispose();
        // Nulling the field makes a second Dispose call a no-op.
        connection = null;
      }
      if (worksheetNames != null)
      {
        worksheetNames.Clear();
      }
      GC.SuppressFinalize(this);
    }
  }
}
