/*
 * Tells whether extracting a zip entry would place it outside the target folder, resolving paths
 * through the injected file-system abstraction. Both overloads return null for missing input and
 * true when the resolved path leaves the folder.
 */
using System;
using System.IO.Abstractions;

namespace Core.Lib.Files.Zip;

public class ZipSlipChecker : IZipSlipChecker
{
    private readonly IFileSystem fileSystem;

    public ZipSlipChecker(IFileSystem fileSystem)
    {
        this.fileSystem = fileSystem;
    }

    public bool? IsZipSlip(Ionic.Zip.ZipEntry entry, string attemptedExtractPath)
    {
        if (entry == null)
        {
            return null;
        }

        return IsZipSlip(entry.FileName, attemptedExtractPath);
    }

    public bool? IsZipSlip(string zipEntryFileName, string attemptedExtractPath)
    {
        if (string.IsNullOrWhiteSpace(zipEntryFileName) ||
            string.IsNullOrWhiteSpace(attemptedExtractPath))
        {
            return null;
        }

        var fullPath = fileSystem.Path.GetFullPath(fileSystem.Path.Combine(attemptedExtractPath, zipEntryFileName));
        // For example, entry "../a.txt" under "C:\out" resolves to "C:\a.txt", which lacks the
        // prefix "C:\out\", so the result is true. The appended separator stops a sibling folder
        // such as "C:\outer" from passing as inside "C:\out".
        var fullAttemptedExtractPath =
            fileSystem.Path.GetFullPath(attemptedExtractPath + fileSystem.Path.DirectorySeparatorChar);

        return !fullPath.StartsWith(fullAttemptedExtractPath,
            StringComparison.InvariantCulture);
    }
}
