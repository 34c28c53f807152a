using System;
using System.IO.Abstractions;

using DRAVEVIO.DriveStartup.Utils.Processes;

namespace DRAVEVIO.DriveStartup.Utils.Exports
{
    /// <summary>
    /// Allows to convert a resource document for editing
    /// </summary>
    public class ResxToWordExporter : IResxToWordExporter
    {
        #region Public methods

        /// <summary>
        /// The process factory and file system are injected so process launching and file checks
        /// can be substituted.
        /// </summary>
        public ResxToWordExporter(IProcessStarterFactory processStarterFactory, IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _processStarterFactory = processStarterFactory;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Converts a RESX file into a MS Word .DOCX file.
        /// </summary>
        /// <remarks>
        /// This method uses an external executable that will parse the RESX and translate
        /// each resource entry in a cell of a Word file. Tags are translated in a tag of
        /// the Word header. The document is then saved with a given name (i.e. DOCX file).
        /// </remarks>
        /// <param name="inputRESXPath"> The complete input RESX path to be converted</param>
        /// <param name="outputWORDPath"> The complete output WORD path to be created</param>
        /// <returns> True if conversion succeeded, false otherwise</returns>
        public bool ConvertResx2Word(string inputRESXPath, string outputWORDPath)
        {
            // Every failure, from building arguments to process exit, is logged and returned as
            // false, so callers never receive an exception from a conversion.
            try
            {
                // Build arguments
                string args = string.Format("\"{0}\" \"{1}\"", inputRESXPath, outputWORDPath);

                // Launch process
                ProcessStartArguments processStartArguments = new ProcessStartArguments
                {
                    WorkingDirectory = FileUtils.GetBinPath(),
                    FileName = ExporterExecutable,
                    Arguments = args,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };

                // Start the program to be executed
                using (IProcessStarter ps = _processStarterFactory.CreateProcessStarter(processStartArguments))
                {
                    // Both paths are wrapped in quotes in the argument string, so paths containing
                    // spaces reach the tool as single arguments.
                    ps.Start();

                    // Wait for the process to be finished
                    ps.WaitForExit();

                    // Success is judged only by a zero exit code; this method does not check that
                    // the output document exists.
                    return ps.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                // The exception is logged without the tool name or paths, so the log entry alone
                // does not show which conversion failed.
                _loggerManager.LogError(e, "Error starting the following process");
                return false;
            }
        }

        /// <summary>
        /// Converts a MS Word .DOCX file into a RESX file.
        /// </summary>
        /// <remarks>
        /// This method uses an external executable that will parse and analyze each cell of the
        /// Word table to retrieve the resource items. Tags are retrieved from the header of the
        /// Word document. The RESX file is then constructed with a given name.
        /// </remarks>
        /// <param name="inutWORDPath"> The complete input WORD path to be converted</param>
        /// <param name="outputRESXPath"> The complete output RESX path to be created</param>
        /// <returns> True if conversion succeeded, false otherwise</returns>
        public bool ConvertWord2Resx(string inutWORDPath, string outputRESXPath)
        {
            // Mirrors ConvertResx2Word with the importer tool and reversed file roles; keep the
            // two in step when changing launch options.
            try
            {
                // Build arguments
                string args = string.Format("\"{0}\" \"{1}\"", inutWORDPath, outputRESXPath);

                // Launch process
                ProcessStartArguments processStartArguments = new ProcessStartArguments
                {
                    WorkingDirectory = FileUtils.GetBinPath(),
                    FileName = ImporterExecutable,
                    Arguments = args,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };

                // Start the program to be executed
                using (IProcessStarter ps = _processStarterFactory.CreateProcessStarter(processStartArguments))
                {
                    ps.Start();

                    // Wait for the process to be finished
                    ps.WaitForExit();

                    // Only a zero exit code counts as success; this method does not check that the
                    // RESX output exists.
                    return ps.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                _loggerManager.LogError(e, "Error starting the following process");
                return false;
            }
        }

        /// <summary>
        /// Indicates if exporter tool is available or not
        /// </summary>
        /// <returns> True if exporter available, false otherwise</returns>
        public bool IsResx2WordAvailable()
        {
            // Checks the same bin folder that the conversion methods use as the working directory,
            // so a true result refers to the tool that would be launched.
            string exporterPath = _fileSystem.Path.Combine(FileUtils.GetBinPath(), ExporterExecutable);
            return _fileSystem.File.Exists(exporterPath);
        }

        /// <summary>
        /// Indicates if importer tool is available or not
        /// </summary>
        /// <returns> True if importer available, false otherwise</returns>
        public bool IsWord2ResxAvailable()
        {
            // Uses the injected file system, so tests can control availability without real files.
            string importerPath = _fileSystem.Path.Combine(FileUtils.GetBinPath(), ImporterExecutable);
            return _fileSystem.File.Exists(importerPath);
        }

        /// <summary>
        /// Show a document generated by exporter/importer tools
        /// </summary>
        /// <param name="path"> Path to the document</param>
        public void ShowGeneratedDocument(string path)
        {
            // Launch process
            ProcessStartArguments processStartArguments = new ProcessStartArguments
            {
                WorkingDirectory = System.IO.Directory.GetParent(path).FullName,
                FileName = path,
                CreateNoWindow = true
            };

            // Returns as soon as the document is launched. There is no wait, no exit code check,
            // and exceptions reach the caller. A path with no parent directory fails in GetParent
            // before launch.
            _processStarterFactory.CreateProcessStarter(processStartArguments).Start();
        }

        #endregion

        #region Protected constants

        /// <summary>
        /// A bare file name that is resolved against FileUtils.GetBinPath() for both launching and
        /// the availability check.
        /// </summary>
        protected const string ExporterExecutable = "resx2word.exe";

        protected const string ImporterExecutable = "word2resx.exe";

        #endregion

        #region Private fields

        private readonly IFileSystem _fileSystem;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IProcessStarterFactory _processStarterFactory;

        #endregion
    }
}
