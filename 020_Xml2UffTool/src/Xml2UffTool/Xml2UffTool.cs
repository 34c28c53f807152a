using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DriveTextTool;
using ParameterMacroGenerator;
using UffTool;
using UffTool.UffSections;
using Ratings;

namespace Xml2UffTool
{
    public partial class Xml2UffTool
    {
        public const byte UffSelectorGroup = 229;
        public const byte UffSelectorIndex = 1;
        public const byte MacroSelectorGroup = 96;
        public const byte MacroSelectorIndex = 4;
        internal const byte PAR_SRC_CHECKME = 0;
        public static readonly Dictionary<modified_paramsParam_valueDisplay_format, byte> DisplayFormatValues
            = new Dictionary<modified_paramsParam_valueDisplay_format, byte> {
    			{ modified_paramsParam_valueDisplay_format.uint16, 1 }, 
    			{ modified_paramsParam_valueDisplay_format.int16, 2 },
    			{ modified_paramsParam_valueDisplay_format.uint32, 3 }, 
    			{ modified_paramsParam_valueDisplay_format.int32, 4 },
    			{ modified_paramsParam_valueDisplay_format.IQ16, 5 },
    			{ modified_paramsParam_valueDisplay_format.IQ24, 6 },
    			{ modified_paramsParam_valueDisplay_format.real32, 7 }
    		};
        internal bool _creatingApplication;
        private string _currentInputFilePath;
        private inverter_types _inverterTypes;
        private ratings_root _ratings;
        private readonly List<UFFBase> _sections;
        private List<UFFBase> _uffSectionsWoHeader;
        private static readonly string FunctionGopName = "CODE_ActivateFunctionMap_FASTCALL";
        private string _standard_application;
        private string _inhouse_application;
        internal Dictionary<AttributeHandle, Dictionary<ValueHandle, int>> DefaultAttributeValues;
        internal Dictionary<AttributeHandle, Dictionary<ValueHandle, int>> MinAttributeValues;
        internal Dictionary<AttributeHandle, Dictionary<ValueHandle, int>> MaxAttributeValues;
        internal List<UFFBase> FwParDefaults;
        internal string applPreLicPath;
        internal string applPostLicPath;
        //language path
        internal string _languageFilePath;
        internal string _menuFilePath;
        //application interface version
        internal string _applIFVersionName;
        internal uint _applIFVersionValue;
        internal bool _applIFVersionCheckActive;
        internal string _stdApplName;
        internal string _inhouseApplName;
        internal uint _stdApplVersion;
        internal uint _inHouseApplVersion;
        private UffVersionInterfaceData uffVersionInfo;
        private List<byte> _applicationInfoContent;
        private List<UFFBase> _applCodeSections;
        private List<UFFBase> _applCodeWoHeaderSections;
        private MemoryStream _applCodeStream;
        private Stream tempMacro;
        private static NumberFormatInfo _numberFormatInfo;
        private ParCreateCondition _parameterCreationCondition;
        private bool _optimizationEnabled;
        private LogLevel _logLevel;
        private string _eventLangFileName;
        private LocalizationProvider _localizer;

        public static string DefaultPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Path.Combine(Directory.GetCurrentDirectory(), UffTool.UffTool.DEFAULT_TYPE_CODE_FILE_NAME); }
        }

        public ParCreateCondition ParameterCreationCondition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _parameterCreationCondition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _parameterCreationCondition = value; }
        }

        internal static string LicenseHandlePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The licence handle sits under the machine-wide common application data folder,
                // so every user on the machine resolves the same path.
                return Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData), "DRAVEVIO", "drives", "cl_licence_handle");
            }
        }

        public bool OptimizationEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _optimizationEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _optimizationEnabled = value; }
        }

        public LogLevel CurrentLogLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _logLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _logLevel = value; }
        }

        public string EventLangFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _eventLangFileName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _eventLangFileName = value; }
        }

        public List<UFFBase> Sections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _sections; }
        }

        /// <summary>
        /// Provides localizations for enumeration display format
        /// </summary>
        public LocalizationProvider Localizer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _localizer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _localizer = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffTool()
        {
            _optimizationEnabled = false;
            _sections = new List<UFFBase>();
            _standard_application = String.Empty;
            _inhouse_application = String.Empty;
            _menuFilePath = String.Empty;
            _languageFilePath = String.Empty;
            applPreLicPath = String.Empty;
            applPostLicPath = String.Empty;
            DefaultAttributeValues = new Dictionary<AttributeHandle, Dictionary<ValueHandle, int>>();
            MinAttributeValues = new Dictionary<AttributeHandle, Dictionary<ValueHandle, int>>();
            MaxAttributeValues = new Dictionary<AttributeHandle, Dictionary<ValueHandle, int>>();
            _applicationInfoContent = new List<byte>();
            _parameterCreationCondition = null;
            // The header-less section list starts empty so later stages can append to it without a
            // null check.
            _uffSectionsWoHeader = new List<UFFBase>();
            CurrentLogLevel = LogLevel.Error;
            // The localizer is created with the default event language; setting EventLangFileName
            // later does not rebuild it.
            Localizer = new LocalizationProvider(EVENT_LANGUAGE_DEFAULT, TextTool.GenerationType.Parameter);
        }

        /// <summary>
        /// Reads inverter types from the given xml file and generates the sections for them.
        /// </summary>
        /// <param name="sourceXmlPath">
        /// String containing path of the inverter types xml file
        /// </param>
        /// <returns>
        /// Xml2UffStatus.Success - successfully added the inverter types
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddInverterTypes(string sourceXmlPath)
        {
            Xml2UffStatus status;
            // The path is stored in a field because DeserializeInverterTypes takes no argument and
            // reads the file named there.
            _currentInputFilePath = sourceXmlPath;
            status = DeserializeInverterTypes();

            // Sections are only generated from types that deserialized successfully; a failure
            // status is returned unchanged.
            if (status == Xml2UffStatus.Success)
            {
                status = GenerateInverterTypeSections();
            }
            return status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddRatings(string sourceXmlPath, byte selectorGrpIndex, byte selectorParIndex)
        {
            // Only the path is recorded here; the ratings are taken from the _ratings field, which
            // must already hold deserialized data or the call throws.
            this._currentInputFilePath = sourceXmlPath;
            return DeserializeRatings(selectorGrpIndex, selectorParIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus DeserializeRatings(byte selectorGrpIndex, byte selectorParIndex) {
			// Every rating entry is materialised once, so each power unit below looks up its
			// matching entry by name in this list.
			var matchingValues = _ratings.Items.ToList ();
			// Each power unit gets its own conditional section, selected when the selector
			// parameter equals the unit's value (for example a unit whose value is 7 produces a
			// section that applies only when that selector reads 7).
			foreach (ratings_rootPu_type pu in _ratings.pu) {
				// The rating selector is passed as parameter index first and group index second,
				// the opposite of the order this method receives them in.
				var ifSection = new UffIfSection(selectorParIndex, selectorGrpIndex, CompFunc.FloatEquality, 
					(uint)pu.value);
				UffParameterStoreSection parameterStore = new UffParameterStoreSection (0, 0);
				// The store is attached to the conditional section before any value is added, so a
				// unit with no parameters still yields a conditional section holding an empty
				// store.
				ifSection.AddParameterStoreSection (parameterStore);
				_sections.Add (ifSection);
				// Units with no items are skipped after their section and store are already
				// created; only the value filling is skipped.
				if (pu.Items.Length <= 0) {
					continue;
				}
				// FirstOrDefault returns null when no rating entry names this unit, and reading
				// param from it then throws NullReferenceException.
				param_type[] parameters = matchingValues.Where (rating => rating.pu == pu.name).FirstOrDefault ().param;
				foreach (param_type param in parameters) {
					// Parameters without a value element are left out of the store and add no
					// entry for that parameter.
					if (param.value == null) {
						continue;
					}
					// Only the listed value types are written; any other type falls through to the
					// default case and adds nothing.
					switch (param.value.valueType) {
					case value_type.uint32:
					case value_type.uint16:
						// Unsigned types are parsed as UInt32, so a negative or non-numeric text
						// throws here rather than being clamped.
						parameterStore.AddParValStore (param.parNo, param.selectorIndex, 
							GetValueSource (param.value.valueType), 0, UInt32.Parse (param.value.Value), param.value.format, 0);
						break;
					case value_type.int32:
					case value_type.int16:
					case value_type.IQ16:
					case value_type.IQ24:
						// Signed and fixed-point types share one path; IQ16 and IQ24 values are
						// read as their raw integer text, not converted from a fractional number.
						parameterStore.AddParValStore (param.parNo, param.selectorIndex, 
							GetValueSource (param.value.valueType), 0, Int32.Parse (param.value.Value), param.value.format, 0);
						break;
					case value_type.real32:
						parameterStore.AddParFloatValueStore (param.parNo, param.selectorIndex, 
							GetValueSource (param.value.valueType), 0, (float)Double.Parse (param.value.Value, NumberFormatInfo.InvariantInfo), param.value.format, 0);
						break;
					default:
						break;
					}
				}
			}
            // Success is returned whenever the loops complete; parse and lookup failures surface
            // as exceptions instead of status codes.
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds standard application id and version number.
        /// </summary>
        /// <param name="name">
        /// string containing valid standard application name. if name is null and version = 0 then
        /// standard application name will be added to an empty list.
        /// </param>
        /// <param name="version">
        /// uint containing version of Standard application.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStandardApplicationInfo(string name, uint version)
        {
            // Name and version are stored as given; a null or empty name makes
            // GetStandardApplicationInfo report the application as not registered.
            _stdApplName = name;
            _stdApplVersion = version;
        }

        /// <summary>
        /// Adds in-house application name and version number.
        /// </summary>
        /// <param name="name">
        /// string containing valid in-house application name. if name is null and version = 0 then
        /// in-house application name will be added to an empty list.
        /// </param>
        /// <param name="version">
        /// uint containing version of in-house application.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddInHouseApplicationInfo(string name, uint version)
        {
            // A null or empty name makes GetInHouseApplicationInfo report the application as not
            // registered.
            _inhouseApplName = name;
            _inHouseApplVersion = version;
        }

        /// <summary>
        /// Adds Drive Application Interface version, version check state and 
        /// application name to the given string values.
        /// </summary>
        /// <param name="name">sets Application interface name</param>
        /// <param name="version">sets Application interface version</param>
        /// <param name="isCheckActive">set this to genearte IFACE_VERSION_CHECK_ACTIVE parameter.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddDriveApplicationInterfaceVersionInfo(string name, uint version, bool isCheckActive)
        {
            _applIFVersionName = name;
            _applIFVersionValue = version;
            _applIFVersionCheckActive = isCheckActive;
        }

        /// <summary>
        /// Reads Drive Application Interface version, version check state and 
        /// application name from the given path.
        /// There could be exceptions from underlying IO that are not handled here.
        /// </summary>
        /// <param name = "str"> Stream containing xml file for ApplIFVersion</param>
         [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddDriveApplicationInterfaceVersionInfo(Stream str) 
        {
            // The fields are passed by ref, so ReadDevDescFile writes the name, version and check
            // flag directly into this instance, replacing any earlier values.
            return ReadDevDescFile(str, ref _applIFVersionName, ref _applIFVersionValue, ref _applIFVersionCheckActive);
        }

        /**
         * Method to get firmware standard application info.
         * @param versionSpace Parameter reference, where the version space is returned
         * @param versionId Parameter reference, where the version number is returned
         * @param appId Parameter reference, where the applicaion id is returned
         * @param name Parameter reference, where the name of application is returned
         * @return The status code of operation
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GetStandardApplicationInfo(ref uint versionSpace, ref uint versionId, ref uint applId, ref string name) 
        {
            // Null and empty names are both treated as not registered, and the ref arguments are
            // then left unchanged.
            if (String.IsNullOrEmpty(_stdApplName)) 
            {
                return Xml2UffStatus.StdApplicationNotRegistered;
            }
            // The version space is derived from the application name, while the application id
            // comes from a separate call that does not take the name.
            versionSpace = GetApplicationId(_stdApplName);
            versionId = _stdApplVersion;
            applId = GetApplicationNameId();
            name = _stdApplName;
            return Xml2UffStatus.Success;
        }

        /**
         * Method to get firmware in-house application info.
         * @param versionSpace Parameter reference, where the version space is returned
         * @param versionId Parameter reference, where the version number is returned
         * @param appId Parameter reference, where the applicaion id is returned
         * @param name Parameter reference, where the name of application is returned
         * @return The status code of operation
         */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GetInHouseApplicationInfo(ref uint versionSpace, ref uint versionId, ref uint applId, ref string name)
        {
            // The same registration rule applies as for the standard application.
            if (String.IsNullOrEmpty(_inhouseApplName)) 
            {
                return Xml2UffStatus.InHouseApplicationNotRegistered;
            }
            versionSpace = GetApplicationId(_inhouseApplName);
            versionId = _inHouseApplVersion;
            applId = GetApplicationNameId();
            name = _inhouseApplName;
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Reads code from the xml file whose path is passed by parameter.
        /// Code should be written in the following order only:-
        /// Functions
        /// Function_Group
        /// Function_Map
        /// Helpers
        /// </summary>
        /// <param name="sourceXmlPath">
        /// String containing valid path of Appl.xml file
        /// </param>
        /// <returns>
        /// Xml2UffStatus.FileNotFound - if Appl.xml is not found at specified sourceXmlPath.
        /// Xml2UffStatus.FileNotFound - if referenced helper xml alongwith application xml file
        /// is not found at specified searchdir. If path is not specified then
        /// current directory is searched.
        /// Xml2UffStatus.Success - successfully added code from Appl.xml
        /// </returns>
        /// <exception cref="ArgumentNullException">sourceXmlPath is null</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddApplCode(string sourceXmlPath)
        {
            // The file stream is opened here and handed on; File.OpenRead throws
            // ArgumentNullException for a null path, and a missing file gives FileOpenFailed.
            Stream srcStream = OpenSourceXml(sourceXmlPath);
            return srcStream == null ? Xml2UffStatus.FileOpenFailed : AddApplCode(srcStream);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void AddApplicationInfoContent(Stream infoStream)
        {
            // The buffer is sized from Length, so the stream must support seeking.
            byte[] infoContent = new byte[infoStream.Length];
            // A single Read call may return fewer bytes than requested; the unread tail of the
            // buffer then stays zero and is still appended.
            infoStream.Read(infoContent, 0, infoContent.Length);
            AddApplicationInfoContent(infoContent.ToList());
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void AddApplicationInfoContent(List<byte> infoContent)
        {
            // Content is appended, not replaced, so repeated calls concatenate their bytes in call
            // order.
            _applicationInfoContent.AddRange(infoContent);
        }

        /// <summary>
        /// Provides facility to add pre and post license file
        /// Boot wont start executing the pre license
        /// until all the code sections have been downloaded and
        /// checksum verified. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddApplicationLicense(string preLicensePath, string postLicensePath)
        {
            // Paths are only recorded here and never checked for existence, so this method always
            // returns Success.
            applPreLicPath = preLicensePath;
            applPostLicPath = postLicensePath;
            return Xml2UffStatus.Success;
        }
    }
}
