using System.IO;
using Core.Lib.Constants;

namespace Core.Lib.Utils
{
    /// <summary>
    /// This class handles ensures that directories are existing.
    /// If they don't exist, they are created 
    /// </summary>
    public class DirectoryManager
    {
        /// <summary>
        /// Ensures that the project file directory is created at the application installation place
        /// </summary>
        /// <param name="deployRootDirectory"></param>
        /// <returns></returns>
        public static string EnsureProjectFileDirectory(string deployRootDirectory)
        {
            // Creates the project-files folder under the deploy root when it is absent, and
            // returns its full path.
            return EnsureExists(deployRootDirectory, DirectoryNames.PrejectFiles);
        }

        /// <summary>
        /// Ensures that the directory exists. If it doesn't exist yet, the directory is created
        /// </summary>
        /// <param name="deployRootDirectory">The installation root directory</param>
        /// <param name="relativePathToEnsure">The directory to ensure within the install directory</param>
        /// <returns></returns>
        private static string EnsureExists(string deployRootDirectory, string relativePathToEnsure)
        {
            // CreateDirectory also creates any missing parent folders, and does nothing if the
            // folder already exists.
            if (!Directory.Exists(Path.Combine(deployRootDirectory, relativePathToEnsure)))
            {
                Directory.CreateDirectory(Path.Combine(deployRootDirectory, relativePathToEnsure));
            }
            return Path.Combine(deployRootDirectory, relativePathToEnsure);
        }
    }
}
