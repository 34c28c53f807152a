/*
 * Builds file paths that do not collide with existing files, and strips characters the file system
 * forbids from names. All file and path checks go through the injected IFileSystem abstraction, so
 * the same logic works against whatever implementation is supplied. The invalid-character regex is
 * built once in the constructor from that abstraction and reused by every RemoveInvalidCharacters
 * call.
 */
using Core.Lib.Interface;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Text.RegularExpressions;

namespace Core.Lib.Files
{
    class FileNameGenerator : IFileNameGenerator
    {
        private IFileSystem fileSystem;
        public FileNameGenerator(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            // This must run after fileSystem is assigned, because the regex is built from its
            // Path.GetInvalidFileNameChars.
            this.invalidFilenameCharactersRegex = CreateInvalidFilenameCharactersRegex();
        }

        /// <summary>
        /// Gets the first available file name.
        /// </summary>
        /// <returns>The next available file name.</returns>
        /// <param name="folderPath">Folder path.</param>
        /// <param name="filename">Filename (withot extension).</param>
        /// <param name="extensionWithoutDot">Extension without dot.</param>
        /// <param name="fileNameStartingIndex">File name starting index.</param>
        public string GetNextAvailableFileName(string folderPath, string filename, string extensionWithoutDot, uint fileNameStartingIndex)
        {
            // The name is rejected only when both parts are empty; an empty filename alone still
            // yields a name such as ".txt".
            if (string.IsNullOrEmpty(filename) && string.IsNullOrEmpty(extensionWithoutDot))
            {
                return string.Empty;
            }

            if (!fileSystem.Directory.Exists(folderPath))
            {
                return string.Empty;
            }

            var filenameWithExtension = fileSystem.Path.Combine(folderPath, filename + "." + extensionWithoutDot);
            if (!fileSystem.File.Exists(filenameWithExtension))
            {
                return filenameWithExtension;
            }
            else
            {
                // Suffixes count up from fileNameStartingIndex until a free name is found. For
                // example, with report.txt taken and an index of 1, it tries report-1.txt, then
                // report-2.txt, and so on.
                for (var i = fileNameStartingIndex; ; i++)
                {
                    filenameWithExtension = fileSystem.Path.Combine(folderPath, $"{filename}-{i}.{extensionWithoutDot}");
                    if (!fileSystem.File.Exists(filenameWithExtension))
                    {
                        break;
                    }
                }
            }

            return filenameWithExtension;
        }

        private readonly Regex invalidFilenameCharactersRegex;
        private Regex CreateInvalidFilenameCharactersRegex()
        {
            char[] invalidCharacters = fileSystem?.Path?.GetInvalidFileNameChars();
            if (invalidCharacters == null)
            {
                return null;
            }

            if (invalidCharacters.Length == 0)
            {
                return null;
            }

            // The escaped characters form one character class, and the + makes each run of them a
            // single match, so every run is removed in one replacement.
            string errRegex = @"[" + Regex.Escape(new string(invalidCharacters)) + "]+";
            return new Regex(errRegex, RegexOptions.Compiled);
        }

        public string RemoveInvalidCharacters(string fileName)
        {
            if(string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            if (invalidFilenameCharactersRegex == null)
            {
                return fileName;
            }

            return invalidFilenameCharactersRegex.Replace(fileName, String.Empty);
        }
    }
}
