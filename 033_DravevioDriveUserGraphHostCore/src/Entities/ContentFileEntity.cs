/*
 * Describes one package content file by folder and name, and loads its XAML content on demand,
 * keeping the result.
 */
using System.IO;
using global::Core.Lib.BaseClass;
using Dravevio.DriveUser.GraphHost.Core;
using Dravevio.DriveUser.GraphHost.Core.Utils;

namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    public class ContentFileEntity : NotifyPropertyBase, IContentFileEntity
    {
        private string name;
        private string path;
        private object content;

        /// <summary>
        /// Path pkg and Name main.xaml give pkg\main.xaml.
        /// </summary>
        public string FullPath { get { return Path + "\\" + Name; } }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                RaisePropertyChanged("Path");
            }
        }

        public bool FileExists()
        {
            return File.Exists(FullPath);
        }

        public object GetContent()
        {
            // A null load result is not kept, so the next call tries again; changing Name or Path
            // later does not clear a kept object.
            return content??(content = XamlLoader.LoadContentFromFile(FullPath));
        }
    }
}
