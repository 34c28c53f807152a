/*
 * Turns the application's command-line arguments into a list of files to open, stored on the
 * passed arguments object. Parse sends the whole argument list to ParseStartUpArgs when any
 * argument contains the composer name file key. Otherwise it checks each argument as an existing
 * file and maps its extension to a file kind. ParseStartUpArgs has the arguments object parse a
 * startup file, then turns that file's parameter file list into ParameterFile entries. Both
 * methods return 0 or -1 and report problems through the out message or the logger.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Services;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using GarrotroCommWrapper;

namespace Core.Common
{
    public class StartupArgsParser
    {
        private IFileSystem _fileSystem;
        private LocalizationProvider _localization;
        private ICustomLogger _logger;

        public StartupArgsParser(ICustomLogger logger, LocalizationProvider localization, IFileSystem fileSystem)
        {
            _logger = logger;
            _localization = localization;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Returns 0 for null or empty arguments, and 0 when at least one file was collected, even
        /// if a warning message was also set; otherwise it returns -1. Arguments that don't name an
        /// existing file are skipped without a message, and extensions are compared ignoring case.
        /// </summary>
        public int Parse(DriveComposerArguments args, out string message)
        {
            message = string.Empty;
            if ((args is null) || (args.Args is null))
                return 0;
            if (args.Args.Length == 0)
                return 0;
            // The test runs on every argument, so a single matching argument sends all of them
            // down the startup file path.
            if (args.Args.Any(q => q.Contains(CommConstants.COMPOSER_NAME_FILE_KEY)))
                return ParseStartUpArgs(args, out message);

            List<FileToOpen> filesToOpen = new List<FileToOpen>();
            // Detect Workspace and project file passed as arguments during DriveComposer startup
            try
            {
                string[] args1 = args.Args;
                for (int index = 0; index < args1.Length; ++index)
                {
                    string arg = args1[index];
                    IFileInfo fileInfo = _fileSystem.FileInfo.FromFileName(arg);
                    if (fileInfo == null || !fileInfo.Exists)
                        continue;

                    string extension = _fileSystem.Path.GetExtension(arg);
                    if (string.Equals(".pdm", extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        filesToOpen.Add(new FileToOpen(AssociatedFiles.ParameterFile, arg));
                    }
                    else if (string.Equals(".uff", extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        filesToOpen.Add(new FileToOpen(AssociatedFiles.CustomParameterFile, arg));
                    }
                    else if (string.Equals(".workspace", extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        filesToOpen.Add(new FileToOpen(AssociatedFiles.WorkspaceFile, arg));
                    }
                    else if (string.Equals(".pddz", extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        filesToOpen.Add(new FileToOpen(AssociatedFiles.DriveStartupProjectFile, arg));
                    }
                    else if (string.Equals(".pdd", extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        filesToOpen.Add(new FileToOpen(AssociatedFiles.OldDriveStartupProjectFile, arg));
                    }
                    else
                    {
                        message = _localization.GetTranslation("MSG_WRONG_FILE_EXTENSION") + System.Environment.NewLine + _localization.GetTranslation("INF_OPEN_SUPPORTED_FILES");
                        break;
                    }
                }
            }
            catch (Exception)
            {
                message = _localization.GetTranslation("ERR_CMD_PARAMETER");
            }

            if (filesToOpen.Count > 0)
            {
                args.FilesToOpen = filesToOpen.ToArray();
                return 0;
            }

            // Reached when no argument named an existing file with a supported extension,
            // including when the first existing file had an unsupported one.
            return -1;
        }

        private int ParseStartUpArgs(DriveComposerArguments args, out string message)
        {
            message = string.Empty;
            // The arguments are joined with ";" into one path, so {"x", "y"} is checked as "x;y".
            string arg = string.Join(";", args.Args);
            // The flag is set before the file is checked, so it stays true even when the startup
            // file is missing or fails to parse.
            args.ABStartUpArgs.ABStartUpGiven = true;

            if (!_fileSystem.File.Exists(arg))
            {
                _logger.Error(string.Format("Startup file {0} does not exist.", arg));
                args.FilesToOpen = new FileToOpen[0];
                return -1;
            }

            // On a parse failure the message comes from ParseABStartupFile, and FilesToOpen is
            // left unchanged.
            if (!args.ABStartUpArgs.ParseABStartupFile(arg, out message, _logger))
                return -1;

            // No parameterfiles found
            if (!args.ABStartUpArgs.IsActive)
                return 0;
            // These early returns report success and leave FilesToOpen unchanged.
            if (args.ABStartUpArgs.ParameterFiles == null)
                return 0;
            int count = args.ABStartUpArgs.ParameterFiles.Count;
            if (count <= 0)
                return 0;

            // Check for presence of parameter files and open them.
            try
            {
                // Each parameter file becomes a ParameterFile entry, in list order.
                args.FilesToOpen = new FileToOpen[count];
                for (var i = 0; i < count; ++i)
                    args.FilesToOpen[i] = new FileToOpen(AssociatedFiles.ParameterFile, args.ABStartUpArgs.ParameterFiles[i]);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("ï¿½{0}", ex.Message));
                // The array is reset to empty so a partly filled one is not left behind.
                args.FilesToOpen = new FileToOpen[0];
                return -1;
            }

            return 0;
        }
    }
}
