/*
 * Supplies IWorkbook objects read through OLE DB: ReadFile passes the file name and whatever
 * ConnectionString was set beforehand to a new OleDbWorkbook.
 */
using System.Data.OleDb;
using OleDbWorkbookReader;

namespace DRAVEVIO.DriveStartup.Excel.OleDb
{
   public class OleDbProvider : IExcelProvider
   {
      string connectionString;

      public string ConnectionString
      {
         get { return connectionString; }
         set { connectionString = value; }
      }
      
      public IWorkbook ReadFile(string fileName)
      {
         return new OleDbWorkbook(fileName, ConnectionString);
      }
   }
}
