/*
 * Reads a drive description XML file with the .ddf extension and builds one parameter object for
 * each registered language of each parameter entry, then answers lookups by address, language and
 * version. Load drives the whole pipeline. It tags each parameter element with its group number,
 * registers the languages, recognizes the board type when a software info provider is set, and
 * then ReadTranslations and ReadParameter turn each element into parameters. The results are
 * stored in the Parameters dictionary under the address's unified form, grouped by version. The
 * GetParameter and ListParameters overloads only read that dictionary, so they return null or
 * nothing until Load has succeeded. Reading values and listing drive groups are not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Services.Parameters;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    /// <summary>
    /// Reads the Garrotro drive tables from a .ddf xml file and provides parameter translation.
    /// </summary>
    public class GarrotroParameterTableDefinitionReader : ParametersReader, IVersionedParametersProvider
    {
        
        #region Private Fields

        /// <summary>
        /// Queried only by the GetParameter overloads that take no language, which use the
        /// service's default drive language.
        /// </summary>
        protected readonly IDriveLanguageService m_driveLanguageService;

        /// <summary>
        /// Turns the composed "group.index description [unit]" name into a parameter, along with
        /// its language enum and language id.
        /// </summary>
        protected readonly IParameterFactory m_parameterFactory;

        /// <summary>
        /// Maps text_loc ids such as "lc1033" to language items. InitLanguages fills it during
        /// Load, and FindLanguageVariants consults it. It is created once per reader and never
        /// cleared, so registrations accumulate across Load calls.
        /// </summary>
        protected readonly GarrotroDriveLanguageSourceItemTranslator m_translator;

        /// <summary>
        /// The list of languages read from the .ddf
        /// </summary>
        public IList<IDriveLanguageSourceItem> ListLanguages => m_translator.ListItems;

        private readonly DriveParametersContainer _parametersContainer;

        /// <summary>
        /// An instance of the class that recognizes the board type from the drive name
        /// </summary>
        private readonly IBoardTypeInParametersFileRecognizer _boardTypeInParametersFileRecognizer;

        /// <summary>
        /// Set by Load before LoadParameters runs and stamped on each parameter's address. It stays
        /// empty when no software info provider has been assigned.
        /// </summary>
        private string _boardType;

        /// <summary>
        /// Holds the parameter information
        /// </summary>
        private XDocument _ddfDocument;

        /// <summary>
        /// The implementation of the service for obtaining version information about current drive
        /// </summary>
        private ISoftwareInfoProvider _softwareInfoProvider;
        /// <summary>
        /// Must be assigned before Load for board type recognition to happen, because Load checks
        /// it for null at that moment.
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider { 
            get { return _softwareInfoProvider; } 
            set { _softwareInfoProvider = value; } 
        }
        
        /// <summary>
        /// Parameter handles
        /// </summary>

        protected internal Dictionary<string, ParameterVersions> Parameters => _parameters;
        /// <summary>
        /// Keyed by ParameterAddress.UnifiedForm; each value holds the translation lists of one
        /// parameter under version strings. Load adds to this dictionary without clearing it.
        /// </summary>
        private readonly Dictionary<string, ParameterVersions> _parameters = new Dictionary<string, ParameterVersions>();

        #endregion

        /// <summary>
        /// Only stores the dependencies and creates the translator. The parameter tables stay empty
        /// until Load is called.
        /// </summary>
        public GarrotroParameterTableDefinitionReader(IDriveLanguageService driveLanguageService, IParameterFactory parameterFactory, DriveParametersContainer parametersContainer, IBoardTypeInParametersFileRecognizer boardTypeInParametersFileRecognizer)
        {
            m_driveLanguageService = driveLanguageService;
            m_parameterFactory = parameterFactory;
            _parametersContainer = parametersContainer;
            _boardTypeInParametersFileRecognizer = boardTypeInParametersFileRecognizer;
            m_translator = new GarrotroDriveLanguageSourceItemTranslator();
        }

        #region IVersionedParametersProvider
        /// <summary>
        /// Enumerates the parameters of the given language, skipping the ignored groups
        /// </summary>
        /// <param name="ignoreList"></param>
        /// <param name="driveLanguage"></param>
        /// <returns></returns>
        public IEnumerable<IParameter> ListParameters(
            IEnumerable<int> ignoreList, 
            IDriveLanguageSourceItem driveLanguage)
        {
            // For each parameter, takes the translations of its first available version, drops
            // those whose group number is in ignoreList and keeps the requested language. The
            // query is lazy, so it reads the dictionary and ignoreList when it is enumerated, not
            // when it is called.
            return Parameters.Values.SelectMany(q => q.GetTranslationsForTheFirstAvailableVersion())
                .Where(x => !ignoreList.Contains(x.Address.GroupNumber))
                .Where(p => p.DriveLanguage == driveLanguage.DriveLanguageEnum);
        }//method
        #endregion

        #region IParameterCacheProvider implementation
        
        /// <summary>
        /// Every failure inside the try block, including validation, XML errors, missing sections
        /// and parameters that cannot be parsed, surfaces as an IOException whose inner exception
        /// is the original error.
        /// </summary>
        public void Load(string filePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                    throw new GarrotroParameterTableDefinitionReaderException(filePath);

                // The comparison is ordinal and case-sensitive, so "file.DDF" is rejected while
                // "file.ddf" is accepted.
                if (!string.Equals(Path.GetExtension(filePath), ".ddf"))
                    throw new GarrotroParameterTableDefinitionReaderException(filePath);

                _ddfDocument = XDocument.Load(filePath);

                // Each Root.Element call assumes the section exists; a missing drive_info is
                // tolerated here, but a missing param_groups, enum_lists, units or
                // parameter_families section throws and fails the load.
                var drvInfoNode = _ddfDocument.Root.Element("drive_info");
                // Adds a group_number child, taken from the group's valueText, to each parameter
                // element. ReadParameter later puts that number in front of the parameter name.
                var groupList = PrepareGroupParameters(_ddfDocument.Root.Element("param_groups").Descendants("param_group"));
                var enumList = _ddfDocument.Root.Element("enum_lists").Descendants("enum_list");
                var unitList = _ddfDocument.Root.Element("units").Descendants("unit");
                var drvDesc = _ddfDocument.Root.Element("parameter_families").Descendants("parameter_family");

                // Languages must be registered before LoadParameters, because FindLanguageVariants
                // keeps only the text_loc ids the translator already knows; otherwise no parameter
                // would get any translation.
                RegisterLanguages(enumList);

                // Without a software info provider, recognition is skipped and parameters get an
                // empty board identifier.
                _boardType = SoftwareInfoProvider != null ? RecognizeBoardType(drvInfoNode, groupList) : string.Empty;

                // One parameter that ReadParameter cannot parse aborts the rest of the loop.
                // Parameters stored before the failure remain in the dictionary.
                LoadParameters(groupList, enumList, unitList, drvDesc);
            }
            catch (Exception exception)
            {
                // The message is the file path followed by "File Type Error", whatever the actual
                // cause was.
                throw new IOException(filePath + " " + "File Type Error", exception);
            }
        }

        /// <summary>
        /// Not supported for Garrotro drives.
        /// </summary>
        /// <returns></returns>
        public string[] ReadDriveGroups()
        {
            throw new Exception("Operation not supported.");//the point is to not implement this method so if it is called, something is wrong
        }

        /// <summary>
        /// Not supported - Garrotro files do not specify a drive name 
        /// </summary>
        /// <returns></returns>
        public string ReadDriveName()
        {
            throw new Exception("Operation not supported.");//the point is to not implement this method so if it is called, something is wrong
        }

        /// <summary>
        /// Not supported - Garrotro does not support retreiving the default group parameters
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IEnumerable<IParameter> ReadGroupParameters(string groupName)
        {
            throw new Exception("Operation not supported.");//the point is to not implement this method so if it is called, something is wrong
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the default (English) drive language
        /// </summary>
        /// <returns></returns>
        protected IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            // Used only by the parameterless ListParameters, which therefore always lists English
            // texts; the GetParameter overloads without a language ask the language service
            // instead.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));//just return the standard language
        }

        /// <summary>
        /// Receives every enum_list element of the file, because the language list is itself stored
        /// as an enum_list whose refType is "language".
        /// </summary>
        private void RegisterLanguages(IEnumerable<XElement> enumLists)
        {
            InitLanguages(enumLists);
        }

        private void InitLanguages(IEnumerable<XElement> semantics)
        {
            // English is registered under "lc1033" before anything else, so it is available even
            // when the file has no language list. Every later fallback lookup in this class uses
            // this id, and its parameters carry it as their language id, by which LoadParameters keys their versions.
            m_translator.RegisterNumbered(
                "lc1033",
                new DriveLanguageSourceItem(
                    new DriveLanguage(
                        DriveLanguageEnum.English,
                        true) { LanguageId = "lc1033" }));

            // Only the first enum_list with refType "language" is used; if there is none, English
            // stays the only registered language.
            var languages = semantics.Where(x => x.Element("refType") != null && string.Equals(x.Element("refType").Value, "language")).FirstOrDefault();
            if (languages == null)
            {
                return;
            }

            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            // Each string_item carries a numeric lcId (a Windows locale id) and a valueText.
            foreach (var language in languages.Element("string_list").Descendants("string_item"))
            {
                // The item whose valueText is "EngDesText" is skipped, so it is never registered
                // through this loop.
                if (string.Equals(language.Element("valueText").Value, "EngDesText"))
                {
                    continue;
                }

                // int.Parse throws on a missing or non-numeric lcId, and Load reports that as an
                // IOException.
                int lcId = int.Parse(language.Element("lcId").Value);
                // When no installed culture has this LCID, cultureName is null and is passed to
                // the mapper as such.
                var cultureName = cultures.Where(q => q.LCID == lcId).FirstOrDefault()?.Name;

                // Only ids the mapper turns into something other than NotSelected are registered.
                // For example, an item with lcId 1031 is registered as "lc1031" only if the mapper
                // knows the culture name found for 1031.
                var driveLanguageEnum = DriveLanguageMapper.ToEnum(cultureName);
                if (driveLanguageEnum != DriveLanguageEnum.NotSelected)
                {
                    m_translator.RegisterNumbered(
                        "lc" + lcId.ToString(CultureInfo.InvariantCulture),
                        new DriveLanguageSourceItem(
                            new DriveLanguage(
                                driveLanguageEnum,
                                driveLanguageEnum == DriveLanguageEnum.English
                            )
                        )
                    );
                }
            }
        }

        private void ValidateLanguages(XElement semantics)
        {
            try
            {
                var cultures = (CultureInfo[])CultureInfo.GetCultures(CultureTypes.AllCultures);

                AssignLanguages(cultures, semantics);
            }
            catch (Exception e)
            {
                Trace.TraceWarning(string.Format("ValidateLanguages::Error: {0}", e.Message));
            }

        }

        private void AssignLanguages(CultureInfo[] cultures, XElement semantics)
        {
            try
            {
                var id = semantics.Attribute("id").Value;

                var culture = cultures.FirstOrDefault(c => c.Name == id);
                if (culture == null)
                {
                    return;
                }
                var displayName = culture.DisplayName;

                if (string.Equals(semantics.Attribute("id").Value, "lc1033"))
                {
                    m_translator.RegisterNumbered("lc1033", new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, id, displayName, true, id)));
                }
                else
                {
                    m_translator.RegisterUnNumbered(id, new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.NotSelected, id, displayName, false, id)));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Receives the tagged parameter elements from PrepareGroupParameters plus the enum, unit
        /// and family sections. Each element adds at most one version entry to the Parameters
        /// dictionary.
        /// </summary>
        private void LoadParameters(IEnumerable<XElement> semantics, IEnumerable<XElement> enumLists, IEnumerable<XElement> unitList, IEnumerable<XElement> familyList)
        {
            foreach (var parameter in semantics)
            {
                // Yields one parameter for each registered language found in the element's
                // long_text.
                List<IParameter> translations = ReadTranslations(parameter, _boardType, enumLists, unitList, familyList);
                // An element none of whose text_loc ids are registered produces no translations
                // and is skipped without creating a dictionary entry.
                if (translations == null || !translations.Any())
                {
                    continue;
                }

                // All translations come from the same group number and valueText, so the first
                // one's address is used as the key for the whole set.
                string firstKey = translations.FirstOrDefault().Address.UnifiedForm;
                if (!Parameters.TryGetValue(firstKey, out var parameterVersions))
                {
                    parameterVersions = new ParameterVersions();
                    Parameters[firstKey] = parameterVersions;
                }

                // The version string is the ToString of the translation whose LanguageId starts
                // with "lc1033". The English item registered first by InitLanguages is the one
                // carrying that id.
                string version = translations.FirstOrDefault(x => x.LanguageId.StartsWith("lc1033", StringComparison.OrdinalIgnoreCase))?.ToString();
                // Without such a translation the set is not stored, and the ParameterVersions
                // created above stays under its key with no version.
                if (!string.IsNullOrEmpty(version))
                {
                    parameterVersions.Add(version, translations);
                }
            }
        }

        private void GetTranslations(IEnumerable<XElement> langList)
        {
            // Find the texts of the language list
            var texts = langList
                .Where(x => x.Element("refType") != null && string.Equals(x.Element("refType").Value, "language"))
                .FirstOrDefault()
                .Element("string_list")
                .Descendants("string_item")
                .FirstOrDefault()
                .Descendants("text_loc");
            if (texts == null)
            {
                return;
            }
            var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            foreach (var text in texts)
            {
                if (!string.Equals(text.Attribute("id").Value, "lc0"))
                {
                    AssignLanguages(cultures, text);
                }
            }
        }

        /// <summary>
        /// Resolves the language through the drive language service on every call, so the result
        /// follows that service's current default.
        /// </summary>
        public IParameter GetParameter(ParameterAddress addr)
        {
            if (addr == null)
                return null;
            else
                return GetParameter(addr, m_driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum);
        }

        /// <summary>
        /// Uses the same UnifiedForm key that LoadParameters stores under, so any address form that
        /// unifies to the same string finds the same entry.
        /// </summary>
        public IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            if (addr == null)
                return null;
            else
                return GetParameter(addr.UnifiedForm, driveLanguage);
        }

        public IParameter GetParameter(ParameterAddress address, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            if (address == null)
                return null;
            else
                return GetParameter(address.UnifiedForm, driveLanguage, parameterVersion);
        }


        /// <summary>
        /// Provides the information about a  <see cref="IParameter"/>  by its address
        /// and the  <see cref="DriveLanguageEnum"/>  language
        /// </summary>
        /// <param name="address">The address of the parameter</param>
        /// <param name="driveLanguage">The language</param>
        /// <returns>The parameter if the address and the language specified are found</returns>
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            // Without a version, the lookup uses whatever version ParameterVersions reports as
            // first available.
            if (address == null)
                return null;

            // An address that is known but has no translation in the requested language gives
            // null, the same as an unknown address.
            if (Parameters.TryGetValue(address, out var versions))
            {
                return versions
                    .GetTranslationsForTheFirstAvailableVersion()
                    .FirstOrDefault(q => q.DriveLanguage == driveLanguage);
            }
            else
            {
                return null;
            }
        }

        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            if (address == null)
                return null;

            // A null or empty version falls back to the first available version, rather than
            // returning null.
            if (string.IsNullOrEmpty(parameterVersion))
                return GetParameter(address, driveLanguage);

            if (Parameters.TryGetValue(address, out var versions))
            {
                // A version that gives no list here yields null, and so does a list without the
                // requested language.
                IEnumerable<IParameter> parameters = versions[parameterVersion];
                if (parameters == null)
                {
                    return null;
                }
                return parameters.FirstOrDefault(x => x.DriveLanguage == driveLanguage);

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup as GetParameter(ParameterAddress), but for a string address that is already
        /// in unified form.
        /// </summary>
        public IParameter GetParameter(string address)
        {
            if (address == null)
                return null;
            return GetParameter(address, m_driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum);
        }


        /// <summary>
        /// Resolves each address in the drive language service's default language. Addresses that
        /// resolve to nothing are left out, so the result can hold fewer entries than the input.
        /// </summary>
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            Dictionary<string, IParameter> resolvedParameters = new Dictionary<string, IParameter>();

            foreach (ParameterAddress addr in addresses)
            {
                // The result is keyed by addr.ToString(), while the lookup uses UnifiedForm. A
                // repeated address is therefore resolved only once, for example three equal
                // addresses give one entry.
                if (!resolvedParameters.ContainsKey(addr.ToString()))
                {
                    IParameter param = GetParameter(addr);
                    if (param != null)
                    {
                        resolvedParameters.Add(addr.ToString(), param);
                    }
                }
            }
            return resolvedParameters;
        }

        /// <summary>
        /// Always lists in English, regardless of the drive language service's default.
        /// </summary>
        public IEnumerable<IParameter> ListParameters()
        {
            var driveLanguage = GetDefaultDriveLanguage();
            return ListParameters(driveLanguage.DriveLanguageEnum);
        }//method

        /// <summary>
        /// Enumerates the parameters for the current drive table
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            // Lazy like the other ListParameters overload: each parameter contributes its
            // translation in the given language from its first available version, if it has one.
            return Parameters.Values.SelectMany(q => q.GetTranslationsForTheFirstAvailableVersion())
                .Where(p => p.DriveLanguage == driveLanguage);
        }//method

        /// <summary>
        /// Not supported - this reader does not read parameter values.
        /// </summary>
        /// <param name="parameter"></param>
        public void ReadValue(IParameter parameter)
        {
            throw new System.NotSupportedException();
        }
        
        /// <summary>
        /// Not supported - this reader does not read parameter values.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="driveLanguage"></param>
        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new System.NotSupportedException();
        }
        
        #endregion

        /// <summary>
        /// The langList argument is not consulted; languages come only from the parameter's own
        /// long_text text_loc ids.
        /// </summary>
        private List<IDriveLanguageSourceItem> FindLanguageVariants(XElement semantics, IEnumerable<XElement> langList)
        {
            // Get the strings for each language
            List<IDriveLanguageSourceItem> translations = new List<IDriveLanguageSourceItem>();

            // Find translations for each language variant    
            foreach (var lang in semantics.Element("long_text").Descendants("text_loc"))
            {
                // A missing long_text element makes the loop above throw, which fails the whole
                // Load. Ids that were never registered are silently ignored, and the comparer then
                // removes repeated languages, so a long_text with the same registered id twice
                // yields that language once.
                IDriveLanguageSourceItem lang2 = null;
                if (m_translator.TryTranslateById(lang.Attribute("id").Value, out lang2))
                {
                    translations.Add(lang2);
                }
            }
            // If found translation is duplicated, remove it
            return translations.Distinct(new GarrotroDriveLanguageSourceItemComparer()).ToList();
        }

        /// <summary>
        /// Recognizes the board type from the drive information and the parameter sections of the ddf file.
        /// </summary>
        /// <param name="driveInfoSection">the section holding information on the drive</param>
        /// <param name="parameterDataSection">the parameters provided by the ddf file</param>
        /// <returns>the actually recognized board type</returns>
        private string RecognizeBoardType(
                XElement driveInfoSection,
                IEnumerable<XElement> parameterDataSection)
        {
            // The drive_info section may be null here when the file lacks it; what the recognizer
            // does then is up to it.
            return _boardTypeInParametersFileRecognizer.RecognizeBoardType(driveInfoSection, parameterDataSection);
        }

        /// <summary>
        /// Returns the fragment of the example xml file that is relevant to s3 or s5 control board
        /// </summary>
        /// <returns></returns>
        private XElement RelevantXMLFragmentOfTheS3S5ControlBoard()
        {
            return _ddfDocument.Root.Element("parameter_info_file").Element("file_content");
        }

        /// <summary>
        /// Used to name enum items. It returns the text_loc for the requested language, falls back
        /// to the "lc1033" text and returns an empty string when neither exists or any lookup
        /// throws.
        /// </summary>
        private string GetXPath(XElement parameter, string language)
        {
            string result = string.Empty;

            try
            {
                if (parameter == null || parameter.Element("long_text") == null)
                    return result;

                // The guard needs a direct text_loc child of long_text, while the search below
                // also accepts deeper text_loc elements.
                if (parameter.Element("long_text").Element("text_loc") == null)
                    return result;

                var xPathElement = parameter
                                   .Element("long_text")
                                   .Descendants("text_loc")
                                   .FirstOrDefault(q => string.Equals(q.Attribute("id").Value, language))
                                   ?? parameter
                                   .Element("long_text")
                                   .Descendants("text_loc")
                                   .FirstOrDefault(q => string.Equals(q.Attribute("id").Value, "lc1033"));
                if (xPathElement != null && !string.IsNullOrWhiteSpace(xPathElement.Value))
                {
                    result = xPathElement.Value;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        private string GetXPathFamily(XElement parameter, string language)
        {
            string result = string.Empty;

            try
            {
                if (parameter == null || parameter.Element("long_text") == null)
                    return result;

                if (parameter.Element("long_text").Element("text_loc") == null)
                    return result;

                var xPathElement = parameter
                                   .Element("long_text")
                                   .Descendants("text_loc")
                                   .FirstOrDefault(q => string.Equals(q.Attribute("id").Value, language))
                                   ?? parameter
                                   .Element("long_text")
                                   .Descendants("text_loc")
                                   .FirstOrDefault(q => string.Equals(q.Attribute("id").Value, "lc1033"));
                if (xPathElement != null && !string.IsNullOrWhiteSpace(xPathElement.Value))
                {
                    result = xPathElement.Value;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Reads all translations (language variants) for the given XML fragment holding parameter data.
        /// </summary>
        /// <param name="semantics">the XML fragment holding parameter data</param>
        /// <returns>all translations (language variants) for the given parameter</returns>
        /// <exception cref="ArgumentException">if the parameter data cannot be turned into a parameter</exception>
        private List<IParameter> ReadTranslations(XElement semantics, string boardType, IEnumerable<XElement> enumLists, IEnumerable<XElement> unitList, IEnumerable<XElement> familyList)
        {
            // Builds one parameter for each language that FindLanguageVariants returns, in that
            // order.
            List<IDriveLanguageSourceItem> languages = FindLanguageVariants(semantics, enumLists);
            List<IParameter> translations = new List<IParameter>();
            foreach (var lang in languages)
            {
                IParameter parameter = ReadParameter(semantics, boardType, enumLists, unitList, familyList, lang);
                if (parameter != null)
                {
                    translations.Add(parameter);
                }
            }
            return translations;
        }

        private IParameter ReadParameter(XElement semantics, string boardType, IEnumerable<XElement> enumLists, IEnumerable<XElement> unitList, IEnumerable<XElement> familyList, IDriveLanguageSourceItem lang)
        {
            // value_type names the child element that holds this parameter's min, max, default and
            // unit_text; for value_type "X", the element <X> is read.
            string valueType = semantics.Element("value_type").Value;
            // The unit comes back either empty or with a leading space and brackets, ready to
            // append to the name.
            string unit = GetUnit(semantics, valueType, unitList, familyList, lang.Name);
            string description = GetDescription(semantics, lang.Name);
            // For example group_number "10", valueText "4", description "Speed" and unit " [rpm]"
            // compose "10.4 Speed [rpm]", which the factory then parses.
            string name = string.Format("{0}.{1} {2}{3}", semantics.Element("group_number").Value, semantics.Element("valueText").Value, description, unit);

            // The result must be a concrete Parameter; anything else, including Parameter.Empty,
            // throws, and Load turns that into an IOException.
            Parameter parameter = m_parameterFactory.FromName(name, lang.DriveLanguageEnum, lang.LanguageId) as Parameter;
            if (parameter == null || ReferenceEquals(parameter, Parameter.Empty))
            {
                throw new ArgumentException(name + " could not be parsed to a parameter", "semantics");
            }

            ((DriveAddress)parameter.Address).BoardIdentyfier = boardType;
            // Throws for an unknown data_type string or a missing data_type element, aborting the
            // load.
            parameter.DataType = ParseDataType(semantics.Element("data_type"));
            // DataType must be set first, because ReadDefaultValue converts hex defaults only for
            // uint parameters.
            parameter.DefaultValue = ReadDefaultValue(semantics, parameter.DataType);
            // Called with the fixed string "read", so every parameter is marked readable.
            parameter.Readable = ParseReadable("read");
            // A missing access element throws here and aborts the load.
            parameter.Writeable = ParseWriteable(semantics.Element("access").Value);
            // Min and Max are set only when both are found, each from the value_type element or
            // else from the parameter's family. If either is missing, both keep their previous
            // values.
            if (!string.IsNullOrWhiteSpace(GetMin(semantics, parameter.DataType, familyList)) && !string.IsNullOrWhiteSpace(GetMax(semantics, parameter.DataType, familyList)))
            {
                parameter.Min = GetMin(semantics, parameter.DataType, familyList);
                parameter.Max = GetMax(semantics, parameter.DataType, familyList);
            }
            parameter.ParameterDisplayFormat = GetDisplayFormatByType(parameter.DataType);

            // A parameter becomes an enum parameter when it has its own enum_list child, whatever
            // its value_type says.
            if (semantics.Element("enum_list") != null)
            {
                // The refType text links the parameter to the enum_list of the same refType in the
                // enum_lists section.
                string listHandle = semantics.Element("enum_list").Element("refType").Value;
                // A refType with no matching list makes FirstOrDefault return null, and the
                // chained Element call then throws.
                IEnumerable<EnumValue> values = enumLists
                    .Where(q => string.Equals(q.Element("refType").Value, listHandle))
                    .FirstOrDefault()
                    .Element("string_list")
                    .Descendants("string_item")
                    .Select(e =>
                    {
                        // An item's value is its lcId if present, otherwise its valueText,
                        // trimmed; its display name is its long_text in this language, falling
                        // back to English.
                        string value = e.Element("lcId")?.Value ?? e.Element("valueText")?.Value;
                        return new EnumValue(value?.Trim(), GetXPath(e, lang.Name));
                    });
                // ToArray forces the lazy selection here, so every item is resolved once per
                // language.
                EnumParameter enumParameter = new EnumParameter(parameter, values.ToArray());
                // For bool parameters, the value "1" is rewritten to "True" and a default of "1"
                // to "True". Items "0"/"Off" and "1"/"On" with default "1" become "0"/"Off" and
                // "True"/"On" with default "True"; other values stay as they are.
                if (parameter.DataType == typeof(bool))
                {
                    return new EnumParameter(
                        parameter,
                        enumParameter.PossibleValues.Select(v => v.Value == "1" ? new EnumValue("True", v.Name) : v).ToArray(),
                        parameter.DefaultValue == "1" ? "True" : parameter.DefaultValue);
                }
                return enumParameter;
            }
            return parameter;
        }

        /// <summary>
        /// Groups without a valueText or without a parameters element are skipped both when tagging
        /// and when returning, so their parameters are never loaded.
        /// </summary>
        private IEnumerable<XElement> PrepareGroupParameters(IEnumerable<XElement> groupList)
        {
            // Each parameter element gets a new group_number child equal to its group's valueText;
            // this modifies the loaded document in place.
            groupList
                .Where(q => q != null && q.Element("valueText") != null && q.Element("parameters") != null && q.Element("parameters").Descendants("parameter") != null)
                .ForEach(groupItem => groupItem.Element("parameters").Descendants("parameter")
                    .ForEach(q => q.Add(new XElement("group_number", groupItem.Element("valueText").Value))));

            // The returned sequence is lazy and flattens the parameters of all valid groups in
            // document order.
            return groupList
                .Where(q => q != null && q.Element("valueText") != null && q.Element("parameters") != null && q.Element("parameters").Descendants("parameter") != null)
                .SelectMany(groupItem => groupItem.Element("parameters").Descendants("parameter"));
        }

        /// <summary>
        /// The dataType argument is not used. The value comes from &lt;valueType&gt;&lt;max&gt;,
        /// trimmed, and a missing or blank value falls back to the family's max.
        /// </summary>
        private string GetMax(XElement semantics, Type dataType, IEnumerable<XElement> familyList)
        {
            string result = string.Empty;
            try
            {
                string valueType = semantics.Element("value_type").Value;
                if (semantics.Element(valueType) != null)
                {
                    XElement max = semantics.Element(valueType).Element("max");
                    if (max != null && !string.IsNullOrWhiteSpace(max.Value))
                    {
                        result = max.Value.Trim();
                    }
                }
            }
            catch (Exception)
            {
            }
            // Lookup errors above are swallowed, so a malformed element also falls through to the
            // family value.
            if (string.IsNullOrWhiteSpace(result))
            {
                result = GetFamilyMax(semantics, familyList);
            }
            return result;
        }

        /// <summary>
        /// Returns the max of the first parameter_family whose family text equals the parameter's
        /// family text, untrimmed. It returns an empty string when the parameter has no family or
        /// no family matches.
        /// </summary>
        private string GetFamilyMax(XElement semantics, IEnumerable<XElement> familyList)
        {
            string result = string.Empty;
            try
            {
                string familyName = semantics.Element("family").Value;
                XElement family = familyList.Where(q => string.Equals(familyName, q.Element("family").Value)).FirstOrDefault();
                if (family != null && family.Element("max") != null)
                {
                    XElement max = family.Element("max");
                    if (max != null)
                    {
                        result = string.Format("{0}", max.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetMax: a trimmed &lt;valueType&gt;&lt;min&gt;, otherwise the family's min.
        /// </summary>
        private string GetMin(XElement semantics, Type dataType, IEnumerable<XElement> familyList)
        {
            string result = string.Empty;
            try
            {
                string valueType = semantics.Element("value_type").Value;
                if (semantics.Element(valueType) != null)
                {
                    XElement min = semantics.Element(valueType).Element("min");
                    if (min != null && !string.IsNullOrWhiteSpace(min.Value))
                    {
                        result = min.Value.Trim();
                    }
                }
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrWhiteSpace(result))
            {
                result = GetFamilyMin(semantics, familyList);
            }
            return result;
        }

        /// <summary>
        /// Same matching as GetFamilyMax, returning the untrimmed min of the first matching family
        /// or an empty string.
        /// </summary>
        private string GetFamilyMin(XElement semantics, IEnumerable<XElement> familyList)
        {
            string result = string.Empty;
            try
            {
                string familyName = semantics.Element("family").Value;
                XElement family = familyList.Where(q => string.Equals(familyName, q.Element("family").Value)).FirstOrDefault();
                if (family != null && family.Element("min") != null)
                {
                    XElement min = family.Element("min");
                    if (min != null)
                    {
                        result = string.Format("{0}", min.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Gives the long_text in the requested language, else the "lc1033" text, else an empty
        /// string. The result becomes the description part of the parameter name.
        /// </summary>
        private string GetDescription(XElement semantics, string language)
        {
            string result = string.Empty;

            try
            {
                if (semantics != null && semantics.Element("long_text") != null)
                {
                    if (semantics.Element("long_text").Element("text_loc") == null)
                        return result;

                    var textLoc = semantics
                               .Element("long_text")
                               .Descendants("text_loc")
                               .FirstOrDefault(t => string.Equals(t.Attribute("id").Value, language))
                               ?? semantics
                               .Element("long_text")
                               .Descendants("text_loc")
                               .FirstOrDefault(t => string.Equals(t.Attribute("id").Value, "lc1033"));
                    if (textLoc != null && !string.IsNullOrWhiteSpace(textLoc.Value))
                    {
                        result = textLoc.Value;
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Accepts "readable" and "read" as true and "not_readable" and "no_read" as false; any
        /// other string throws.
        /// </summary>
        private bool ParseReadable(string access)
        {
            if (access == "readable")
                return true;
            if (access == "read")
                return true;
            if (access == "not_readable")
                return false;
            if (access == "no_read")
                return false;
            throw new ArgumentException("Unknown read access");
        }

        /// <summary>
        /// Enum parameters take their default from default_item and other parameters from default.
        /// If both are missing or any lookup throws, the default is an empty string.
        /// </summary>
        private string ReadDefaultValue(XElement semantics, Type dataType)
        {
            string result = string.Empty;
            try
            {
                string valueType = semantics.Element("value_type").Value;
                // An enum_list parameter without default_item still falls through to the default
                // element check below.
                if (string.Equals(valueType, "enum_list") && semantics.Element(valueType).Element("default_item") != null)
                {
                    result = semantics.Element(valueType).Element("default_item").Value.Trim();
                }
                else if (semantics.Element(valueType).Element("default") != null)
                {
                    result = semantics.Element(valueType).Element("default").Value.Trim();
                }

                // Hex defaults of uint parameters are converted to decimal text, for example
                // "0x1F" becomes "31". Hex text that does not parse, or that belongs to any other
                // type, is kept as written.
                if (dataType == typeof(uint)
                    && result.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase)
                    && uint.TryParse(result.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                {
                    result = value.ToString();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// "read_only" is the only access value that yields false. Every other value, including
        /// unknown ones, ends up true.
        /// </summary>
        private bool ParseWriteable(string access)
        {
            if (access == "read_only")
                return false;
            if (access == "read_write")
                return true;
            if (access == "write_only")
                return true;
            if (access == "write")
                return true;
            if (access == "rw")
                return true;
            return ParseReadable("read");
        }

        /// <summary>
        /// Maps the file's type names, with aliases such as "int32" and "int", to CLR types. An
        /// unknown name throws ArgumentException, which aborts Load.
        /// </summary>
        private Type ParseDataType(XElement dataType)
        {
            switch (dataType.Value)
            {
                case "int8":
                    return typeof(sbyte);
                case "uint8":
                    return typeof(byte);
                case "int16":
                case "short":
                    return typeof(short);
                case "uint16":
                case "ushort":
                    return typeof(ushort);
                case "int32":
                case "int":
                    return typeof(int);
                case "uint32":
                case "uint":
                    return typeof(uint);
                case "int64":
                case "long":
                    return typeof(long);
                case "uint64":
                case "ulong":
                    return typeof(ulong);
                case "real32":
                case "float":
                    return typeof(float);
                case "real64":
                case "double":
                    return typeof(double);
                case "decimal":
                    return typeof(decimal);
                case "bool":
                case "boolean":
                    return typeof(bool);
                case "string":
                    return typeof(string);
                default:
                    throw new ArgumentException("Unsupported data type");
            }
        }

        /// <summary>
        /// Gives the unit as " [text]" with a leading space so it can be appended directly to the
        /// description, or an empty string.
        /// </summary>
        private string GetUnit(XElement semantics, string valueType, IEnumerable<XElement> unitList, IEnumerable<XElement> familyList, string language)
        {
            string result = string.Empty;
            try
            {
                // The family is consulted only when the parameter has no unit_text of its own.
                if (semantics.Element(valueType) != null
                    && semantics.Element(valueType).Element("unit_text") != null
                    && semantics.Element(valueType).Element("unit_text").Element("text_loc") != null)
                {
                    XElement text = semantics.Element(valueType).Element("unit_text").Descendants("text_loc")
                        .Where(t => string.Equals(t.Attribute("id").Value, language)).FirstOrDefault();
                    // When neither the requested language nor "lc1033" is present in the
                    // parameter's own unit_text, the unit stays empty, and the family unit is not
                    // tried.
                    if (text == null)
                    {
                        text = semantics.Element(valueType).Element("unit_text").Descendants("text_loc")
                            .Where(t => string.Equals(t.Attribute("id").Value, "lc1033")).FirstOrDefault();
                    }
                    if (text != null)
                    {
                        result = string.Format(" [{0}]", text.Value);
                    }
                }
                else
                {
                    result = GetFamilyUnit(semantics, valueType, unitList, familyList, language);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// In a family, the unit_text holds a unit handle rather than display text; the handle is
        /// resolved through the units section.
        /// </summary>
        private string GetFamilyUnit(XElement semantics, string valueType, IEnumerable<XElement> unitList, IEnumerable<XElement> familyList, string language)
        {
            string result = string.Empty;
            try
            {
                string familyName = semantics.Element("family").Value;
                XElement family = familyList.Where(q => string.Equals(familyName, q.Element("family").Value)).FirstOrDefault();
                if (family != null && family.Element("unit_text") != null && family.Element("unit_text").Element("text_loc") != null)
                {
                    XElement unitHandle = family.Element("unit_text").Descendants("text_loc")
                        .Where(t => string.Equals(t.Attribute("id").Value, language)).FirstOrDefault();
                    if (unitHandle == null)
                    {
                        unitHandle = family.Element("unit_text").Descendants("text_loc")
                            .Where(t => string.Equals(t.Attribute("id").Value, "lc1033")).FirstOrDefault();
                    }
                    if (unitHandle != null)
                    {
                        // For example, a family unit text "u1" and a unit with unit_id "u1" and
                        // English text "rpm" give " [rpm]".
                        result = TranslateUnit(unitList, unitHandle.Value, language);
                        result = string.Format(" [{0}]", result);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Returns the unit's text in the requested language, else its "lc1033" text. The handle
        /// itself is returned when no unit with that unit_id exists.
        /// </summary>
        private string TranslateUnit(IEnumerable<XElement> unitList, string unitHandle, string language)
        {
            string result = unitHandle;
            try
            {
                // A unit element without unit_id throws inside the query, and the catch then
                // leaves the handle as the result.
                XElement unit = unitList.Where(q => string.Equals(unitHandle, q.Element("unit_id").Value)).FirstOrDefault();
                if (unit != null && unit.Element("unit_text") != null && unit.Element("unit_text").Element("text_loc") != null)
                {
                    XElement text = unit.Element("unit_text").Descendants("text_loc")
                        .Where(t => string.Equals(t.Attribute("id").Value, language)).FirstOrDefault();
                    if (text == null)
                    {
                        text = unit.Element("unit_text").Descendants("text_loc")
                            .Where(t => string.Equals(t.Attribute("id").Value, "lc1033")).FirstOrDefault();
                    }
                    if (text != null)
                    {
                        result = text.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

    }//class

}//namespace
