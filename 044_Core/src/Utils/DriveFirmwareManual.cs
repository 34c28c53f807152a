/*
 * Locates a PDF manual for a drive version and language among the PDF files one folder level below
 * a root folder. The constructor scans the folder once, so files added later are not seen.
 * FindExactOrNearestByLanguage first tries an exact file name, then the file with the closest
 * version number in the requested language, and finally in English. The lookups depend on
 * DriveVersion having at least eight characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Utils;

public class DriveFirmwareManual
{
    /// <summary>
    /// Filled once by CreateFileList in the constructor and never refreshed.
    /// </summary>
    private readonly List<FileInfo> docsFiles;
    private readonly string folderPath = string.Empty;
    private string language = "en";
    public string DriveControlType { get; set; }
    public string DriveVersion { get; }

    public DriveFirmwareManual(string folderPath, string version, string lang)
    {
        DriveVersion = version;
        Language = lang;
        docsFiles = new List<FileInfo>();
        this.folderPath = folderPath;
        CreateFileList();
    }

    public string Language
    {
        get => language;
        // Keeps only the part before the first underscore, or else the first hyphen, so "de_DE"
        // and "de-DE" both become "de".
        private set => language = NormalizeLanguage(value);
    }

    public string FindExact()
    {
        // Both sides are upper-cased, so the match ignores case.
        var search = (DriveVersion + DriveControlType + "_" + Language + ".PDF").ToUpper();
        var move = new List<FileInfo>();
        foreach (var file in docsFiles)
        {
            var searchStr = file.Name.ToUpper().Replace(".PDF", string.Empty);
            // Only a file whose whole name equals the search string matches.
            if (!string.Equals(search, searchStr + ".PDF", StringComparison.Ordinal)) continue;
            move.Add(file);
        }

        // When several files match, the first in scan order wins.
        if (move.Count > 0) return move[0].FullName;
        return string.Empty;
    }

    public string FindExactOrNearestByLanguage()
    {
        var ret = FindExact();
        if (!string.IsNullOrWhiteSpace(ret)) return ret;

        // Characters 0-3 of DriveVersion select the family; characters 4-7, with any V removed,
        // must parse as an integer or this throws, for example "V120" gives 120.
        var search = DriveVersion.Substring(0, 4);
        var searchNumber = Convert.ToInt32(DriveVersion.Substring(4, 4).ToUpper().Replace("V", string.Empty));
        var docRet = FindDocByVersion(search);
        if (docRet.Count > 0) ret = FindBestFileAccordingToVersion(searchNumber, docRet);
        if (!string.IsNullOrWhiteSpace(ret)) return ret;

        // Persistent side effect: later calls on this instance also search in English.
        Language = "en";
        docRet = FindDocByVersion(search);
        if (docRet.Count > 0) return FindBestFileAccordingToVersion(searchNumber, docRet);
        return string.Empty;
    }

    private string FindBestFileAccordingToVersion(int searchNumber, List<FileInfo> docRet)
    {
        FileInfo bestOne = null;
        var lowestDiference = 9999;
        foreach (var file in docRet.OrderBy(x => x.Name))
        {
            // File names must carry the version number at the same position as DriveVersion;
            // other files are skipped.
            if (file.Name.Length < 8) continue;
            var fileVesrionStr = file.Name.Substring(4, 4).ToUpper().Replace("V", string.Empty);
            if (!int.TryParse(fileVesrionStr, out var currentVersion)) continue;
            var diference = searchNumber - currentVersion;
            if (diference < 0) diference = diference * -1;
            // Equal differences still replace bestOne, so on a tie the later name wins. With a
            // target of 120, files at 115 and 125 tie at 5, and the one sorting last is returned.
            if (diference > lowestDiference) continue;
            lowestDiference = diference;
            bestOne = file;
        }

        if (bestOne != null) return bestOne.FullName;
        return string.Empty;
    }

    private string NormalizeLanguage(string lang)
    {
        if (string.IsNullOrEmpty(lang)) return "en";
        var index = lang.IndexOf('_');
        if (index < 0) index = lang.IndexOf('-');
        if (index < 0) return lang;
        return lang.Substring(0, index);
    }

    private List<FileInfo> FindDocByVersion(string str)
    {
        var ret = new List<FileInfo>();
        foreach (var file in docsFiles)
        {
            var name = file.Name.ToUpper();
            if (!name.StartsWith(str.ToUpper()) ||
                !name.EndsWith("_" + Language.ToUpper() + ".PDF")) continue;

            ret.Add(file);
        }

        return ret;
    }

    private void CreateFileList()
    {
        var target = folderPath;
        if (!Directory.Exists(target)) return;

        // Only direct subdirectories are scanned; PDFs in the root folder itself are not
        // collected.
        var files = new DirectoryInfo(target).GetDirectories();
        for (var i = 0; i < files.Length; i++)
        foreach (var file in new List<FileInfo>(files[i].GetFiles("*.pdf")))
            docsFiles.Add(file);
    }
}
