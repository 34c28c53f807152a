using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Utils;
using Ionic.Zip;
using Unity;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
    /// <summary>
    /// This class used as file manager for all compatibilty files
    /// it reads the folder in the location where the core assembly exist
    /// and gathers all suitable comptiablity files in it seperated in folders as it's family
    /// 
    /// as an input, software , family and variant are passed into this class and from them a list of refs,
    /// that cope with these inputs is created. the ref consists of Software , family and variant
    /// 
    /// with these refs the system is possible to load the files from the folder
    /// 
    /// the offline descriptors refs under the path : Bin/OfflineDescriptor
    /// 
    /// Singleton concept is there to guarantee that there is only one instance
    /// </summary>
    public class OfflineDriveSelector : IDisposable
    {
        /// <summary>
        /// Guards creation of the single instance; volatile makes a fully built instance visible to
        /// threads that skip the lock.
        /// </summary>
        private static readonly object _lock = new object();
        private static volatile OfflineDriveSelector _instance;
        private bool _initalized;
        private List<OfflineDriveItemRef> _refs;
        private OfflineDriveServer _offServer;
        private bool disposed;

        private OfflineDriveSelector()
        {
            _refs = new List<OfflineDriveItemRef>();

            // initilaize server
            Server = new OfflineDriveServer(InstanceContainer.UnityContainer
                                          , Logger.Instance
                                          );
        }

        public static OfflineDriveSelector Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock on every access,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new OfflineDriveSelector();
                        }
                    }
                }
                return _instance;
            }
        }

        
        /// <summary>
        /// Add item to description list
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Add(OfflineDriveItemRef item)
        {
            bool added = true;
            if (_refs == null)
                return false;

            // Entries count as duplicates only when their FileRef paths are equal as ordinal
            // strings, so the same package reached by a differently written path is added again.
            foreach (OfflineDriveItemRef itm in _refs)
            {
                if (itm.FileRef == item.FileRef)
                {
                    added = false;
                    break;
                }
            }

            if (added)
            {
                _refs.Add(item);
                return true;
            }

            return false;
        }

        /// <summary>
        /// clear current refrences in
        /// </summary>
        /// <returns></returns>
        public bool ClearMappings()
        {
            if (_refs == null)
                return false;

            _refs.Clear();
            return true;
        }

        /// <summary>
        /// Search on description refs and loook for the best matched one
        /// </summary>
        /// <param name="family"></param>
        /// <param name="software"></param>
        /// <param name="variant"></param>
        /// <returns></returns>
        public string FindOfflineFileRef(string family, string software, string variant = null)
        {
            string name = string.Empty;

            if (string.IsNullOrEmpty(family))
                return name;
            if (string.IsNullOrEmpty(software))
                return name;

            // look for family and software match
            foreach (OfflineDriveItemRef offlineItm in _refs)
            {
                // Family and software must match exactly (ordinal, case-sensitive); null or empty
                // inputs already returned the empty string above.
                if (offlineItm.Family.version != family)
                    continue;
                if (offlineItm.Software.version != software)
                    continue;

                // no variant given, the first match is taken
                if (string.IsNullOrEmpty(variant))
                {
                    name = offlineItm.FileRef;
                    break;
                }

                // There is no break here, so when a variant is given and several entries match,
                // the last one in the list wins. Without a variant, the first match wins.
                if (offlineItm.Variant.version != variant)
                    continue;

                name = offlineItm.FileRef;
            }

            // The empty string means nothing matched; callers test for it rather than for null.
            return name;
        }
        
        /// <summary>
        /// Initalize container for loading the drive's .offs files from disk.
        /// </summary>
        public void InitalizeContainer()
        {
            if (_initalized)
                return;

            // Only the immediate subfolders of OfflineDescriptor are scanned. Files lying directly
            // in the root folder are ignored.
            DirectoryInfo root = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\OfflineDescriptor");

            if (!root.Exists)
                return;

            List<string> targetFiles = new List<string>();

            // gather the descriptor files of all family folders
            foreach (DirectoryInfo sub in root.EnumerateDirectories())
            {
                FileInfo[] fls = sub.GetFiles("*.offs");
                for (int loop = 0; loop < fls.Length; loop++)
                {
                    FileInfo fl = fls[loop];
                    targetFiles.Add(fl.FullName);
                }
            }

            bool loaded = true;
            // The flag is set before loading so that a failure can reset it below and a later call
            // will scan again. Refs added before a failure stay in the list, and Add skips them on
            // the retry because their paths match.
            _initalized = true;

            foreach (var item in targetFiles)
            {
                try
                {
                using (ZipFile zip = ZipFile.Read(item))
                {
                    ZipEntry desc = null;
                    foreach (ZipEntry f in zip.Entries)
                    {
                        // Only the first entry whose name ends in "offs" is read; any further
                        // descriptor entries in the same package are ignored.
                        if (!f.FileName.EndsWith("offs"))
                            continue;
                        desc = f;
                        break;
                    }

                    // read into descritor
                    if (desc != null)
                        using (MemoryStream m = new MemoryStream())
                        {
                            try
                            {
                                desc.Extract(m);
                                // Extract leaves the stream positioned at its end, so it must be
                                // rewound before the XML reader can see any content.
                                m.Seek(0, SeekOrigin.Begin);
                                XmlSerializer serus = new XmlSerializer(typeof(OfflineDriveDescriptor));
                                var xr = XmlReader.Create(m);
                                var obj = serus.Deserialize(xr);
                                // A package whose root element deserializes to a different type is
                                // skipped silently without being logged.
                                if (obj is OfflineDriveDescriptor desObj)
                                Instance.Add(new OfflineDriveItemRef
                                {
                                        Family = desObj.Compatibility.Family,
                                        Software = desObj.Compatibility.Software,
                                        Variant = desObj.Compatibility.Variant,
                                        FileRef = item
                                });
                                // The package path, not the inner entry, becomes the FileRef, so
                                // lookups return the .offs file on disk.
                                m.Close();
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error("Loading offline descriptor failed: " + ex.Message);
                                loaded = false;
                            }
                        }
                }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Loading offline descriptor failed: " + ex.Message);
                    loaded = false;
                }

                // Loading stops at the first package that fails, so packages listed after it are
                // not loaded during this call.
                if (!loaded)
                {
                    _initalized = false;
                    return;
                }
            }
        }

        /// <summary>
        /// List all refrences that are stored
        /// it's nice to know how many offline item are ready
        /// </summary>
        /// <returns></returns>
        public List<OfflineDriveItemRef> ListAvailableDescriptions()
        {
            // This returns the live list, not a copy, so callers that change it change the
            // catalogue.
            return _refs;
            
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The server is released and set to null, so Server reads null after disposal;
                    // the disposed flag makes repeated calls do nothing.
                    if (Server != null)
                    {
                        Server.Dispose();
                        Server = null;
                    }
                }
                
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public OfflineDriveServer Server { get; private set; }

    }
}
