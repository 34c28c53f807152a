/*
 * Parses a XAML file into an object tree with XamlReader, logging each step and returning null
 * instead of throwing for the failures it handles.
 */
using System;
using System.IO;
using System.Windows.Markup;
using Core.Lib.BaseClass;

namespace Dravevio.DriveUser.GraphHost.Core.Utils
{
    public static class XamlLoader
    {
        /// <summary>
        /// Returns null when the file is missing, when parsing fails, or when access is denied;
        /// other errors from opening the stream reach the caller.
        /// </summary>
        public static object LoadContentFromFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        Logger.Instance.Info(typeof(XamlLoader), $"Starting to load xaml from {filePath}.");
                        // This catch sits inside the using block, so the stream is closed after a
                        // parse failure before null is returned.
                        try
                        {                        
                            var loadedContent = XamlReader.Load(fs);
                            Logger.Instance.Info(typeof(XamlLoader), $"Content loaded.");
                            return loadedContent;                        
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Info(typeof(XamlLoader), $"Loading xaml failed. Error = [{ex.ToString()}]");
                        }
                    }
                }
                catch (UnauthorizedAccessException uex)
                {
                    Logger.Instance.Error(typeof(XamlLoader), $"Loading xaml failed. Error = [{uex.ToString()}]");
                }
            }
            else
            {
                Logger.Instance.Info(typeof(XamlLoader), $"Content file {filePath} did not found from the file system.");
            }
            return null;
        }
    }    
}
