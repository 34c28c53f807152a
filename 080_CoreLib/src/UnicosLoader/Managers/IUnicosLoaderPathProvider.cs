namespace Core.Lib.UnicosLoader.Managers
{
    /// <summary>
    /// Provides paths for Unicos libraries
    /// </summary>
    public interface IUnicosLoaderPathProvider
    {
        /// <summary>
        /// Returns the path of the Unicos Library
        /// </summary>
        /// <returns>>Returns the path of the Unicos Library</returns>
        public string GetUnicosLibraryPath();

        /// <summary>
        /// Creates a Unicos log file name with the current date and time part
        /// </summary>
        /// <returns>a Unicos log file name with the current date and time part</returns>
        public string GetLogFileName();

        /// <summary>
        /// Creates a Unicos log file name with the current date and time part and the given "fileNamePart"
        /// </summary>
        /// <param name="fileNamePart">this string is inserted into the log file's name</param>
        /// <returns>Unicos log file name with the current date and time part and the given "fileNamePart"</returns>
        public string GetLogFileName(string fileNamePart);
    }
}
