/*
 * Copies the files directly inside one folder into another, creating the target folder when it is
 * missing and leaving files already in the target untouched. The source files stay in place. Each
 * stage has its own try/catch that logs a warning instead of throwing. A failed check of the
 * source folder ends the migration, while a failed copy skips only that file.
 */
using System;
using System.IO.Abstractions;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class PlotMigrator : IPlotMigrator
    {
        private readonly IDSLoggerManager loggerManager;
        private readonly IFileSystem Fs;

        public PlotMigrator(IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            Fs = fileSystem;
            this.loggerManager = loggerManager;
        }

        public void MigratePlotToNewFolder(string oldPath, string newPath)
        {
            try
            {
                // Returns without doing anything when the old folder does not exist or contains no
                // files.
                if (!Fs.Directory.Exists(oldPath) || Fs.Directory.GetFiles(oldPath).IsNullOrEmpty())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                loggerManager.LogWarning(string.Format(Properties.Resources.WARNING_FAILED_CHECKING_IF_FOLDER_IS_EMPTY, ex.Message));
                return;
            }
            try
            {
                if (!Fs.Directory.Exists(newPath))
                {
                    Fs.Directory.CreateDirectory(newPath);
                }
            }
            catch (Exception ex)
            {
                // There is no return here, so the copy loop still runs; if the folder really is
                // missing, each copy fails and is logged on its own.
                loggerManager.LogWarning(string.Format(Properties.Resources.WARNING_FAILED_CREATING_FOLDER, ex.Message));
            }

            try
            {
                foreach (var sourcePath in Fs.Directory.GetFiles(oldPath))
                {
                    var dest = Fs.Path.Combine(newPath, Fs.Path.GetFileName(sourcePath));
                    try
                    {
                        // Existing targets are never overwritten. For example, if the old folder
                        // holds a.plt and b.plt and the new folder already has a.plt, only b.plt
                        // is copied.
                        if (!Fs.File.Exists(dest))
                        {
                            Fs.File.Copy(sourcePath, dest);
                        }
                    }
                    catch (Exception ex)
                    {
                        loggerManager.LogWarning(string.Format(Properties.Resources.WARNING_FAILED_COPYING_FILE, sourcePath, newPath, ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures in listing the old folder itself, which happen outside the
                // per-file catch.
                loggerManager.LogWarning(string.Format(Properties.Resources.WARNING_FAILED_MIGRATING_FOLDER, ex.Message));
            }
        }
    }
}
