/*
 * Builds a content package from an XML definition file. The constructor that takes a path reads
 * the file and fills Version from VersionInfo. It then adds one ContentFileEntity per File under
 * ContentFiles. Last, it turns the File elements under ContentNavigation into a NavigationItem
 * tree whose items point at those entities by name. Content files must be added before the tree is
 * built, because navigation items are matched against ContentFiles. Missing elements and the XML
 * read errors caught here are logged and leave the entity partly or wholly empty.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using global::Core;
using global::Core.Lib.BaseClass;
using Dravevio.DriveUser.GraphHost.Core.Utils;

namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    public class ContentPackageEntity : NotifyPropertyBase, IContentPackageEntity
    {
        private INavigationItem navigationStructure;

        private VersionInfo version;

        /// <summary>
        /// Leaves the entity empty: nothing is read, so ContentFiles has no items and
        /// NavigationStructure and ContentPackagePath stay null until set.
        /// </summary>
        public ContentPackageEntity()
        {
            ContentFiles = new ObservableCollection<IContentFileEntity>();            
        }

        /// <summary>
        /// Loads at once; the path is the definition XML file itself, and its folder becomes the
        /// Path of every content file.
        /// </summary>
        public ContentPackageEntity(string contentPackagePath)
        {
            ContentFiles = new ObservableCollection<IContentFileEntity>();

            ContentPackagePath = contentPackagePath;

            LoadContentFromDefintionFile(contentPackagePath);
        }

        public ObservableCollection<IContentFileEntity> ContentFiles { get; set; }

        public string ContentPackagePath { get; set; }

        public INavigationItem NavigationStructure
        {
            get { return navigationStructure; }
            set
            {
                navigationStructure = value;
                RaisePropertyChanged("NavigationStructure");
            }
        }

        public VersionInfo Version
        {
            get { return version; }
            set
            {
                version = value;
                RaisePropertyChanged("Version");
            }
        }

        private static void LogElementNotFound(string elementName, XDocument document)
        {
            Logger.Instance.Debug(ModuleInformation.ModuleName, typeof(ContentPackageEntity), $"Element with name[{elementName}] was not found from document [{document}].");
        }

        private static void LogElementNotFound(string elementName, XElement element)
        {
            Logger.Instance.Debug(ModuleInformation.ModuleName, typeof(ContentPackageEntity), $"Element with name[{elementName}] was not found from element [{element.Name}].\n[{element}]");
        }
        private static void LogExceptionWhileLoadingContenPackageFile(Exception exception)
        {
            Logger.Instance.Error(ModuleInformation.ModuleName, typeof(ContentPackageEntity), $"Exception: Exception occurred while loading content package xml. Error = [{exception}]");
        }

        /// <summary>
        /// Adds one child item per File element directly under root and recurses into each, so
        /// nesting in the XML becomes nesting in the tree. Each item is added to parent.Items and
        /// given Parent, linking both ways. Names are matched to ContentFiles by the first equal
        /// name. A name with no match logs and returns, which drops that element, its descendants
        /// and its later siblings, while the caller's loop goes on with its own next element.
        /// </summary>
        private void CreateNavigationItemsRecursively(XElement root, NavigationItem parent)
        {
            foreach (var childrenElement in root.Elements("File"))
            {
                var contentFile = ContentFiles.FirstOrDefault(x => x.Name == XmlHelper.GetStringAttribute(childrenElement, "Name"));

                if (contentFile == null)
                {
                    Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"There is no {XmlHelper.GetStringAttribute(childrenElement, "Name")} file in the content files.");
                    return;
                }

                // A missing Guid attribute yields an empty string, and new Guid then throws
                // FormatException, which is not caught here or in the loader.
                var newItem = new NavigationItem(contentFile, new Guid(XmlHelper.GetStringAttribute(childrenElement, "Guid")));

                newItem.ItemDescription = XmlHelper.GetStringAttribute(childrenElement, "Desc");

                parent.Items.Add(newItem);
                newItem.Parent = parent;

                CreateNavigationItemsRecursively(childrenElement, newItem);
            }
        }

        /// <summary>
        /// All required elements are checked before any property is set. A missing Package,
        /// VersionInfo, ContentFiles, ContentNavigation or first navigation File therefore leaves
        /// Version, ContentFiles and NavigationStructure untouched.
        /// </summary>
        private void LoadContentFromDefintionFile(string definitionFilePath)
        {
            XDocument doc;
            // Only these three exception types are caught; other failures from XDocument.Load,
            // such as a missing folder, reach the caller.
            try
            {
                doc = XDocument.Load(definitionFilePath);
            }
            catch (ArgumentException ex)
            {
                LogExceptionWhileLoadingContenPackageFile(ex);
                return;
            }
            catch (FileNotFoundException fnfEx)
            {
                LogExceptionWhileLoadingContenPackageFile(fnfEx);
                return;
            }
            catch (System.Xml.XmlException xEx)
            {
                LogExceptionWhileLoadingContenPackageFile(xEx);
                return;
            }

            var packageRoot = doc.Element("Package");

            if (packageRoot == null)
            {
                LogElementNotFound("Package", doc);
                return;
            }

            var versionElement = packageRoot.Element("VersionInfo");

            if (versionElement == null)
            {
                LogElementNotFound("VersionInfo", packageRoot);
                return;
            }

            var contentFilesRoot = packageRoot.Element("ContentFiles");

            if (contentFilesRoot == null)
            {
                LogElementNotFound("ContentFiles", packageRoot);
                return;
            }

            var contentNavigationRoot = packageRoot.Element("ContentNavigation");
            if (contentNavigationRoot == null)
            {
                LogElementNotFound("ContentNavigation", packageRoot);
                return;
            }

            // Only the first File under ContentNavigation becomes the root; any further File
            // siblings there are ignored.
            var rootNavigationElement = contentNavigationRoot.Element("File");
            if (rootNavigationElement == null)
            {
                LogElementNotFound("File", contentNavigationRoot);
                return;
            }
            Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"Adding VersionInformation to entity");
            try
            {
                // Each value comes through GetElementsValueAsString, so a missing child element
                // gives an empty string instead of failing. PackageVersion falls back to a
                // PackagerVersion element when no PackageVersion element exists.
                Version = new VersionInfo()
                              {
                                  DriveName = XmlHelper.GetElementsValueAsString(versionElement.Element("DriveName")),
                                  DriveType = XmlHelper.GetElementsValueAsString(versionElement.Element("DriveType")),
                                  DriveFamily = XmlHelper.GetElementsValueAsString(versionElement.Element("DriveFamily")),
                                  DriveFirmware = XmlHelper.GetElementsValueAsString(versionElement.Element("DriveFirmware")),
                                  DriveFirmwareVariation = XmlHelper.GetElementsValueAsString(versionElement.Element("DriveFirmwareVariation")),
                                  PackageVersion = XmlHelper.GetElementsValueAsString(versionElement.Element("PackageVersion")??versionElement.Element("PackagerVersion"))
                              };
            }
            catch(Exception ex)
            {
                Logger.Instance.Error($"Diagram package content: " + ex.Message);
                return;
            }

            Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"Adding ContentFiles to entity");

            // Duplicate names are all added, but later lookups by name always take the first one.
            foreach (var contentFileElement in contentFilesRoot.Elements("File"))
            {
                ContentFiles.Add(new ContentFileEntity() { Name = XmlHelper.GetStringAttribute(contentFileElement, "Name"), Path = Path.GetDirectoryName(definitionFilePath) });
            }
            
            Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"Adding NavigationItems to entity");
            
            // If no content file has this name, rootFile is null and the root item is still
            // created, with a null ContentFile.
            var rootFile = ContentFiles.FirstOrDefault(x => x.Name == XmlHelper.GetStringAttribute(rootNavigationElement, "Name"));
            Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"Creating NavigationRoot.");
            var schemeRoot = new NavigationItem(rootFile, new Guid(XmlHelper.GetStringAttribute(rootNavigationElement, "Guid"))) { ItemDescription = XmlHelper.GetStringAttribute(rootNavigationElement, "Desc") };
            Logger.Instance.Info("GraphHost", typeof(ContentPackageEntity), $"Creating navigation items to root.");
            // The root keeps a null Parent; only its descendants get one.
            CreateNavigationItemsRecursively(rootNavigationElement, schemeRoot);

            // Assigned last, so the change notification is raised for the finished tree.
            NavigationStructure = schemeRoot;
        }
    }
}
