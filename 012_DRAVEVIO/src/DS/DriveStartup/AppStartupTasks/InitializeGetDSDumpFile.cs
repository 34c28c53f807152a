/*
 * Gives the support-file command the folder where log4net writes its file logs. Execute scans
 * every appender in the logger's repository and copies the directory of each file appender's path
 * into the command's LogFolder.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Commands;
using log4net;
using System.IO;
using log4net.Appender;
using log4net.Core;
using log4net.Repository;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class InitializeGetDSDumpFile : IStartupTask
    {
        private readonly GetDsSupportFileCommand _getDsSupportFileCommand;

        private readonly ILog logger = LogManager.GetLogger(typeof(InitializeGetDSDumpFile));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InitializeGetDSDumpFile(GetDsSupportFileCommand command)
        {
            _getDsSupportFileCommand = command;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // If several file appenders exist, each one overwrites LogFolder, so the last one
            // enumerated wins. With none, LogFolder is left unchanged.
            foreach (var l in logger.Logger.Repository.GetAppenders())
            {
                // The as cast gives null for appenders that are not file appenders, and the check
                // below skips them.
                FileAppender fa = l as FileAppender;

                if (fa != null)
                {
                    var logFile = fa.File;

                    // FileInfo resolves a relative path against the current directory, so FullName
                    // below is always absolute.
                    FileInfo fInfo = new FileInfo(logFile);

                    string finalDirectory = fInfo.Directory.FullName;

                    _getDsSupportFileCommand.LogFolder = finalDirectory;
                }
            }
        }
    }
}
