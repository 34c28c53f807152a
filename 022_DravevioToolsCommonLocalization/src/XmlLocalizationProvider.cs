/*
 * Loads a localization XML file into an XmlDataProvider and answers lookups for dotted or slashed
 * paths under the "localization" root. The file is read once, synchronously, the first time a
 * translation is requested. Lookups built from an object use the namespace of its type as the path
 * prefix. When nothing matches, the returned text is the path itself prefixed with
 * "localization/", which GetNoValuePattern rebuilds so callers can spot a missing entry.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Xml;

namespace Dravevio.Tools.Common.Localization
{
    public class XmlLocalizationProvider : XmlDataProvider
    {
        #region Fields

        private readonly string xmlFilePath;

        #endregion

        #region Constructor

        public XmlLocalizationProvider(string fileName)
        {
            this.xmlFilePath = fileName;
            // Turns off asynchronous loading so the document is ready as soon as it is read.
            this.IsAsynchronous = false;
            this.IsInitialLoadEnabled = true;
        }

        #endregion

        #region Methods

        public virtual string GetTranslation(string xpath)
        {
            XmlDocument document = this.XmlLocalization;
            // Every dot becomes a slash, including dots inside an entry name.
            var path = xpath.Replace(".", "/");
            // Fallback for a missing node: "A.B/Save" gives "localization/A/B/Save".
            string translation = string.Format("localization/{0}", path);
            XmlElement element = document.DocumentElement;
            if(element != null)
            {
                XmlNodeList nodeList = element.SelectNodes("/localization" + "/" + path);
                // A path that matches more than one node is treated as ambiguous and throws
                // instead of picking one.
                if(nodeList?.Count > 1)
                {
                    throw new InvalidOperationException($"Trying to select {path} inside {this.Source} file returned more then 1 translation!");
                }
                if((nodeList?.Count ?? 0) > 0)
                {
                    return nodeList[0].InnerText;
                }
            }
            return translation;
        }

        /// <summary>
        /// For a control in namespace "A.B" and entry "Save", looks up "/localization/A/B/Save".
        /// </summary>
        public string GetTranslation(object usercontrol, string entry)
        {
            var componentNamespace = usercontrol.GetType().Namespace;
            return this.GetTranslation($"{componentNamespace}/{entry}");
        }

        /// <summary>
        /// Returns exactly the string GetTranslation gives back when the entry is absent.
        /// </summary>
        public string GetNoValuePattern(object usercontrol, string entry)
        {
            var pattern = $"{usercontrol.GetType().Namespace}/{entry}".Replace(".", "/");
            return string.Format("localization/{0}", pattern);
        }

        #endregion

        #region Private Methods

        private XmlDocument XmlLocalization
        {
            get
            {
                if(this.Document == null)
                {
                    // Document is assigned before loading, so a failed load leaves an empty
                    // document that is not reloaded; later lookups then return the fallback path.
                    this.Document = new XmlDocument();
                    try
                    {
                        this.Document.Load(this.xmlFilePath);
                        if(this.Source == null)
                        {
                            this.Source = new Uri(this.xmlFilePath, UriKind.Absolute);
                        }
                    }
                    catch(Exception)
                    {
                    }
                }
                return this.Document;
            }
        }

        #endregion
    }
}
