/*
 * Builds a new zip archive from files and directories on disk. Each CreateZipFile overload rejects
 * empty arguments, creates the output folder if needed, and hands CreateArchive a callback that
 * adds items through AddPath. CreateArchive then saves the archive and reports success as a bool.
 * Paths that exist neither as a file nor as a directory are skipped silently, and failures are
 * logged rather than thrown.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.Interface;
using Ionic.Zip;

#endregion

namespace Core.Lib.Files;

internal class ZipWriter : IZipWriter
{
    private readonly ICustomLogger cLogger;
    private readonly IFileSystem fSystem;

    public ZipWriter(ICustomLogger customLogger, IFileSystem fileSystem)
    {
        fSystem = fileSystem;
        cLogger = customLogger;
    }

    public bool CreateZipFile(string outputFilePath, string pathToInclude)
    {
        if (string.IsNullOrEmpty(outputFilePath) ||
            string.IsNullOrEmpty(pathToInclude))
        {
            return false;
        }

        CreatePathFromFilePath(outputFilePath);

        return CreateArchive(outputFilePath, zipFile => AddPath(zipFile, pathToInclude));
    }

    /// <summary>
    /// Each key is a path on disk, and its value is the folder inside the archive where that item
    /// is placed.
    /// </summary>
    public bool CreateZipFile(string outputFilePath, IDictionary<string, string> pathsToIncludeWithPathsInZip)
    {
        if (string.IsNullOrEmpty(outputFilePath) ||
            pathsToIncludeWithPathsInZip == null)
        {
            return false;
        }

        CreatePathFromFilePath(outputFilePath);

        // An empty dictionary adds nothing but still reaches Save.
        return CreateArchive(outputFilePath, zipFile =>
        {
            foreach (var pathToPathInZip in pathsToIncludeWithPathsInZip)
            {
                AddPath(zipFile, pathToPathInZip.Key, pathToPathInZip.Value);
            }
        });
    }

    public bool CreateZipFile(string outputFilePath, IEnumerable<string> pathsToInclude)
    {
        if (string.IsNullOrEmpty(outputFilePath) ||
            pathsToInclude == null)
        {
            return false;
        }

        CreatePathFromFilePath(outputFilePath);

        // The sequence is enumerated inside the callback, so an exception raised while enumerating
        // it is logged by CreateArchive and the method returns false.
        return CreateArchive(outputFilePath, zipFile =>
        {
            foreach (var pathToInclude in pathsToInclude)
            {
                AddPath(zipFile, pathToInclude);
            }
        });
    }

    /// <summary>
    /// An ArgumentException for one item is logged and that item is skipped, so the remaining items
    /// are still added. The default empty in-archive path places the item at the archive root
    /// instead of under its disk path.
    /// </summary>
    private void AddPath(ZipFile zipFile, string pathToInclude, string pathInZip = "")
    {
        if (string.IsNullOrEmpty(pathToInclude))
        {
            return;
        }

        if (!fSystem.File.Exists(pathToInclude) &&
            !fSystem.Directory.Exists(pathToInclude))
        {
            return;
        }

        try
        {
            zipFile.AddItem(pathToInclude, pathInZip);
        }
        catch (ArgumentException ex)
        {
            cLogger.Error(
                pathToInclude + " to zip: (check details below) " +
                ex);
        }
    }

    private void CreatePathFromFilePath(string filePath)
    {
        // GetDirectoryName gives null for a root path and an empty string for a bare file name. In
        // both cases nothing is created and the archive is written to an existing location.
        var outputFolderPath = fSystem.Path.GetDirectoryName(filePath) ?? "";
        if (!string.IsNullOrEmpty(outputFolderPath) &&
            !fSystem.Directory.Exists(outputFolderPath))
        {
            fSystem.Directory.CreateDirectory(outputFolderPath);
        }
    }

    private bool CreateArchive(string outputFilePath, Action<ZipFile> prepareZipAction)
    {
        var result = false;

        // The extension is appended case-insensitively. For example, "backup" is saved as
        // "backup.zip", while "Backup.ZIP" is kept as given.
        if (!outputFilePath.EndsWith(".zip", StringComparison.CurrentCultureIgnoreCase))
        {
            outputFilePath += ".zip";
        }

        using (var zipFile = new ZipFile())
        {
            try
            {
                // The callback runs inside the try, so exceptions from adding items, and from
                // Save, are logged and make the method return false.
                prepareZipAction(zipFile);
                zipFile.Save(outputFilePath);
                result = true;
            }
            catch (Exception exc)
            {
                cLogger.Error("Error creating zip archive: " + exc);
            }
        }

        return result;
    }
}
