/*
 * Copies directory trees recursively and builds a per-user application data path from the
 * executing assembly's company, product and major.minor version. The string CopyDirectory overload
 * wraps its paths in DirectoryInfo, and the DirectoryInfo overload copies each level's files
 * before descending into its subfolders. GetAppDataPath and CreateAppDataDirectory both resolve
 * through GetVersionedAppDataPath, so they point at the same folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Helper class for some common directory utility methods.
    /// </summary>
    public class DirectoryUtils
    {
        /// <summary>
        /// Copy directory and files, including sub-directories.
        /// </summary>
        /// <param name="sourceDirectory">Source directory path</param>
        /// <param name="targetDirectory">Target directory path</param>
        public static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDirectory);
            DirectoryInfo targetDirInfo = new DirectoryInfo(targetDirectory);
            CopyDirectory(sourceDirInfo, targetDirInfo);
        }

        /// <summary>
        /// Copy directory and files, including sub-directories.
        /// </summary>
        /// <param name="source">Source directory</param>
        /// <param name="target">Target directory</param>
        public static void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
        {
            // Ensure target directory exists
            if (!Directory.Exists(target.FullName))
            {
                // Creating the target first lets the file copies below succeed on a fresh target,
                // and CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(target.FullName);
            }

            // Copy all the files from the current directory to the target directory
            var files = source.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i];
                // Overwrite is true, so files already in the target are replaced instead of
                // causing an exception.
                file.CopyTo(Path.Combine(target.ToString(), file.Name), true);
            }

            // Copy all the sub-directories by calling CopyDirectory recursively
            var sourceSubDirs = source.GetDirectories();
            for (int i = 0; i < sourceSubDirs.Length; i++)
            {
                DirectoryInfo sourceSubDir = sourceSubDirs[i];
                // CreateSubdirectory returns the existing folder when it is already there, so
                // copying into a populated target merges the trees.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(sourceSubDir.Name);
                CopyDirectory(sourceSubDir, nextTargetSubDir);
            }
        }

        public static void CreateAppDataDirectory()
        {
            string folder = GetVersionedAppDataPath();

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        public static string GetAppDataPath(string filename)
        {
            // The versioned folder is not created here, so writing to the returned path needs
            // CreateAppDataDirectory to have run first.
            return Path.Combine(GetVersionedAppDataPath(), filename);
        }

        public static string GetProgramVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return $"v{version.Major}.{version.Minor}";
        }

        public static string GetVersionedAppDataPath()
        {
            var product = GetProductNameOrDefault();
            string programVersion = GetProgramVersion();
            return Path.Combine(product, programVersion);
        }

        private static string GetProductNameOrDefault()
        {
            string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var assembly = Assembly.GetExecutingAssembly();
            var company = (((AssemblyCompanyAttribute)assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true)[0]).Company);
            var product = (((AssemblyProductAttribute)assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true)[0]).Product);
            // Gives <LocalAppData>\<Company>\<Product>, using the first company and product
            // attributes found on the assembly.
            return Path.Combine(Path.Combine(commonApplicationData, company), product);
        }
    }
}
