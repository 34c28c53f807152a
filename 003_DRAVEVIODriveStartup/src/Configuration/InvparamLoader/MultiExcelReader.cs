using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader
{
    /// <summary>
    /// Universal parser class for excel files
    /// </summary>
    public class MultiExcelReader
    {
        /// <summary>
        /// Reference to the log manager.
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;


        /// <summary>
        /// Key represents the type of the object returned by the reader. Values are lists of objects created by all readers of the key type.
        /// </summary>
        private readonly Dictionary<Type, List<Object>> ReadData;

        /// <summary>
        /// Reference to the IExcelProvider to use in this class.
        /// </summary>
        private readonly IExcelProvider m_excelProvider;

        /// <summary>
        /// All registered readers
        /// </summary>
        private readonly List<ReaderRegistration> readers;

        /// <summary>
        /// Creates an instance of the MultiExcelReader class
        /// </summary>
        /// <param name="excelProvider">Required argument that is used to provide file reading capabilities</param>
        /// <param name="loggerManager">Required logging implementation.</param>
        public MultiExcelReader(IExcelProvider excelProvider, IDSLoggerManager loggerManager)
        {
            readers = new List<ReaderRegistration>();
            ReadData = new Dictionary<Type, List<object>>();
            m_loggerManager = loggerManager;
            m_excelProvider = excelProvider;
        }

        /// <summary>
        /// Clears the data in all * readers.
        /// </summary>
        public void ClearData()
        {
            // The lists are emptied but the keys are kept, so GetData for a registered type still
            // works and returns nothing. The readers' HasBeenUsed flags are left unchanged.
            foreach (var cacheList in ReadData.Values)
            {
                cacheList.Clear();
            }
        }

        /// <summary>
        /// Returns all read entries of the specified type.
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <returns>Enumerable of type T of all from all readers.</returns>
        public IEnumerable<T> GetData<T>()
        {
            // A type that was never registered throws KeyNotFoundException.
            return ReadData[typeof(T)].OfType<T>();
        }

        /// <summary>
        /// Parses the specified file with known set of options.
        /// </summary>
        /// <param name="fileName">The path to on-disk file to parse.</param>
        public void ParseFile(string fileName)
        {
            ParseFile(fileName, string.Empty, false);
        }

        /// <summary>
        /// Parses the specified file with optional set parameters.
        /// </summary>
        /// <param name="fileName">The path to on-disk file to parse.</param>
        /// <param name="tag">Any object to specify custom data that is passed to the readers.</param>
        /// <param name="removeEmptyColumns">If <code>true</code> all columns past single empty cell will be ignored.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="fileName"/> is <code>null</code>.</exception>
        /// <exception cref="FileNotFoundException">Thrown if file specified in <paramref name="fileName"/> doesn't exist.</exception>
        /// <exception cref="Exception">Thrown if a required reader has not been used.</exception>
        public void ParseFile(string fileName, object tag, bool removeEmptyColumns)
        {
            if (fileName == null) { throw new ArgumentNullException(nameof(fileName)); }
            ReadFile(fileName, tag, removeEmptyColumns);
        }

        /// <summary>
        /// Registers the new reader.
        /// </summary>
        /// <typeparam name="T">The type of the objects returned by the reader.</typeparam>
        /// <returns>Returns ReaderRegistration grouping all instance and configuration values.</returns>
        public IWorksheetReaderRegistration RegisterReader<T>(IWorksheetReader<T> reader)
        {
            var reg = new ReaderRegistration()
            {
                DataType = typeof(T),
                Instance = reader
            };
            readers.Add(reg);
            // Readers that share a result type share one list, so GetData<T> returns their
            // combined items. Creating the list here lets LoadFile and GetData index ReadData
            // without a missing key for any registered type.
            if (ReadData.ContainsKey(typeof(T)) == false) { ReadData.Add(typeof(T), new List<object>()); }
            return reg;
        }

        /// <summary>
        /// Perform low-levle file reading.
        /// </summary>
        /// <param name="worksheet">Worksheet to fetch value from.</param>
        /// <param name="row">1-based coordinate of row to fetch value from.</param>
        /// <param name="column">1-based coordinate of column to fetch value from.</param>
        /// <returns>Extracted value.</returns>
        protected string ReadValue(IWorksheet worksheet, int row, int column)
        {
            try
            {
                // Callers use 1-based coordinates and the indexer is 0-based, so row 1, column 1
                // reads cell [0, 0]. A coordinate past RowsCount or ColumnsCount yields null
                // instead of an exception. Values below 1 are not checked and go straight to the
                // indexer.
                return (row <= worksheet.RowsCount && column <= worksheet.ColumnsCount) ? worksheet[row - 1, column - 1].ToString() : null;
            }
            catch (Exception ex)
            {
                // The logged row and column are the 0-based indices, one less than the caller's
                // arguments.
                m_loggerManager.LogError(ex, string.Format("Error reading row:{0},column:{1}", row - 1, column - 1));
                throw;
            }
        }

        /// <summary>
        /// Processes one worksheet of the workbook.
        /// </summary>
        /// <param name="sheet">Worksheet to process.</param>
        /// <param name="reader">Reader registration that is used to process the worksheet.</param>
        /// <param name="tag">User defined value passed to the reader.</param>
        private void LoadFile(IWorksheet sheet, ReaderRegistration reader, object tag, bool removeEmptyColumns)
        {
            var values = this.ReadData[reader.DataType];
            // The tag reaches the reader only as its string form, paired with the column flag. A
            // null tag becomes null, and the one-argument ParseFile passes an empty string.
            foreach (var item in reader.Instance.Read(sheet, new Tuple<string, bool>(tag != null ? tag.ToString() : null, removeEmptyColumns)))
            {
                values.Add(item);
            }
            // This is set only after Read has been fully enumerated. If Read throws, the flag
            // stays false, but the items added before the throw remain in the list.
            reader.HasBeenUsed = true;
        }

        private void ReadFile(string fileName, object tag, bool removeEmptyColumns)
        {
            if (File.Exists(fileName))
            {
                // The workbook is disposed only after every sheet has been handed to its reader.
                using (var workbook = m_excelProvider.ReadFile(fileName))
                {
                    foreach (var sheet in workbook.Worksheets)
                    {
                        // The first registered reader whose predicate accepts the sheet takes it,
                        // so registration order sets priority. Each sheet goes to at most one
                        // reader.
                        ReaderRegistration usedReader = this.readers.FirstOrDefault(reg => reg.ApplyPredicate(sheet));
                        if (usedReader == null)
                        {
                            m_loggerManager.DebugLog("Worksheet " + sheet.Name + " will not be processed");
                            continue;
                        }

                        this.LoadFile(sheet, usedReader, tag, removeEmptyColumns);
                    }
                }
            }
            else
            {
                // A missing file throws here, before the required-reader check runs.
                throw new FileNotFoundException(fileName + " could not be found", fileName);
            }

            // This runs after every sheet is processed. Nothing here resets HasBeenUsed, so a
            // reader used while parsing an earlier file still counts as used for this one.
            var remainder = this.readers.FirstOrDefault(r => r.IsRequired && !r.HasBeenUsed);
            if (remainder != null)
            {
                // A required reader that no sheet matched fails the whole call. Items already
                // added from this file stay in ReadData.
                throw new Exception(string.Format("Error during processing of Attribute files. {0} reader is required but has not been used", remainder.DataType));
            }
        }


    }
}
