using System.Linq;


using System.Xml.Serialization;
using Ionic.Zlib;
using Ionic.Zip;


namespace Core.Modules.DrivesInstalledBase.Providers
{
    /// <summary>
    /// this class handles the compatibilty between normal file and files compreesed with Zip
    /// </summary>
    public class ZipManageFile
    {
        /// <summary>
        /// Prepended by ZipFullFileWithPrefix to mark a path as pointing inside a zip; note the
        /// trailing space is part of the prefix.
        /// </summary>
        public const string ZipPrefix = "zip: ";
        #region properties


        // should be true if file system should remove file from fylesystem after read is complete
        bool isToRemove;
        /// <summary>
        /// should be true if file system should remove file from fylesystem after read is complete
        /// </summary>
        public bool IsToRemove
        {
            get
            {
                return this.isToRemove;
            }
            set
            {
                this.isToRemove = value;
            }
        }


        //the original path without zip and structure
        private string originalPath;

        /// <summary>
        /// the original path without zip and structure
        /// </summary>
        public string OriginalPath
        {
            set
            {
                this.originalPath = value;
            }
            get
            {
                return this.originalPath;
            }
        }

        // the full file name - just after the *.zip  (contain the '/'
        private string zipFullFile;

        /// <summary>
        /// the full file name - just after the  *.zip  (contain the '/'
        /// </summary>
        public string ZipFullFile
        {
            set
            {
                this.zipFullFile = value;
            }
            get
            {
                return this.zipFullFile;
            }
        }

        /// <summary>
        /// Empty when ZipFullFile is null or empty, so a plain file never shows the prefix;
        /// otherwise "zip: " plus ZipFullFile.
        /// </summary>
        public string ZipFullFileWithPrefix
        {
            get
            {
                // Checks the public property, so an empty value set after construction also gives
                // the empty result.
                if (!string.IsNullOrEmpty(ZipFullFile))
                    return ZipPrefix + ZipFullFile;
                return string.Empty;
            }
        }
        //the structure contained into the zip
        private string zipStructure;

        /// <summary>
        /// the structure contained into the zip
        /// </summary>
        public string ZipStructure
        {
            set
            {
                this.zipStructure = value;
            }
            get
            {
                return this.zipStructure;
            }
        }

        #endregion

        //constructor

        public ZipManageFile()
        {
            // Strings start empty rather than null, so a new instance describes a plain file whose
            // prefixed text is empty.
            isToRemove = false;
            ZipStructure = string.Empty;
            originalPath = string.Empty;
            ZipFullFile = string.Empty;
        }

    }
}
