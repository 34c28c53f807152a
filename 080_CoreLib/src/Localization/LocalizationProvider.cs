using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Properties;
using Core.Lib.Utils;
using Core.Lib.Xml;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;

namespace Core.Lib.Localization
{
    public class LocalizationProvider : System.Windows.Data.XmlDataProvider, ILocalizationProvider, IDisposable
    {
        private readonly ICoreLibSettings _settings;
        internal const string DefaultLanguage = "en_en";
        #region Field(s):

        /// <summary>
        ///     Flag to detect Dispose method already be called.
        /// </summary>
        private bool disposed;

        private IEventAggregator eventAggregator;

        private System.IO.Abstractions.IFileSystem fileSystem;

        /// <summary>
        ///     logger provider.
        /// </summary>
        private ICustomLogger logger;

        private EventHandler<FlowDirectionEventArgs> mFlowDirectionChanging;

        private EventHandler<LanguageChangedEventArgs> mLanguageChanging;

        private List<string> mClientApplicationLanguages;

        private string language;

        #endregion

        #region Constructor(s):

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalizationProvider" /> class.
        /// </summary>
        /// <param name="logger"> logger instance.</param>
        /// <summary>
        /// The form XAML resources and the bootstrapper create: the real disk and the library's own
        /// stored language setting, no logger.
        /// </summary>
        public LocalizationProvider() : this(null, new System.IO.Abstractions.FileSystem(), Properties.Settings.Default)
        {
        }

        protected internal LocalizationProvider(ICustomLogger logger, System.IO.Abstractions.IFileSystem fileSystem, ICoreLibSettings settings)
        {
            // Loading is kept synchronous so that code reading Document right after Source is
            // assigned sees the loaded file, not a pending load.
            IsAsynchronous = false;
            IsInitialLoadEnabled = true;
            ClientApplicationLanguages = new List<string>();
            this.logger = logger;
            this.fileSystem = fileSystem;
            this._settings = settings;
            // This must run after _settings is assigned, because InitializeLanguage reads the
            // stored language from it.
            InitializeLanguage();
        }

        #endregion

        #region Event Handler(s)

        /// <summary>
        /// <inheritdoc cref="ILocalizationProvider.FlowDirectionChanging"/>
        /// </summary>
        public event EventHandler<FlowDirectionEventArgs> FlowDirectionChanging
        {
            add
            {
                // Lock-free subscribe: delegates are immutable, so a combined copy is built and
                // only swapped in if the field still holds the value it was built from. Otherwise
                // the loop retries with the newer value.
                var current = mFlowDirectionChanging;
                EventHandler<FlowDirectionEventArgs> val;
                do
                {
                    val = current;
                    EventHandler<FlowDirectionEventArgs> value2 =
                        (EventHandler<FlowDirectionEventArgs>)Delegate.Combine(val, value);
                    current = Interlocked.CompareExchange(ref mFlowDirectionChanging, value2, val);
                } while (current != val);
            }
            remove
            {
                // Same compare-exchange loop as in add, so a concurrent add or remove is never
                // lost.
                var current = mFlowDirectionChanging;
                EventHandler<FlowDirectionEventArgs> val;
                do
                {
                    val = current;
                    EventHandler<FlowDirectionEventArgs> value2 =
                        (EventHandler<FlowDirectionEventArgs>)Delegate.Remove(val, value);
                    current = Interlocked.CompareExchange(ref mFlowDirectionChanging, value2, val);
                } while (current != val);
            }
        }

        /// <summary>
        /// <inheritdoc cref="ILocalizationProvider.LanguageChanging"/>
        /// </summary>
        public event EventHandler<LanguageChangedEventArgs> LanguageChanging
        {
            add
            {
                // Same compare-exchange pattern as FlowDirectionChanging, applied to the language
                // event.
                var current = mLanguageChanging;
                EventHandler<LanguageChangedEventArgs> val;
                do
                {
                    val = current;
                    EventHandler<LanguageChangedEventArgs> value2 =
                        (EventHandler<LanguageChangedEventArgs>)Delegate.Combine(val, value);
                    current = Interlocked.CompareExchange(ref mLanguageChanging, value2, val);
                } while (current != val);
            }
            remove
            {
                // Retries until no other thread has replaced the delegate between the read and the
                // exchange.
                var current = mLanguageChanging;
                EventHandler<LanguageChangedEventArgs> val;
                do
                {
                    val = current;
                    EventHandler<LanguageChangedEventArgs> value2 =
                        (EventHandler<LanguageChangedEventArgs>)Delegate.Remove(val, value);
                    current = Interlocked.CompareExchange(ref mLanguageChanging, value2, val);
                } while (current != val);
            }
        }

        #endregion

        /// <inheritdoc cref="ILocalizationProvider.ClientApplicationLanguages"/>
        public List<string> ClientApplicationLanguages
        {
            get { return mClientApplicationLanguages; }

            set { mClientApplicationLanguages = value; }
        }

        /// <inheritdoc cref="ILocalizationProvider.Language" />
        public string Language
        {
            get { return this.language; }

            private set { this.language = value; }
        }

        #region Method(s):

        /// <summary>
        ///     Checking if the xml document is initiated. if not create a new object.
        /// </summary>
        /// <returns>xml document object.</returns>
        private XmlDocument DataDocument()
        {
            // Creates the document lazily on first lookup and then points it at the selected
            // language file, so lookups made before Initialize still reach the file.
            if (Document == null)
            {
                this.Document = new XmlDocument();
                SetSource();
            }

            return this.Document;
        }

        /// <inheritdoc cref="ILocalizationProvider.ChangeSource" />
        public void ChangeSource(string language)
        {
            // A null or empty language is ignored, leaving the current language and source
            // unchanged.
            if (string.IsNullOrEmpty(language))
            {
                return;
            }

            // Language is updated even if SetSource later finds no file for it.
            Language = language;

            // Note: We need to initialize the source file to prevent crashing the application chasing changes
            // to the source file itself. We thought the basic problem was the initial loaded source file
            // When the source file changed, the WPF XMLDataProvider started its Refreshed event. The
            // problem was when the change in the source occurred, the XMLDataProvider consumer (like Shell)
            // wasn't prepared for source changes, so the application froze or simply stop responding.
            this.SetSource();
        }

        /// <summary>
        /// Handles the Dispose method to release/clear unmanaged data manually.
        /// </summary>
        /// <param name="disposing">Flag indicate if the call comes from Dispose or finalizer method.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Unsubscribe from the event
                    if (this.eventAggregator != null)
                    {
                        // The handler is removed before the references are cleared, so a later
                        // language change cannot reach a disposed provider.
                        this.eventAggregator.GetEvent<LanguageChange>().Unsubscribe(this.OnLanguageChanged);
                    }

                    this.eventAggregator = null;
                    this.fileSystem = null;
                    this.logger = null;
                }

                // Note disposing has been done.
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            // There is no finalizer, so this is the only path into Dispose(bool).
            Dispose(true);
        }

        /// <summary>
        ///     Fetch the given xpath translations from xml document.
        /// </summary>
        /// <param name="xpath">
        ///     The xpath.
        /// </param>
        /// <returns>
        ///     The <see cref="string" /> translations.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "The method internally contains several checks, thus it is complex")]
        public virtual string GetTranslation(string xpath)
        {
            if (string.IsNullOrEmpty(xpath))
            {
                return string.Empty;
            }

            try
            {
                var xmlNodeList = this.GetXmlNodeListByPath(xpath);
                if (xmlNodeList == null)
                {
                    return string.Empty;
                }

                // Only the first matching node is used. Later matches for the same path are
                // ignored.
                foreach (XmlNode node in xmlNodeList)
                {
                    return node.InnerText;
                }

                return string.Empty;
            }
            catch (Exception exc)
            {
                // Any lookup failure, including an invalid XPath, is logged and turned into an
                // empty string, so callers never see an exception.
                logger?.Debug("Could not load translation" + xpath + ":" + exc.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        ///     Gets a translation from the translation xml.
        /// </summary>
        /// <param name="userControl">The control to xpath to.</param>
        /// <param name="entry">The sub-entry to get.</param>
        /// <returns>The translated value.</returns>
        public string GetTranslation(object userControl, string entry)
        {
            if (userControl == null && string.IsNullOrEmpty(entry))
            {
                return string.Empty;
            }

            // With a null control the namespace is null and the path starts with ".GUI.", so only
            // a non-empty entry reaches the lookup.
            string namespaceValue = userControl?.GetType().Namespace;

            return this.GetTranslation(namespaceValue + ".GUI." + entry);
        }

        /// <inheritdoc cref="ILocalizationProvider.GetTranslationItems( string)" />
        public Dictionary<string, string> GetTranslationItems(string xpath)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(xpath))
            {
                return dictionary;
            }

            try
            {
                var xmlNodeList = this.GetXmlNodeListByPath(xpath);
                if (xmlNodeList == null)
                {
                    return dictionary;
                }

                foreach (var node in xmlNodeList)
                {
                    foreach (var n in ((XmlNode)node).ChildNodes)
                    {
                        var xNode = (XmlNode)n;
                        // When two child nodes share a name, the first one wins and the later one
                        // is only logged.
                        if (dictionary.ContainsKey(xNode.Name))
                        {
                            logger.Info("Translation entry: " + xpath + " already added yet. Entry name: " + xNode.Name);
                        }
                        else
                        {
                            dictionary.Add(xNode.Name, xNode.InnerText);
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // there is no path translation found for that target.
            }

            return dictionary;
        }

        /// <inheritdoc cref="ILocalizationProvider.Initialize(IEventAggregator,Object)" />
        public void Initialize(IEventAggregator e, object userControl)
        {
            this.eventAggregator = e;
            this.SetXPath(userControl);

            if (this.eventAggregator != null)
            {
                var languageChange = this.eventAggregator.GetEvent<LanguageChange>();
                if (languageChange != null)
                {
                    // Deliveries run on the UI thread. Passing false for
                    // keepSubscriberReferenceAlive makes the aggregator hold the handler weakly,
                    // so Dispose unsubscribes it explicitly.
                    languageChange.Subscribe(this.OnLanguageChanged, ThreadOption.UIThread, false);
                }
            }

            // The language list is filled before the initial change below, so listeners notified
            // there can already read it.
            InitializeClientApplicationLanguages();
            // Reapplies the language chosen at construction: it reloads the source, raises the
            // flow direction event, saves the setting and raises LanguageChanging once.
            this.OnLanguageChanged(this.Language);
        }

        /// <summary>
        /// Method used by unit tests to determine the current directory.
        /// </summary>
        /// <returns>Current directory or empty string</returns>
        protected internal static string GetCurrentDirectory()
        {
            // This is the folder of the assembly containing this class, not the process working
            // directory.
            var directoryName = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
            return directoryName;
        }

        /// <summary>
        /// Determines if the language is right to left.
        /// </summary>
        /// <param name="culture">The culture specified in the format <language>-<country>, for instance en-US.</country></language></param>
        /// <returns>True, if the provided culture and the culture of the loacilzation provider is of right-to-left type.</returns>
        protected internal static bool IsRightToLeftCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture))
            {
                return false;
            }

            // Only the part before the first '-' or '_' is compared, e.g. "he-IL" or "he_il" is
            // checked as "he". The comparison is case-sensitive.
            var language = culture.Split('-', '_')[0];
            if (language == "ar")
            {
                return true;
            }

            if (language == "dv")
            {
                return true;
            }

            if (language == "fa")
            {
                return true;
            }

            if (language == "he")
            {
                return true;
            }

            if (language == "ps")
            {
                return true;
            }

            if (language == "syk")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the full path to the default language file of the application or an empty string.
        /// </summary>
        /// <returns>The full path to the language file.</returns>
        protected internal string GetDefaultLanguageFilePath()
        {
            var languageFilesFolder = GetLanguageFilesFolder();
            if (string.IsNullOrEmpty(languageFilesFolder))
            {
                return string.Empty;
            }

            return GetLanguageFilePath(languageFilesFolder, DefaultLanguage);
        }

        /// <summary>
        /// Returns the full path to the language file based on the provided language.
        /// </summary>
        /// <param name="languageFilesFolder">THe language file folder path.</param>
        /// <param name="lang">The language code whose path needs to be returned.</param>
        /// <returns>The full path to the language file.</returns>
        protected internal string GetLanguageFilePath(string languageFilesFolder, string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return string.Empty;
            }

            // The language code is used as the file name, e.g. "de_de" maps to
            // "<folder>/de_de.xml". Empty is returned when that file does not exist.
            var filePath = this.fileSystem.Path.Combine(languageFilesFolder, lang + ".xml");
            if (!this.fileSystem.File.Exists(filePath))
            {
                return string.Empty;
            }

            return filePath;
        }

        /// <summary>
        /// Retrieves the language files folder, including an optional folder argument..
        /// </summary>
        /// <returns>The full path to the language folder.</returns>
        protected internal string GetLanguageFilesFolder(string initialFolder)
        {
            // Language files always live in a "Local" subfolder. Empty is returned when it does
            // not exist, and callers treat empty as "not available".
            var folder = fileSystem.Path.Combine(initialFolder, "Local");
            if (!this.fileSystem.Directory.Exists(folder))
            {
                return string.Empty;
            }

            return folder;
        }

        /// <summary>
        /// Retrieves the language files folder.
        /// </summary>
        /// <returns>The full path to the language folder.</returns>
        protected internal string GetLanguageFilesFolder()
        {
            return GetLanguageFilesFolder(GetCurrentDirectory());
        }

        /// <summary>
        /// Returns the full path to the selected language file of the application or an empty string.
        /// </summary>
        /// <returns>The full path to the language file.</returns>
        protected internal string GetSelectedLanguageFilePath()
        {
            var languageFilesFolder = GetLanguageFilesFolder();
            if (string.IsNullOrEmpty(languageFilesFolder))
            {
                return string.Empty;
            }

            return GetLanguageFilePath(languageFilesFolder, this.Language);
        }

        /// <summary>
        /// Sets the localization file source based on the current culture.
        /// </summary>
        protected internal void SetSource()
        {
            string languageFilePath = this.GetSelectedLanguageFilePath();

            if (string.IsNullOrEmpty(languageFilePath))
            {
                // No file for the current language means Source and Document keep their previous
                // values, so the old translations stay in use.
                return;
            }

            try
            {
                Source = new Uri(languageFilePath, UriKind.Absolute);
            }
            catch (Exception exc)
            {
                logger?.Debug(exc.ToString());
            }

            // The module merge runs before the default-language merge, and both work on the
            // Document produced by the Source assignment above. If Document is null,
            // UpdateDocument returns and nothing is merged.
            this.UpdateAllModulesLanguageFiles();
            this.UpdateDefaultLanguageFile();
        }

        /// <summary>
        ///     Update XPath property based on namespace for control.
        /// </summary>
        /// <param name="control">
        ///     The control.
        /// </param>
        protected internal void SetXPath(object control)
        {
            if (control == null)
            {
                // xpath property does not have any default value. we need to reset to empty.
                this.XPath = string.Empty;
                return;
            }

            var namespaceValue = control.GetType().Namespace;

            // Every dot becomes a descendant step, e.g. namespace "Core.Lib.Views" gives XPath
            // "//Core//Lib//Views".
            this.XPath = "//" + namespaceValue.Replace(".", "//");
        }

        /// <summary>
        /// Update the xml - Localization file here.
        /// </summary>
        /// <param name="documentUpdater">The delegate that updates the document. All private updates will be done through this function.</param>
        protected internal void UpdateDocument(Func<XDocument, XDocument> documentUpdater)
        {
            if (documentUpdater == null)
            {
                return;
            }

            if (this.Document == null)
            {
                return;
            }

            XDocument xdocument = this.Document.ToXDocument();
            if (xdocument == null)
            {
                return;
            }

            // An updater that returns null means "no change", and the current Document is kept.
            XDocument updatedXDocument = documentUpdater(xdocument);
            if (updatedXDocument == null)
            {
                return;
            }

            try
            {
                // The XDocument is converted back into a new XmlDocument and swapped in whole. If
                // the conversion fails, the exception is logged and the old Document remains.
                using (var xmlReader = updatedXDocument.CreateReader())
                {
                    var xml = new XmlDocument();
                    xml.Load(xmlReader);
                    this.Document = xml;
                }
            }
            catch (Exception exc)
            {
                this.logger?.Debug(exc.ToString());
            }
        }

        /// <summary>
        /// Sets the initial language from the settings, falling back to the default language.
        /// </summary>
        private void InitializeLanguage()
        {
            // The default is assigned first so Language is never null, even when settings are
            // missing or hold only whitespace.
            Language = DefaultLanguage;

            if (this._settings == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(this._settings.Language))
            {
                return;
            }

            Language = this._settings.Language;
        }

        /// <summary>
        /// Updates the language file of the default language in the case of developer mode
        /// to reflect the translation resource file.
        /// </summary>
        private void UpdateDefaultLanguageFile()
        {
            try
            {
                // The default language is not merged into itself. The comparison ignores case.
                if (string.Equals(this.Language, LocalizationProvider.DefaultLanguage, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Outside development mode, or without an underscore in the language, the prefix
                // is empty.
                string languagePrefix = BuildLanguagePrefix();
                UpdateDocument(input =>
                {
                    var defaultFile = this.GetDefaultLanguageFilePath();
                    if (string.IsNullOrEmpty(defaultFile))
                    {
                        // Returning null tells UpdateDocument to leave the document untouched when
                        // the default file is missing.
                        return null;
                    }

                    var defaultXDocument = XDocument.Load(defaultFile);
                    if (defaultXDocument == null)
                    {
                        return null;
                    }

                    return input.MergeXDocuments(defaultXDocument, languagePrefix);
                });
            }
            catch (Exception exc)
            {
                logger?.Debug(exc.ToString());
            }
        }

        /// <summary>
        /// Updates the source document of the localization provider with all the translation resources of the modules.
        /// </summary>
        private void UpdateAllModulesLanguageFiles()
        {
            // The module folders come from the registry. Null means there are no modules to merge.
            List<string> modulesPaths = Core.Lib.Utils.RegistryUtils.GetModulesPaths();
            if (modulesPaths == null)
            {
                return;
            }

            this.UpdateDocument(input =>
            {
                bool fileFound = false;
                foreach (var modulePath in modulesPaths)
                {
                    // Each module is searched under its own "Local" subfolder for a file named
                    // after the current language, e.g. <module>/Local/de_de.xml.
                    var languageFilesFolder = this.GetLanguageFilesFolder(modulePath);
                    if (string.IsNullOrEmpty(languageFilesFolder))
                    {
                        continue;
                    }

                    var filePath = this.GetLanguageFilePath(languageFilesFolder, this.Language);
                    if (string.IsNullOrEmpty(filePath))
                    {
                        continue;
                    }

                    try
                    {
                        XDocument moduleXDocument = XDocument.Load(filePath);
                        if (moduleXDocument == null)
                        {
                            continue;
                        }

                        // Each module file is merged into the result of the previous one, so the
                        // merges accumulate in registry order.
                        input = input.MergeXDocuments(moduleXDocument, null);
                        fileFound = true;
                    }
                    catch
                    {
                        // Ignore the module, when there is a problem
                    }
                }

                // If no module contributed a file, null is returned so the document is not
                // rebuilt.
                if (!fileFound)
                {
                    return null;
                }

                return input;
            });
        }

        /// <summary>
        /// Builds the language string to be prefixed tot he translation resource elements.
        /// </summary>
        /// <returns>The language prefix without underscore.</returns>
        private string BuildLanguagePrefix()
        {
            if (!Helpers.IsDevelopmentMode)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(this.Language))
            {
                return string.Empty;
            }

            if (string.Equals(this.Language, LocalizationProvider.DefaultLanguage, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            int underscore = this.Language.IndexOf('_');
            if (underscore < 0)
            {
                return string.Empty;
            }

            // The part before the first underscore becomes the prefix, e.g. "de_de" gives
            // "Lang_de".
            return string.Format("Lang_{0}", this.Language.Remove(underscore));
        }

        /// <summary>
        /// Gets the xml nodes based on the xpath.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns>The list of xml nodes.</returns>
        private XmlNodeList GetXmlNodeListByPath(string xpath)
        {
            if (string.IsNullOrEmpty(xpath))
            {
                return null;
            }

            var xmlElement = (XmlElement)this.DataDocument().DocumentElement;
            if (xmlElement == null)
            {
                return null;
            }

            // Dots and colons become path steps from any depth, e.g. "Shell.GUI.Title" or
            // "Shell:GUI:Title" becomes "//Shell/GUI/Title"; a path written from the root
            // ("/Shell/GUI/Title") or marked with "$" ("$Shell.GUI.Title") is searched the same way.
            return xmlElement.SelectNodes("//" + xpath.TrimStart('/', '$').Replace(".", "/").Replace(":", "/"));
        }

        /// <summary>
        /// Initializes the client applications languages.
        /// </summary>
        private void InitializeClientApplicationLanguages()
        {
            try
            {
                string path = this.GetLanguageFilesFolder();
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                logger?.Debug("Reading language files from: " + path);

                foreach (var file in this.fileSystem.Directory.GetFiles(path, "*.xml"))
                {
                    var lang = this.fileSystem.Path.GetFileNameWithoutExtension(file).ToLower();
                    // File names are lowercased, so "DE_DE.xml" and "de_de.xml" count as one
                    // language. The list is never cleared, so calling Initialize again only adds
                    // languages not seen before.
                    if (ClientApplicationLanguages.Contains(lang))
                    {
                        logger?.Debug("Language file " + file + " skipped, language already registered.");
                        continue;
                    }

                    ClientApplicationLanguages.Add(lang);
                }
            }
            catch (Exception exc)
            {
                logger?.Debug(exc.ToString());
            }
        }

        /// <summary>
        /// Raises the flow direction changing event.
        /// </summary>
        /// <param name="direction">The new flow direction.</param>
        private void FlowDirectionChanged(FlowDirection direction)
        {
            this.mFlowDirectionChanging?.Invoke(this, new FlowDirectionEventArgs(direction));
        }

        /// <summary>
        /// Switches to the given language, updates the flow direction, stores the language in the settings
        /// and notifies the subscribers.
        /// </summary>
        /// <param name="language">The new language.</param>
        private void OnLanguageChanged(string language)
        {
            this.ChangeSource(language);

            if (LocalizationProvider.IsRightToLeftCulture(language))
            {
                this.FlowDirectionChanged(FlowDirection.RightToLeft);
            }
            else
            {
                this.FlowDirectionChanged(FlowDirection.LeftToRight);
            }

            // The settings are written on every change, including the initial call from
            // Initialize.
            if (this._settings != null)
            {
                this._settings.Language = language;
                this._settings.Save();
            }

            // The event carries this.Language rather than the argument. When the argument was
            // empty and ChangeSource ignored it, listeners receive the previous language.
            this.mLanguageChanging?.Invoke(this, new LanguageChangedEventArgs(this.Language));
        }
        #endregion
    }
}
