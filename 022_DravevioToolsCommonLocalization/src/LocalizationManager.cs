/*
 * Keeps one replaceable localization instance for the current language, giving it an XML provider
 * for each dictionary file of that language in a source folder. The language, the folder and the
 * instance are static, shared state. UpdateLanguage and UpdateLanguageSourceDirectory rebuild the
 * instance from that state and then raise LanguageChangedEvent with the new instance as sender.
 * The folder path is worked out lazily from the running assembly's location unless it has been set
 * explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Core.Lib.Localization;
using Core.Lib.Utils;

namespace Dravevio.Tools.Common.Localization
{
    public partial class LocalizationManager
    {
        #region Fields (4) 

        private List<XmlLocalizationProvider> _providers;
        private static LocalizationManager _instance;
        private static string _language = "en";
        private static string _languageDictionarySourceDirectory = string.Empty;

        /// <summary>The language's own dictionary file, {0} being the language, e.g. Language_en.xml.</summary>
        private const string LanguageResourceConfig = "Language_{0}.xml";

        /// <summary>Every dictionary file of a language in the folder, {0} being the language.</summary>
        private const string PathPatternForLanguageDictionarySearch = "*_{0}.xml";

        #endregion Fields 

        #region Constructors (1) 

        private LocalizationManager(string language, string workingDirectory)
        {
            _providers = new List<XmlLocalizationProvider>();

            // This writes the static field, so the language given here is the one
            // UpdateLanguageSourceDirectory reuses later.
            _language = language;

            var path = Path.Combine(workingDirectory, string.Format(LanguageResourceConfig, _language));

            var files = new List<string>();
            if (Directory.Exists(workingDirectory))
            {
                // For "en" the search pattern becomes "*_en.xml", which matches any file name
                // ending in _en.xml.
                files = Directory.GetFiles(workingDirectory, string.Format(PathPatternForLanguageDictionarySearch, _language)).ToList();
            }
            // The language's own file is added even when the folder does not exist, so the list
            // always holds at least this path.
            files.Add(path);

            foreach (var file in files)
            {
                _providers.Add(new XmlLocalizationProvider(file));
            }
        }

        #endregion Constructors 

        #region Properties (3) 

        public string this[object control, string key]
        {
            get
            {
                // Lookups go to the shared FactoryInstanceContainer service rather than to _providers;
                // with no service registered every key yields an empty string.
                if (FactoryInstanceContainer.Localization != null)
                {
                    return FactoryInstanceContainer.Localization.GetTranslation(control, key);
                }
                return string.Empty;
            }
        }

        public string this[string key]
        {
            get
            {
                // The manager itself is passed as the control argument.
                return this[this,  key];
            }
        }

        public static LocalizationManager Instance
        {
            get
            {
                // The first access creates the instance with "en". Once either update method has
                // set _instance, this returns that instance instead.
                return _instance ?? (_instance = new LocalizationManager("en", LanguageFilesSourceDirectory));
            }
        }

        #endregion Properties 

        #region Events (1) 

        public static event EventHandler LanguageChangedEvent;

        #endregion Events 

        #region Methods (3) 
        // Public Methods (3) 



        public static string LanguageFilesSourceDirectory
        {
            get 
            {
                if (!string.IsNullOrEmpty(_languageDictionarySourceDirectory))
                {
                    return _languageDictionarySourceDirectory;
                }

                // With the assembly in C:\App\bin\Debug, the path is
                // C:\App\bin\Debug\..\..\Languages\Main, which points to C:\App\Languages\Main.
                // The result is cached because it is no longer empty.
                _languageDictionarySourceDirectory = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\..\..\Languages\Main";

                return _languageDictionarySourceDirectory;
            }
        }

        public static void UpdateLanguageSourceDirectory(string path)
        {
            _languageDictionarySourceDirectory = path;

            // The rebuild happens before the event is raised, so handlers that read Instance see
            // the new folder.
            _instance = new LocalizationManager(_language, _languageDictionarySourceDirectory);

            if (LanguageChangedEvent != null)
            {
                LanguageChangedEvent(_instance, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the language.
        /// </summary>
        /// <param name="language">The language.</param>
        public static void UpdateLanguage(string language)
        {
            // The folder getter may compute and cache the default path at this point.
            _instance = new LocalizationManager(language, LanguageFilesSourceDirectory);

            if (LanguageChangedEvent != null)
            {                
                LanguageChangedEvent(_instance, EventArgs.Empty);
            }
        }

        #endregion Methods 
    }
}
