/*
 * Decides whether an exception is one of the kinds that file and path operations throw, so callers
 * can tell expected file failures from other errors; it tests only the runtime type.
 */
using System;
using System.IO;
using System.Security;

namespace Core.Common
{
    public static class ExceptionUtil
    {
        public static bool IsFileException(Exception ex)
        {
            if (ex is SecurityException)
            {
                return true;
            }

            // ArgumentNullException and other subclasses also match here, because is checks the
            // whole inheritance chain.
            if (ex is ArgumentException)
            {
                return true;
            }

            if (ex is PathTooLongException)
            {
                return true;
            }

            if (ex is DirectoryNotFoundException)
            {
                return true;
            }

            if (ex is UnauthorizedAccessException)
            {
                return true;
            }

            if (ex is FileNotFoundException)
            {
                return true;
            }

            if (ex is NotSupportedException)
            {
                return true;
            }

            if (ex is IOException)
            {
                return true;
            }

            // A null exception ends here, because is returns false for null.
            return false;
        }
    }
}
