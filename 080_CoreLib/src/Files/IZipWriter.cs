/*
 * Creates a zip from one path, from several paths, or from a map of source paths to their paths
 * inside the archive. Each overload returns a bool.
 */
using System.Collections.Generic;

namespace Core.Lib.Files
{
    public interface IZipWriter
    {
        bool CreateZipFile(string outputFilePath, string pathToInclude);
        bool CreateZipFile(string outputFilePath, IEnumerable<string> pathsToInclude);
        bool CreateZipFile(string outputFilePath, IDictionary<string, string> pathsToIncludeWithPathsInZip);
    }
}
