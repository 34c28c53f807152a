/*
 * Packs named streams into zip archives and unpacks archives back into named in-memory streams,
 * using the Ionic.Zip library. Compress writes a fresh archive, Update adds or replaces entries in
 * an archive that already exists, and the Decompress overloads read every entry from a file path
 * or a MemoryStream into a list of ZipStream items. Read failures are caught and can show a
 * message box with localized text. Write failures are not caught here and reach the caller.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Core.Lib.Interface;
using Ionic.Zip;

#endregion

namespace Core.Lib.Files.Zip;

public class Compressor : ICompressor
{
    private readonly ILocalizationProvider localizationProvider;

    public Compressor(ILocalizationProvider localizationProvider)
    {
        this.localizationProvider = localizationProvider;
    }

    /// <summary>
    /// Returns false only for a blank path or a null list, and any exception from the zip library
    /// propagates. An empty list still reaches Save.
    /// </summary>
    public bool Compress(string filePath, List<ZipStream> inputFiles)
    {
        if (string.IsNullOrWhiteSpace(filePath) || inputFiles == null)
        {
            return false;
        }

        using (var zip = new ZipFile(filePath))
        {
            Thread.Sleep(200);
            foreach (var stream in inputFiles)
            {
                // A stream the caller has just written sits at its end, so it is rewound before
                // being added. Each stream must be seekable and stay open until Save, because
                // entries are read when the archive is written.
                stream.Stream.Seek(0, SeekOrigin.Begin);
                zip.AddEntry(stream.FileName, stream.Stream);
            }

            zip.Save(filePath);
        }

        return true;
    }

    /// <summary>
    /// Returns null rather than an empty list when the archive cannot be read, so callers must
    /// check for null.
    /// </summary>
    public List<ZipStream> Decompress(string sourceFile, bool showDialogs)
    {
        try
        {
            var result = new List<ZipStream>();
            using (var zip = ZipFile.Read(sourceFile))
            {
                foreach (var ze in zip)
                {
                    var entry = new ZipStream
                    {
                        FileName = ze.FileName,
                        Stream = new MemoryStream()
                    };
                    // After extraction each MemoryStream's position is at the end of the written
                    // data, so readers must seek to zero before reading.
                    ze.Extract(entry.Stream);
                    result.Add(entry);
                }
            }

            return result;
        }
        catch
        {
            if (showDialogs)
            {
                MessageBox.Show(
                    localizationProvider.GetTranslation("Error") +
                    "#Could not read Zip-Content from resource: " +
                    sourceFile,
                    localizationProvider.GetTranslation("DataError"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }

            return null;
        }
    }

    /// <summary>
    /// Always shows the error dialog on failure and turns the null result into an empty list.
    /// </summary>
    public List<ZipStream> Decompress(string sourceFile)
    {
        return Decompress(sourceFile, true) ?? new List<ZipStream>();
    }

    public List<ZipStream> Decompress(MemoryStream sourceStream, bool showDialogs)
    {
        var result = new List<ZipStream>();
        try
        {
            using (var zip = ZipFile.Read(sourceStream))
            {
                foreach (var ze in zip)
                {
                    var entry = new ZipStream
                    {
                        FileName = ze.FileName,
                        Stream = new MemoryStream()
                    };
                    ze.Extract(entry.Stream);
                    result.Add(entry);
                }
            }
        }
        catch
        {
            // Drops any entries extracted before the failure, so the caller gets either every
            // entry or none.
            result.Clear();
            if (showDialogs)
            {
                MessageBox.Show(
                    localizationProvider.GetTranslation("Error") +
                    "#Could not read Zip-Content from STREAM.",
                    localizationProvider.GetTranslation("DataError"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        return result;
    }

    public bool Update(string filePath, List<ZipStream> inputFiles)
    {
        if (string.IsNullOrWhiteSpace(filePath) || inputFiles == null || inputFiles.Count <= 0)
        {
            return false;
        }

        if (!File.Exists(filePath))
        {
            return false;
        }

        using (var zip = new ZipFile(filePath))
        {
            foreach (var stream in inputFiles)
            {
                stream.Stream.Seek(0, SeekOrigin.Begin);
                // A name already in the archive is replaced in place and a new name is appended.
                // Existing entries that are not in the list stay in the archive.
                if (!zip.EntryFileNames.Contains(stream.FileName))
                {
                    zip.AddEntry(stream.FileName, stream.Stream);
                }
                else
                {
                    zip.UpdateEntry(stream.FileName, stream.Stream);
                }
            }

            zip.Save(filePath);
        }

        return true;
    }
}
