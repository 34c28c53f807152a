/*
 * Reads a whole file into a string and writes a string out to a file, opening a new StreamReader
 * or StreamWriter on each call. Neither method lets an IO error escape: each logs it through the
 * shared Logger, closes any stream it opened, and returns an empty string or false.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.IO;

namespace Core.Modules.WorkSpace
{
    /// <summary>
    /// This is Implementation for Workspace reader and writer
    /// </summary>
    /// <seealso cref="Core.Lib.Interface.IWorkspaceFileReaderWriter" />
    public class WorkspaceFileReaderWriter : IWorkspaceFileReaderWriter
    {
        /// <summary>
        /// Reads from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public string ReadFromFile(string fileName)
        {
            // Declared outside the try so the catch can close a reader that opened before the
            // failure.
            StreamReader sr = null;
            try
            {
                string returnData = string.Empty;

                sr = new StreamReader(fileName);

                // The loop body runs exactly once, reading the rest of the file in one call.
                do
                {
                    returnData = sr.ReadToEnd();
                } while (false);

                sr.Close();
                return returnData;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Reading from file: " + fileName + " And Exception is: " + e.Message);
                if (sr != null)
                    sr.Close();

                // A failed read returns the same empty string as reading an empty file.
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes to file.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public bool WriteToFile(string data, string fileName)
        {
            StreamWriter sw = null;
            try
            {
                // Opening a StreamWriter on a path replaces any existing content rather than
                // appending.
                sw = new StreamWriter(fileName);
                do
                {
                    sw.Write(data);
                } while (false);

                sw.Close();

                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Writing  to: " + fileName + ", Content: " + data + ", Exception: " + e.Message);
                if (sw != null)
                    sw.Close();

                return false;
            }
        }  
    }
}
