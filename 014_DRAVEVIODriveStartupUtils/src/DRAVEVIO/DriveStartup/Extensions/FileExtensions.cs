namespace DRAVEVIO.DriveStartup.Extensions
{
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;

    public static class FileExtensions
    {
        public static string CombinePath(this string path1, string path2) => Path.Combine(path1, path2);

        public static string CombinePath(this string path1, string path2, string path3) => path1.CombinePath(path2).CombinePath(path3);

        /// <summary>
        /// Removes invalid file name characters from <paramref name="path"/>.
        /// </summary>
        /// <param name="path">path to remove invalid chars from</param>
        /// <returns><paramref name="path"/> without invalid filename chars.</returns>
        public static string RemoveInvalidFileNameChars(this string path)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(path.Where(x => !invalidChars.Contains(x)).ToArray());
        }

        /// <summary>
        /// Removes invalid file name characters from <paramref name="path"/>
        /// using <paramref name="fileSystem"/> for underlying <see cref="IPath"/>.
        /// </summary>
        /// <remarks>
        /// This extension method is to enable using mocked paths to be substituted as the path class.This is
        /// analogue to the <see cref="RemoveInvalidFileNameChars(string)"/> extension method.
        /// </remarks>
        /// <param name="path">path to remove invalid chars from</param>
        /// <param name="fileSystem">file system to use when retrieving the <see cref="IPath"/> object.</param>
        /// <returns><paramref name="path"/> without invalid filename chars.</returns>
        public static string RemoveInvalidFileNameChars(this string path, IFileSystem fileSystem)
        {
            var invalidChars = fileSystem.Path.GetInvalidFileNameChars();
            return new string(path.Where(x => !invalidChars.Contains(x)).ToArray());
        }

        /// <summary>Retrieves the relative path.</summary>
        /// <param name="fileSystem">The filesystem.</param>
        /// <param name="basePath">The base path.</param>
        /// <param name="absolutePath">The absolute path.</param>
        /// <returns>The path <paramref name="absolutePath"/> relative by the path <paramref name="basePath"/>.</returns>
        public static string GetRelativePath(this IFileSystem fileSystem, string basePath, string absolutePath)
        {
            // A null file system, or an empty base or absolute path, returns the absolute path
            // unchanged.
            if (fileSystem != null && !string.IsNullOrEmpty(basePath) && !string.IsNullOrEmpty(absolutePath))
            {
                // Both paths are normalised to the primary separator first, so mixed separators
                // still match the base.
                var baseDirInfo = basePath.Replace(fileSystem.Path.AltDirectorySeparatorChar, fileSystem.Path.DirectorySeparatorChar);
                // Only a leading base that ends at a folder boundary is removed, and the match
                // is case-sensitive. For example, base C:\a and path C:\a\b.txt give b.txt. Outer
                // separators are then trimmed.
                var absDir = absolutePath.Replace(fileSystem.Path.AltDirectorySeparatorChar, fileSystem.Path.DirectorySeparatorChar);
                var baseTrimmed = baseDirInfo.TrimEnd(fileSystem.Path.DirectorySeparatorChar);
                if (absDir == baseTrimmed || absDir.StartsWith(baseTrimmed + fileSystem.Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    absDir = absDir.Substring(baseTrimmed.Length);
                }

                return absDir
                    .Trim(fileSystem.Path.AltDirectorySeparatorChar)
                    .Trim(fileSystem.Path.DirectorySeparatorChar);
            }

            return absolutePath;
        }

        /// <summary>Retrieves the absolute path.</summary>
        /// <param name="fileSystem">The filesystem.</param>
        /// <param name="basePath">The base path.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>The path <paramref name="relativePath"/> made absolute by the path <paramref name="basePath"/>.</returns>
        public static string GetAbsolutePath(IFileSystem fileSystem, string basePath, string relativePath)
        {
            // Without a file system, the relative path is returned unchanged.
            if (fileSystem == null)
            {
                return relativePath;
            }

            // A null base or relative path throws here, because neither is checked before Replace.
            var fileName = relativePath.Replace(fileSystem.Path.AltDirectorySeparatorChar, fileSystem.Path.DirectorySeparatorChar);
            var fileDir = basePath.Replace(fileSystem.Path.AltDirectorySeparatorChar, fileSystem.Path.DirectorySeparatorChar);
            // If the relative path is rooted, Combine returns it and the base folder is ignored.
            return fileSystem.Path.Combine(fileDir, fileName);
        }
    }
}
