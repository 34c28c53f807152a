/*
 * Copies a directory tree on the real disk using the static System.IO Directory and File calls.
 * Copy with a string path rejects a null or empty destination and returns at once when source and
 * destination match ignoring case. It then creates the destination if needed, recreates each
 * subdirectory found recursively, and copies each matching file with overwrite. Unlike the
 * abstraction-based version, it continues when there are no files and does not change read-only
 * flags. The DirectoryInfo overload forwards through CopyDirectory, and each helper wraps a single
 * framework call.
 */
using System;
using System.Text;
using System.IO;

namespace DRAVEVIO.DriveStartup.Utils.Extensions.DirectoryInfoExtensions {
    public static class DirectoryInfoExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Copy(this DirectoryInfo sourceDirectory, string destinationPath)
        {
            if (DirectoryInfoExtensions.IsNullOrEmpty(destinationPath))
            {
                // A null or empty destination fails fast, before any disk access. The exception's
                // parameter name comes from GetString(4246).
                throw new ArgumentNullException((string)DirectoryInfoExtensions.GetString(4246));
            }

            // Both names are lower-cased before the ordinal comparison, so copying C:\Data onto
            // c:\data returns without doing anything. Only the whole strings are compared, so a
            // destination nested inside the source is not caught here.
            if (DirectoryInfoExtensions.AreEqual(DirectoryInfoExtensions.ToLower(DirectoryInfoExtensions.GetFullName(sourceDirectory)), DirectoryInfoExtensions.ToLower(destinationPath)))
            {
                return;
            }

            if (!DirectoryInfoExtensions.DirectoryExists(destinationPath))
            {
                // Directory.CreateDirectory also creates any missing parent folders of
                // destinationPath.
                DirectoryInfoExtensions.CreateDirectory(destinationPath);
            }

            // Subdirectories are listed at every depth with the pattern from GetString(4280), as
            // full path strings rather than info objects.
            string[] directories = (string[])DirectoryInfoExtensions.GetDirectories(DirectoryInfoExtensions.GetFullName(sourceDirectory), DirectoryInfoExtensions.GetString(4280), SearchOption.AllDirectories);

            for (int i = 0; i < directories.Length; i++)
            {
                // Swaps the source prefix for the destination, e.g. C:\src\a\b with destination
                // D:\dst becomes D:\dst\a\b. The swap is ordinal, unlike the case-insensitive
                // check above.
                string path = (string)DirectoryInfoExtensions.Replace(directories[i], DirectoryInfoExtensions.GetFullName(sourceDirectory), destinationPath);

                if (!DirectoryInfoExtensions.DirectoryExists(path))
                {
                    DirectoryInfoExtensions.CreateDirectory(path);
                }
            }

            // Files are listed only after all subdirectories exist, so every copy below has its
            // target folder ready.
            string[] files = (string[])DirectoryInfoExtensions.GetFiles(DirectoryInfoExtensions.GetFullName(sourceDirectory), DirectoryInfoExtensions.GetString(4286), SearchOption.AllDirectories);

            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                // Overwrite is true, so a file already present at the target path is replaced.
                DirectoryInfoExtensions.CopyFile(file, DirectoryInfoExtensions.Replace(file, DirectoryInfoExtensions.GetFullName(sourceDirectory), destinationPath), true);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Copy(this DirectoryInfo sourceDirectory, DirectoryInfo destinationDirPath)
        {
            // Uses only the destination's full name. The string overload then validates it, checks
            // for a self-copy and creates it if needed.
            DirectoryInfoExtensions.CopyDirectory(sourceDirectory, DirectoryInfoExtensions.GetFullName(destinationDirPath));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmpty(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object GetString(int id)
        {
            return nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(id);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFullName(object info)
        {
            return ((FileSystemInfo)info).FullName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToLower(object value)
        {
            // Uses the current culture's casing rules. Copy relies on it only to compare the
            // source and destination names.
            return ((string)value).ToLower();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object first, object second)
        {
            // Uses ordinal string equality. A null on both sides also counts as equal.
            return (string)first == (string)second;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path)
        {
            // Returns false rather than throwing when the path is null, invalid or not accessible.
            return System.IO.Directory.Exists((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateDirectory(object path)
        {
            // The returned DirectoryInfo is discarded by Copy.
            return System.IO.Directory.CreateDirectory((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object GetDirectories(object path, object searchPattern, System.IO.SearchOption searchOption)
        {
            return System.IO.Directory.GetDirectories((string)path, (string)searchPattern, searchOption);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Replace(object value, object oldValue, object newValue)
        {
            return ((string)value).Replace((string)oldValue, (string)newValue);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object GetFiles(object path, object searchPattern, System.IO.SearchOption searchOption)
        {
            return System.IO.Directory.GetFiles((string)path, (string)searchPattern, searchOption);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyFile(object sourceFileName, object destFileName, bool overwrite)
        {
            // Throws if the destination's folder is missing. Copy prevents that by creating every
            // subdirectory first.
            System.IO.File.Copy((string)sourceFileName, (string)destFileName, overwrite);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyDirectory(object sourceDirectory, object destinationPath)
        {
            // Casts back to the typed arguments and re-enters the string-path Copy, so both public
            // overloads share one implementation.
            DirectoryInfoExtensions.Copy((DirectoryInfo)sourceDirectory, (string)destinationPath);
        }
    }
}
