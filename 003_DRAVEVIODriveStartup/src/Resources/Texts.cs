/*
 * Holds string constants for many namespaces in one file. They are format strings whose {n}
 * placeholders callers fill with string.Format, names of XML elements and attributes,
 * configuration item keys, and message texts. The using brings in Translator, which
 * Conditions.Resources.GetString wraps so that an id is looked up through the language table.
 * Several keys alias members of DRAVEVIO.Model.Project.ConfigurationItems instead of repeating
 * literals, so they follow that class. The dongle key "ControlUnit.dongle" is written out as a
 * separate literal in three classes, so a change to it must be made in each of them.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Resources
{
    /// <summary>
    /// Texts of the wizard's services, and the names the export file strategies look for.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The extension, a relative path written with backslashes, and the element and attribute
        /// names that the .dcext export handling works with.
        /// </summary>
        public const string DriveComposerFileExtension = ".dcext";
        public const string DriveComposerParamValuesPath = @"XMLs\XLPT\DocumentStructures.xml";
        public const string DriveComposerFileContentsTagName = "xLPT";
        public const string DriveComposerProductElementName = "Product";
        /// <summary>
        /// Formats to a comma-led suffix: with "2.1" it gives ", 2.1".
        /// </summary>
        public const string DriveComposerProductVersion = ", {0}";
        /// <summary>
        /// Takes four arguments, and {3} follows "store {2}" with no space, so any separator must
        /// come inside that argument. ("1", "2", "3", ", 4") gives "ADCIRC 1, assembly 2, store 3,
        /// 4".
        /// </summary>
        public const string DriveComposerMetaInformation = "ADCIRC {0}, assembly {1}, store {2}{3}";
        /// <summary>
        /// These three version names are character for character the same as
        /// DriveWindowAdcircXmlAttributeName, DriveWindowAssemblyXmlAttributeName and
        /// DriveWindowStoreXmlAttributeName below.
        /// </summary>
        public const string DriveComposerAdcircVersion = "AdcircVersion";
        public const string DriveComposerAssemblyVersion = "AssemblyVersion";
        public const string DriveComposerStoreVersion = "StoreVersion";
        public const string DriveComposerDownloadName = "DownloadName";
        public const string DriveComposerDriveElementName = "Drive";
        public const string DriveComposerModuleElementName = "Module";

        public const string DriveWindowFileExtension = ".dwx";
        /// <summary>
        /// The header is named by three constants together: element Zip, attribute File, value
        /// Header.
        /// </summary>
        public const string DriveWindowFileHeaderXmlElementName = "Zip";
        public const string DriveWindowFileHeaderNameAttributeName = "File";
        public const string DriveWindowFileHeaderNameAttributeValue = "Header";
        public const string DriveWindowAdcircXmlElementName = "Adcirc";
        public const string DriveWindowProductNameXmlElementName = "ProductName";
        public const string DriveWindowProductVersionXmlAttributeName = "ProductVersion";
        public const string DriveWindowStoreXmlElementName = "Store";
        public const string DriveWindowAdcircXmlAttributeName = "AdcircVersion";
        public const string DriveWindowAssemblyXmlAttributeName = "AssemblyVersion";
        public const string DriveWindowStoreXmlAttributeName = "StoreVersion";

        /// <summary>
        /// Takes three arguments: ("A", "B", "C") gives "A / B (C)".
        /// </summary>
        public const string FriendlyNamesOrder = "{0} / {1} ({2})";
        /// <summary>
        /// Passes its single argument through unchanged: string.Format("{0}", 5) gives "5".
        /// </summary>
        public const string LocationDisplayOrder = "{0}";
    }

    internal static class StringResources
    {
        public const string NOTSPECIFIED = "Not specified";
        /// <summary>
        /// Two arguments joined by a space: ("English", Configpkg_Language_DefaultTag) gives
        /// "English (default)".
        /// </summary>
        public const string Configpkg_Language_Default = "{0} {1}";
        public const string Configpkg_Language_DefaultTag = "(default)";
        /// <summary>
        /// A file name rather than a text to show.
        /// </summary>
        public const string LanguageSettingsServiceIsolatedStorageFileName = "LanguageSettings.xml";
    }
}

namespace DRAVEVIO.DriveStartup
{
    internal static class Strings
    {
        public const string VerifySettingsTitle = "Verifying settings";
        public const string NavTitle = "Title";
        /// <summary>
        /// Holds the same value as XmlConstants.AddressAttributeName in the steps definition
        /// namespace.
        /// </summary>
        public const string DataBinding = "DataBinding";
        public const string WizardItemDesc = "Description";
        public const string DriveParameterNotExistsFormat = "The drive has no parameter {0}.";
        /// <summary>
        /// Arguments are the parameter, the drive's value, then the project's value: ("1.2", 5, 7)
        /// gives "Parameter 1.2: the drive holds 5, the project 7.".
        /// </summary>
        public const string DriveParameterValueDiffFormat = "Parameter {0}: the drive holds {1}, the project {2}.";
        public const string FailedToReadDriveParameterFormat = "Parameter {0} could not be read from the drive.";
    }
}

namespace DRAVEVIO.DriveStartup.Conditions
{
    internal static class Resources
    {
        /// <summary>
        /// Looks the id up through Translator.Translate on every call; nothing is cached here.
        /// </summary>
        public static string GetString(string id) => Translator.Translate(id);

        internal static class StringID
        {
            /// <summary>
            /// Takes its value from IsConnectedCondition.ExpressionText, so the condition's
            /// expression text is also its translation id.
            /// </summary>
            public const string Condition_DriveIsConnected = IsConnectedCondition.ExpressionText;
        }
    }
}

namespace DRAVEVIO.DriveStartup.Implementation
{
    internal static class Resources
    {
        /// <summary>
        /// Begins with a space, so it reads correctly only when appended to a name: "a.xml" plus
        /// this gives "a.xml could not be found.".
        /// </summary>
        public const string Message_FileNotFoundError = " could not be found.";
    }
}

namespace DRAVEVIO.DriveStartup.DriveSWDatabaseIntegration
{
    internal static class Resources
    {
        public const string Info_ReadingParamDescription = "Reading parameter descriptions...";
    }
}

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    /// <summary>Translation keys of the dongle id assignment messages.</summary>
    internal static class Resources
    {
        public const string msg_configurationIsNotConsistent = "The configuration of the selected drives is not consistent. Continue?";
        public const string title_configurationIsNotConsistent = "Configuration not consistent";
    }
}

namespace DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase
{
    internal static class Resources
    {
        public const string DriveSWBoardTypeCouldNotBeEstablished = "The board type of the drive software export {0} could not be established.";
        /// <summary>
        /// {0} is the parameter and {1} the extra detail shown in parentheses.
        /// </summary>
        public const string ParameterDuplicateLoadFailed = "Parameter {0} is listed more than once ({1}).";
        public const string driveSoftwareExportParseError_UnknowIDs = "Line {0}: unknown ids {1}.";
        /// <summary>
        /// This and the next text both begin with a space, so they are concatenated after other
        /// text. The next one ends with ": ", so the error text goes after it.
        /// </summary>
        public const string DriveSoftwareExportParseError = " : the line could not be parsed.";
        public const string driveSoftwareExportReadLineFailedMessage = " Reading the line failed: ";
        /// <summary>
        /// The name gives the order: bit number first, then bit value. (3, 1) gives "Bit 3 has more
        /// than one state (1).".
        /// </summary>
        public const string DriveSoftwareExportParseError_MultipleStatesOfABit_BitNumber0_BitValue1 = "Bit {0} has more than one state ({1}).";
    }
}

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    internal static class FileExtensions
    {
        /// <summary>The parameter table definition file the Garrotro reader reads.</summary>
        public const string Garrotro = ".ddf";
    }

    /// <summary>
    /// Element and attribute names of a Garrotro parameter table file.
    /// </summary>
    internal static class Tags
    {
        /// <summary>
        /// Most table names pair with their item tag: ParameterTagTable/ParameterTag,
        /// ParameterConfigurationTable/ParamConfigurationTag, ValidationsTable/ValidationTag,
        /// SubTablesElement/SubTableTag, GroupsElement/GroupTag.
        /// </summary>
        public const string CategoriesElement = "Categories";
        public const string ParameterTableDefinitionsElement = "ParameterTableDefinitions";
        public const string ParameterTableDefinitionTag = "ParameterTableDefinition";
        public const string ParameterTableHeaderElement = "Header";
        public const string ParameterTagTable = "ParameterTags";
        public const string ParameterTag = "ParameterTag";
        public const string ParameterConfigurationTable = "ParameterConfigurations";
        public const string ParamConfigurationTag = "ParameterConfiguration";
        public const string ValidationsTable = "Validations";
        public const string ValidationTag = "Validation";
        public const string SubTablesElement = "SubTables";
        public const string SubTableTag = "SubTable";
        public const string FriendlyNameElement = "FriendlyName";
        public const string ParentFriendlyNameElement = "ParentFriendlyName";
        public const string GroupsElement = "Groups";
        public const string GroupTag = "Group";
        public const string RefIdAttribute = "RefId";
        /// <summary>
        /// A RefId value rather than an element name: "Location".
        /// </summary>
        public const string LocationParameterGroupRefId = "Location";
    }
}

namespace DRAVEVIO.DriveStartup.Parameters
{
    /// <summary>
    /// Texts of the parameter download (keys of the translation table; the text stands when none).
    /// </summary>
    internal static class StringTable
    {
        /// <summary>
        /// Four arguments: the written value, the value read back, the limit, and the parameter.
        /// (10, 12, 11, "1.2") gives "The value 10 written was read back as 12, above the maximum
        /// 11 of parameter 1.2.".
        /// </summary>
        public const string AboveMinMaxFailedWithValues = "The value {0} written was read back as {1}, above the maximum {2} of parameter {3}.";
        public const string BelowMinMaxFailedWithValues = "The value {0} written was read back as {1}, below the minimum {2} of parameter {3}.";
        /// <summary>
        /// Takes only the value that was read back, with no limits or parameter.
        /// </summary>
        public const string BelowAndAboveMinMaxException = "The value read back ({0}) could not be verified.";
        public const string ChannelLostConnectionException = "The connection to the {0} channel was lost.";
        public const string ChannelNotFoundException = "The {0} channel was not found.";
        public const string ExceptionDriveNotConnected = "The drive is not connected.";
        public const string ReadFailed = "The parameter could not be read from the drive.";
        public const string UnknownError = "Unknown error";
        public const string WriteParameterSuccess = "Parameter {0} written.";
    }
}

namespace DRAVEVIO.DriveStartup.Parameters.Properties
{
    internal static class Resources
    {
        public const string Parameters_ExceptionMessageDriveComposerExportReader = "{0} is not a Drive Composer parameters backup.";
    }
}

namespace DRAVEVIO.DriveStartup.Services.Package
{
    internal static class ConfigurationKey
    {
        /// <summary>Starts a data binding that is a path in the report's XML (as the CFR binder clears them).</summary>
        public const string XmlRelative = @"\";
    }
}

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    /// <summary>The configuration items that hold a project's dongle ids and its software package.</summary>
    internal static class ProjectManagementFileProvider
    {
        /// <summary>
        /// Several dongle ids are kept in one item, joined by a semicolon and a space, so splitting
        /// must use the same two characters.
        /// </summary>
        public const string c_dongleIdConfigurationKey = "ControlUnit.dongle";
        public const string c_dongleIdsDelimiterChar = "; ";
        /// <summary>
        /// Aliases ConfigurationItems.SoftwareVersion, as CONFIG_DRIVETYPE_API_VERSION below also
        /// does.
        /// </summary>
        public const string c_softwarePackageIdConfigurationKey = DRAVEVIO.Model.Project.ConfigurationItems.SoftwareVersion;
    }
}

namespace DRAVEVIO.DriveStartup.ProjectManager
{
    internal static class SaveLogicConst
    {
        /// <summary>
        /// Same literal as c_dongleIdConfigurationKey and the P5 Constants.DongleId, but written
        /// out separately.
        /// </summary>
        public const string CONFIG_DONGLE_ID = "ControlUnit.dongle";
        /// <summary>
        /// CONFIG_DRIVETYPE and XML_MAPPED_CHANNEL_KEY both alias ConfigurationItems.ChannelName,
        /// so the drive type and the mapped channel share one item name.
        /// </summary>
        public const string CONFIG_DRIVETYPE = DRAVEVIO.Model.Project.ConfigurationItems.ChannelName;
        public const string CONFIG_DRIVETYPE_API_VERSION = DRAVEVIO.Model.Project.ConfigurationItems.SoftwareVersion;
    }
}

namespace DRAVEVIO.DriveStartup.Services
{
    /// <summary>Configuration item names the services read and set.</summary>
    internal static class Constants
    {
        internal static class CfgKeys
        {
            internal static class DefaultConfigurationKeys
            {
                /// <summary>The item holding the dongle ids a device was identified on the bus with.</summary>
                public const string IdentifyOnBusStepId = "IdentifyOnBus";
            }

            internal static class GeneralDeviceKeysEnum
            {
                public const string XML_MAPPED_CHANNEL_KEY = DRAVEVIO.Model.Project.ConfigurationItems.ChannelName;
            }
        }
    }

    internal static class WellKnownConfigurationNames
    {
        public const string MultiDriveAuxiliaryDriveIdentifier = "MultiDriveAuxiliaryDriveIdentifier";
    }
}

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>Element names of a drive's parameters in an exported parameters file.</summary>
    internal static class XmlParameters
    {
        /// <summary>
        /// Each element name equals its constant name.
        /// </summary>
        public const string Id = "Id";
        public const string Address = "Address";
        public const string Value = "Value";
        public const string DriveType = "DriveType";
    }

    internal static class ResourceKeys
    {
        /// <summary>What a strategy tells when it found the board's software but names no board type.</summary>
        public const string DetectedRecognizeStatus = "Detected";
    }
}

namespace DRAVEVIO.DriveStartup.Common.Services
{
    internal static class Constants
    {
        /// <summary>The software package version a blank board reports.</summary>
        public const string BlankBoardMainSoftwarePackageVersionTypeCode = "BLANK";
    }
}

namespace DRAVEVIO.DriveStartup.Services
{
    internal static class TextFileLogging
    {
        internal static class ApplicationLanguage
        {
            /// <summary>
            /// {0} is the language being switched to.
            /// </summary>
            public const string TempTxtChangedApplicationLanguageLogMessage = "The application language is changed to {0}.";
        }
    }
}

namespace DRAVEVIO.DriveStartup.WizardEngine.P5.Base.Model
{
    /// <summary>Configuration item names of a multi-drive package's drives.</summary>
    internal static class Constants
    {
        /// <summary>
        /// DongleId repeats "ControlUnit.dongle"; each of the other three constants holds a value
        /// equal to its own name.
        /// </summary>
        public const string DongleId = "ControlUnit.dongle";
        public const string LineWithDongle = "LineWithDongle";
        public const string P5PackageInstalled2 = "P5PackageInstalled2";
        public const string IdentificationNumber2 = "IdentificationNumber2";
    }
}

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    /// <summary>The bodies of the requests to the common field report service ({0}, {1}: their arguments).</summary>
    internal static class CommonFieldReportRequestType
    {
        /// <summary>
        /// Wraps a method name as an empty element: with CHECK_AUTHENTICATION it gives
        /// "&lt;CheckAuthentication /&gt;".
        /// </summary>
        public const string PARAMETER_LESS_METHOD_TEMPLATE = "<{0} />";
        public const string CHECK_AUTHENTICATION = "CheckAuthentication";
        /// <summary>
        /// string.Format inserts the serial number verbatim between the tags: "123" gives
        /// "&lt;GetCodesBySerialNo&gt;&lt;serialNo&gt;123&lt;/serialNo&gt;&lt;/GetCodesBySerialNo&gt;".
        /// </summary>
        public const string GET_CODES_BY_SERIAL_NO = "<GetCodesBySerialNo><serialNo>{0}</serialNo></GetCodesBySerialNo>";
        /// <summary>
        /// The product name is {0} and the running number is {1}, so callers pass them in that
        /// order.
        /// </summary>
        public const string GET_CODES_BY_PRODUCTNAME_AND_RUNNING_NO = "<GetCodesByProductNameAndRunningNo><productName>{0}</productName><runningNo>{1}</runningNo></GetCodesByProductNameAndRunningNo>";
        public const string GET_INSTALLED_BASE_BY_SERIAL_NO = "<GetInstalledBaseBySerialNo><serialNo>{0}</serialNo></GetInstalledBaseBySerialNo>";
        public const string GET_INSTALLED_BASE_BY_PRODUCTNAME_AND_RUNNING_NO = "<GetInstalledBaseByProductNameAndRunningNo><productName>{0}</productName><runningNo>{1}</runningNo></GetInstalledBaseByProductNameAndRunningNo>";
    }

    internal static class CommonFieldReportApi
    {
        /// <summary>
        /// In all three messages {0} is the request.
        /// </summary>
        public const string MESSAGE_INTERMEDIATE_CONFIGURATION_NOT_CREATED = "The configuration for the request {0} could not be written.";
        public const string MESSAGE_SCHEME_NOT_FOUND = "No package holds a scheme for the request {0}.";
        public const string MESSAGE_SCHEME_FILE_NOT_EXIST = "The scheme file of the request {0} does not exist.";
    }
}
