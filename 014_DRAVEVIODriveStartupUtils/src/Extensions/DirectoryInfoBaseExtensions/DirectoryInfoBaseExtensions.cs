/*
 * Copies a directory tree through the System.IO.Abstractions interfaces, so the same code runs
 * against whatever IFileSystem is passed in. The string-path Copy does the work: it lists the
 * source's files and subdirectories recursively, returns early if the source is missing or has no
 * matching files, creates the destination root, recreates each subdirectory, then copies each file
 * with overwrite and leaves it writable. The DirectoryInfoBase overload and CopyDirectory only
 * forward to it. Each internal helper casts its object arguments and makes a single abstraction
 * call.
 */
using System;
using System.IO.Abstractions;
using System.Text;

namespace DRAVEVIO.DriveStartup.Utils.Extensions.DirectoryInfoBaseExtensions
{
    public static class DirectoryInfoBaseExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Copy(this DirectoryInfoBase sourceDirectory, string destinationPath, IFileSystem fileSystem)
        {
            // A missing source returns before anything is created, so the destination is left as
            // it was.
            if (!DirectoryInfoBaseExtensions.Exists(sourceDirectory))
            {
                return;
            }

            // Files are gathered from every level with the pattern that GetString(4286) returns.
            // If none match, the method returns here, so even the destination root and any empty
            // subdirectories are not created.
            FileInfoBase[] files = (FileInfoBase[])DirectoryInfoBaseExtensions.GetFiles(sourceDirectory, DirectoryInfoBaseExtensions.GetString(4286), System.IO.SearchOption.AllDirectories);

            if (files.Length == 0)
            {
                return;
            }

            // Each destination path is built by swapping the source's full name for
            // destinationPath inside an item's full name. For example, source C:\a, destination
            // D:\b and item C:\a\x\f.txt give D:\b\x\f.txt.
            DirectoryInfoBase[] directories = (DirectoryInfoBase[])DirectoryInfoBaseExtensions.GetDirectories(sourceDirectory, DirectoryInfoBaseExtensions.GetString(4280), System.IO.SearchOption.AllDirectories);
            DirectoryInfoBase directoryInfo = (DirectoryInfoBase)DirectoryInfoBaseExtensions.FromDirectoryName(DirectoryInfoBaseExtensions.GetDirectoryInfoFactory(fileSystem), destinationPath);

            // The destination root is created only when absent, so copying into an existing folder
            // keeps what is already there.
            if (!DirectoryInfoBaseExtensions.Exists(directoryInfo))
            {
                DirectoryInfoBaseExtensions.Create(directoryInfo);
            }

            // Directories are created before any file is copied, so every destination file has its
            // parent folder. No existence check is made because CreateDirectory accepts a path
            // that already exists.
            for (int i = 0; i < directories.Length; i++)
            {
                string path = (string)DirectoryInfoBaseExtensions.Replace(DirectoryInfoBaseExtensions.GetFullName(directories[i]), DirectoryInfoBaseExtensions.GetFullName(sourceDirectory), destinationPath);
                DirectoryInfoBaseExtensions.CreateDirectory(DirectoryInfoBaseExtensions.GetDirectory(fileSystem), path);
            }

            for (int i = 0; i < files.Length; i++)
            {
                FileInfoBase file = files[i];
                string destinationLocation = (string)DirectoryInfoBaseExtensions.Replace(DirectoryInfoBaseExtensions.GetFullName(file), DirectoryInfoBaseExtensions.GetFullName(sourceDirectory), destinationPath);

                FileInfoBase destinationFile = (FileInfoBase)DirectoryInfoBaseExtensions.FromFileName(DirectoryInfoBaseExtensions.GetFileInfoFactory(fileSystem), destinationLocation);

                // An existing read-only target would block the overwriting copy, so its flag is
                // cleared first.
                if (DirectoryInfoBaseExtensions.Exists(destinationFile))
                {
                    DirectoryInfoBaseExtensions.SetReadOnly(destinationFile, false);
                }

                DirectoryInfoBaseExtensions.CopyFile(DirectoryInfoBaseExtensions.GetFile(fileSystem), DirectoryInfoBaseExtensions.GetFullName(file), destinationLocation, true);

                // A new FileInfoBase is built from the path after the copy, so the flag is set on
                // the file as it now stands. Clearing it again leaves every copied file writable,
                // even if the source was read-only.
                destinationFile = (FileInfoBase)DirectoryInfoBaseExtensions.FromFileName(DirectoryInfoBaseExtensions.GetFileInfoFactory(fileSystem), destinationLocation);
                DirectoryInfoBaseExtensions.SetReadOnly(destinationFile, false);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Copy(this DirectoryInfoBase sourceDirectory, DirectoryInfoBase destinationDirPath, IFileSystem fileSystem)
        {
            // Forwards only the destination's full name. The destination need not exist yet,
            // because the string overload creates it.
            DirectoryInfoBaseExtensions.CopyDirectory(sourceDirectory, DirectoryInfoBaseExtensions.GetFullName(destinationDirPath), fileSystem);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool Exists(object info)
        {
            // Accepts both file and directory info objects, since Exists is declared on their
            // common base.
            return ((System.IO.Abstractions.FileSystemInfoBase)info).Exists;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Object GetString(int id)
        {
            // Returns the search pattern for a numeric id by calling
            // nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx. Copy uses ids 4286 for files and
            // 4280 for directories.
            return nce74YA5O3B5wAJALN.flF472PMxNnlIlZQF7.lUWMg8C8cx(id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFiles(object directory, object searchPattern, System.IO.SearchOption searchOption)
        {
            return ((System.IO.Abstractions.DirectoryInfoBase)directory).GetFiles((string)searchPattern, searchOption);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDirectories(object directory, object searchPattern, System.IO.SearchOption searchOption)
        {
            return ((System.IO.Abstractions.DirectoryInfoBase)directory).GetDirectories((string)searchPattern, searchOption);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDirectoryInfoFactory(object fileSystem)
        {
            return ((System.IO.Abstractions.IFileSystem)fileSystem).DirectoryInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FromDirectoryName(object factory, object directoryName)
        {
            // Building the info object does not create the directory. Copy calls Create separately
            // when Exists is false.
            return ((System.IO.Abstractions.IDirectoryInfoFactory)factory).FromDirectoryName((string)directoryName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Create(object directory)
        {
            ((System.IO.Abstractions.DirectoryInfoBase)directory).Create();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFullName(object info)
        {
            return ((System.IO.Abstractions.FileSystemInfoBase)info).FullName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Replace(object value, object oldValue, object newValue)
        {
            // string.Replace with string arguments compares ordinally. The source's full name must
            // therefore appear with identical casing in each listed path for the substitution to
            // take place.
            return ((string)value).Replace((string)oldValue, (string)newValue);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDirectory(object fileSystem)
        {
            return ((System.IO.Abstractions.IFileSystem)fileSystem).Directory;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateDirectory(object directory, object path)
        {
            // The returned DirectoryInfoBase is ignored by Copy, which only needs the folder to
            // exist.
            return ((System.IO.Abstractions.DirectoryBase)directory).CreateDirectory((string)path);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFileInfoFactory(object fileSystem)
        {
            return ((System.IO.Abstractions.IFileSystem)fileSystem).FileInfo;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FromFileName(object factory, object fileName)
        {
            return ((System.IO.Abstractions.IFileInfoFactory)factory).FromFileName((string)fileName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetReadOnly(object file, bool isReadOnly)
        {
            ((System.IO.Abstractions.FileInfoBase)file).IsReadOnly = isReadOnly;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFile(object fileSystem)
        {
            return ((System.IO.Abstractions.IFileSystem)fileSystem).File;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyFile(object file, object sourceFileName, object destFileName, bool overwrite)
        {
            ((System.IO.Abstractions.FileBase)file).Copy((string)sourceFileName, (string)destFileName, overwrite);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyDirectory(object sourceDirectory, object destinationPath, object fileSystem)
        {
            // Casts back to the typed arguments and re-enters the string-path Copy. This lets the
            // DirectoryInfoBase overload share one implementation.
            DirectoryInfoBaseExtensions.Copy((System.IO.Abstractions.DirectoryInfoBase)sourceDirectory, (string)destinationPath, (System.IO.Abstractions.IFileSystem)fileSystem);
        }
    }
}
