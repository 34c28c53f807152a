/*
 * Static helpers for file paths: an existence check that throws, and character tests against a
 * fixed set of nine characters that are not allowed in names.
 */
using System;
using System.IO;
using System.Linq;
using Core.Lib.Exceptions;

namespace Core.Lib.Utils
{
    public static class CustomFiles
    {
        /// <summary>
        /// Throws FileNotFoundException, with the name followed by " not found", when the file is
        /// absent.
        /// </summary>
        public static void EnsureFileExists(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new System.IO.FileNotFoundException(fileName + " not found");
            }
        }

        public static char[] CharactrersNotAllowed { get; } = new char[] {
            '<', '>', ':', '"', '/', '\\', '|', '?', '*'
        };

        // path - string with file path;
        // contains - is path should contain characters from CharactrersNotAllowed;
        public static bool CharactersNotAllowed(string path, bool contains)
        {
            // The result is true exactly when whether a listed character occurs equals contains.
            // Example: "a:b" gives true for contains = true and false for contains = false, while
            // "ab" gives the reverse.
            foreach (char ch in CharactrersNotAllowed)
            {
                foreach (char pathCh in path)
                {
                    if (contains && pathCh == ch)
                    {
                        return true;
                    }
                    else if (!contains && pathCh == ch)
                    {
                        return false;
                    }
                }
            }
            // Reached when no listed character occurs, including for an empty path.
            return !contains;
        }
        /// <summary>
        /// True only if ch is one of the nine characters in CharactrersNotAllowed.
        /// </summary>
        public static bool CharacterNotAllowed(char ch)
        {
            foreach (char ch2 in CharactrersNotAllowed)
            {
                if (ch == ch2)
                {
                    return true;
                }
            }
            return false;
        }

        // path - string with file path;
        // findChars - list of chars to find in path.
        public static bool HaveChars(string path, char[] findChars)
        {
            // True as soon as any character of findChars occurs in path. An empty findChars array
            // gives false.
            foreach (char ch in findChars)
            {
                if (HaveChar(path, ch))
                {
                    return true;
                }
            }
            return false;
        }

        // path - string with file path;
        // findChars - char to find in path.
        public static bool HaveChar(string path, char findChar)
        {
            if (path.IndexOf(findChar) != -1)
            {
                return true;
            }
            return false;
        }
    }
}
