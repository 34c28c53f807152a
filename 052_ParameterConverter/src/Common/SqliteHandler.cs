/*
 * Runs SQL text against an SQLite database file located next to the assembly that holds
 * GlobalProperties. Each method opens its own connection from ConnectionString, runs one statement
 * and closes it, so no connection is shared between calls. GetDataTable reports SQLite failures to
 * the user and sets GlobalProperties.DatabaseNotFoundError, and GetSqlDataReaderFirstRow turns
 * failures into null. ExecuteNonQuery and ExecuteScalar let exceptions reach the caller.
 * UILocalization supplies the localized texts for the error message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Core.Lib.Utils;
using ParameterConverter.Common.Logger;

namespace ParameterConverter.Common
{
    internal class SqliteHandler
    {
        /// <summary>
        /// Static fields initialize in textual order, so Mypath must stay above ConnectionString,
        /// which concatenates it directly with a resource string and adds no separator itself.
        /// </summary>
        static string Mypath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(GlobalProperties)).Location);
        public static string ConnectionString = "data source=" + Mypath + Properties.Resources.DPCDb3;

        /// <summary>
        /// Fills a table based on the Sql
        /// </summary>
        /// <param name="sql">sql to be executed</param>
        /// <returns>DataTable containing the result of the sql executed</returns>
        public static DataTable GetDataTable(string sql)
        {
            // A failed query still returns this table, empty, so callers see zero rows instead of
            // null. The invariant locale keeps sorting and comparison of its strings independent
            // of the user's culture.
            DataTable dt = new DataTable();
            dt.Locale = CultureInfo.InvariantCulture;
            try
            {
                SQLiteConnection cnn = new SQLiteConnection(ConnectionString);
                cnn.Open();

                SQLiteCommand mycommand = new SQLiteCommand(cnn);
                mycommand.CommandText = sql;

                SQLiteDataReader reader = mycommand.ExecuteReader();
                dt.Load(reader);
                reader.Close();
                cnn.Close();
            }
            catch (SQLiteException dbEx)
            {
                // Only SQLiteException is caught here; any other exception propagates to the
                // caller.
                GlobalProperties.DatabaseNotFoundError = true;
                MessageBox.Show(UILocalization("InvalidConfiguration") + " : " + dbEx.Message, UILocalization("Title"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return dt;
        }

        /// <summary>
        /// method to get UI text from localization database.
        /// </summary>
        /// <param name="text">resource key for ui text.</param>
        /// <returns></returns>
        public static string UILocalization(string text)
        {
            string UIText = string.Empty;
            try
            {
                // Keys are looked up under the /ParameterConverter/View/ path. On any lookup
                // exception the error is logged and an empty string is returned.
                UIText = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/" + text);
            }
            catch (Exception e)
            {
                DefaultLogger.Log.LogError("Localization Error: UI Localization in sqlhandler: " + e.Message + "\r\nStack trace:\r\n" + e.StackTrace);
            }
            return UIText;
        }

        /// <summary>
        /// Executes a non query
        /// </summary>
        /// <param name="sql">sql to be executed</param>
        /// <returns>returns the number of rows affected</returns>
        public static int ExecuteNonQuery(string sql)
        {
            SQLiteConnection cnn = new SQLiteConnection(ConnectionString);
            cnn.Open();

            DbCommand mycommand = new SQLiteCommand(cnn);
            mycommand.CommandText = sql;

            int rowsUpdated = mycommand.ExecuteNonQuery();
            cnn.Close();
            return rowsUpdated;
        }

        /// <summary>
        /// Executes an ExecuteScalar
        /// </summary>
        /// <param name="sql">sql to be executed</param>
        /// <returns>returns ExecuteScalar Result</returns>
        public static string ExecuteScalar(string sql)
        {
            SQLiteConnection cnn = new SQLiteConnection(ConnectionString);
            cnn.Open();

            DbCommand myCommand = new SQLiteCommand(cnn);
            myCommand.CommandText = sql;
            object value = myCommand.ExecuteScalar();
            cnn.Close();

            if (value != null)
            {
                // DBNull.Value also converts to an empty string, so a NULL column and an empty
                // result set both come back as string.Empty.
                return value.ToString();
            }
            return string.Empty;
        }

        public static Dictionary<string, Object> GetSqlDataReaderFirstRow(string _SQL)
        {
            Dictionary<string, Object> lcResultDictionary = new Dictionary<string, Object>();
            SQLiteDataReader lcSQLiteDataReader = null;
            SQLiteConnection lcConn = null;
            try
            {
                lcConn = new SQLiteConnection(ConnectionString);
                lcConn.Open();
                SQLiteCommand lcCommand = lcConn.CreateCommand();

                // string.Format with no arguments still parses braces, so "{{" becomes "{" and a
                // lone brace throws FormatException, which the catch below turns into a null
                // result.
                lcCommand.CommandText = string.Format(_SQL);
                // CloseConnection ties the connection's lifetime to the reader, so closing the
                // reader later also closes the connection.
                lcSQLiteDataReader = lcCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                if (lcConn != null)
                {
                    lcConn.Dispose();
                }
                return null;
            }

            if ((lcSQLiteDataReader != null) && (lcSQLiteDataReader.HasRows) && (lcSQLiteDataReader.Read()))
            {
                // Only the first row is read, and each column becomes an entry keyed by its name.
                // A duplicate column name, as in SELECT a, a, makes Add throw, so the second value
                // is logged as PC108 and skipped.
                for (int i = 0; i <= lcSQLiteDataReader.FieldCount - 1; i++)
                {
                    try
                    {
                        lcResultDictionary.Add(lcSQLiteDataReader.GetName(i), lcSQLiteDataReader[i]);
                    }
                    catch
                    {
                        DefaultLogger.Log.LogError("PC108:Unable to add row value");
                    }
                }
                lcSQLiteDataReader.Close();
                lcSQLiteDataReader.Dispose();

                return lcResultDictionary;
            }
            else
            {
                if (lcSQLiteDataReader != null)
                {
                    lcSQLiteDataReader.Close();
                    lcSQLiteDataReader.Dispose();
                }

                // Null means either that the query failed or that it returned no rows; callers
                // cannot tell the two apart.
                return null;
            }
        }
    }
}
