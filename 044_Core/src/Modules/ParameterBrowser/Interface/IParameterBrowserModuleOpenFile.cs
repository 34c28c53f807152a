namespace Core.Modules.ParameterBrowser.Interface
{
    /// <summary>
    /// Provides a means by which other modules can request the ParameterBrowser to load a file.
    /// </summary>
    public interface IParameterBrowserModuleOpenFile
    {
        /// <summary>
        /// Causes the ParameterBrowser module to open the specified file
        /// in 'offline' mode.
        /// </summary>
        /// <param name="filepath">The name of the file to open.</param>
        /// <returns>Result of the opening attempt</returns>
        bool OpenOfflineFile(string filepath);
    }
}
