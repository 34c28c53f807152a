/*
 * Collects the names the start-up configuration is read by: the setting keys of four common field
 * report services (BoardStructure, FieldReport, InstalledBase and SelectionLists), the messages
 * logged while reading them, the start-up section group and section names, and the board
 * connection setting names. PrefixedWith joins such a name to the prefix of the configuration it
 * belongs to. Apart from that join, every member is a compile-time constant, so other assemblies
 * built against these texts copy them in and must be rebuilt after a change.
 */
using System;

namespace DRAVEVIO.Configuration
{
    /// <summary>
    /// Keys of the common field report services' settings (endpoints, schemas, remote method names)
    /// and the messages of their provider.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Each service has a Key, a ServiceEndpointKey, an XsdKey, a
        /// CheckAuthenticationMethodNameKey and one MethodNameKey per remote method, all starting
        /// with the service name. Every Key constant in this class holds its own name without the
        /// Key suffix; for example, BoardStructureKey holds "BoardStructure".
        /// </summary>
        public const string BoardStructureCheckAuthenticationMethodNameKey = "BoardStructureCheckAuthenticationMethodName";
        public const string BoardStructureGetBoardCabinetConfigListMethodNameKey = "BoardStructureGetBoardCabinetConfigListMethodName";
        public const string BoardStructureGetBoardSettingsMethodNameKey = "BoardStructureGetBoardSettingsMethodName";
        public const string BoardStructureGetProductCabinetListMethodNameKey = "BoardStructureGetProductCabinetListMethodName";
        public const string BoardStructureGetVersionListsMethodNameKey = "BoardStructureGetVersionListsMethodName";
        public const string BoardStructureKey = "BoardStructure";
        public const string BoardStructureServiceEndpointKey = "BoardStructureServiceEndpoint";
        public const string BoardStructureXsdKey = "BoardStructureXsd";
        /// <summary>
        /// The four keys ClientInfo, Endpoints, GenericSecurityToken and SecurityToken carry no
        /// service name prefix.
        /// </summary>
        public const string ClientInfoKey = "ClientInfo";
        public const string EndpointsKey = "Endpoints";
        public const string FieldReportCheckAuthenticationMethodNameKey = "FieldReportCheckAuthenticationMethodName";
        public const string FieldReportKey = "FieldReport";
        public const string FieldReportSaveFieldReportMethodNameKey = "FieldReportSaveFieldReportMethodName";
        public const string FieldReportServiceEndpointKey = "FieldReportServiceEndpoint";
        public const string FieldReportXsdKey = "FieldReportXsd";
        public const string GenericSecurityTokenKey = "GenericSecurityToken";
        public const string InstalledBaseCheckAuthenticationMethodNameKey = "InstalledBaseCheckAuthenticationMethodName";
        public const string InstalledBaseGetInstalledBaseInfoMethodNameKey = "InstalledBaseGetInstalledBaseInfoMethodName";
        public const string InstalledBaseKey = "InstalledBase";
        public const string InstalledBaseServiceEndpointKey = "InstalledBaseServiceEndpoint";
        public const string InstalledBaseXsdKey = "InstalledBaseXsd";
        /// <summary>
        /// LogMsg1 and LogMsg2 take the setting's name at {0}, and LogMsg4 takes the failure at
        /// {0}. LogMsg3 has no placeholder, so format arguments passed with it do not appear in the
        /// text.
        /// </summary>
        public const string LogMsg1 = "The required setting {0} has no value.";
        public const string LogMsg2 = "The setting {0} does not name a valid address.";
        public const string LogMsg3 = "The settings of the common field report services could not be read.";
        public const string LogMsg4 = "Reading the common field report settings failed: {0}";
        public const string SecurityTokenKey = "SecurityToken";
        public const string SelectionListsCheckAuthenticationMethodNameKey = "SelectionListsCheckAuthenticationMethodName";
        public const string SelectionListsGetConverterIndustryListMethodNameKey = "SelectionListsGetConverterIndustryListMethodName";
        public const string SelectionListsGetConverterStatusListMethodNameKey = "SelectionListsGetConverterStatusListMethodName";
        public const string SelectionListsGetConverterTerminatedUpdateStatusListMethodNameKey = "SelectionListsGetConverterTerminatedUpdateStatusListMethodName";
        public const string SelectionListsGetCountryListMethodNameKey = "SelectionListsGetCountryListMethodName";
        public const string SelectionListsGetLanguageListMethodNameKey = "SelectionListsGetLanguageListMethodName";
        public const string SelectionListsGetMachineApplicationListMethodNameKey = "SelectionListsGetMachineApplicationListMethodName";
        public const string SelectionListsGetMachineConnectionListMethodNameKey = "SelectionListsGetMachineConnectionListMethodName";
        public const string SelectionListsGetMachineMotorTypeListMethodNameKey = "SelectionListsGetMachineMotorTypeListMethodName";
        public const string SelectionListsGetMachineRetrofitListMethodNameKey = "SelectionListsGetMachineRetrofitListMethodName";
        public const string SelectionListsGetProductListMethodNameKey = "SelectionListsGetProductListMethodName";
        public const string SelectionListsGetTransformerManufacturingCountryListMethodNameKey = "SelectionListsGetTransformerManufacturingCountryListMethodName";
        public const string SelectionListsGetTransformerPulseNumberListMethodNameKey = "SelectionListsGetTransformerPulseNumberListMethodName";
        public const string SelectionListsGetTransformerTypeListMethodNameKey = "SelectionListsGetTransformerTypeListMethodName";
        public const string SelectionListsKey = "SelectionLists";
        public const string SelectionListsServiceEndpointKey = "SelectionListsServiceEndpoint";
        public const string SelectionListsXsdKey = "SelectionListsXsd";
        /// <summary>
        /// The lower-case keys name remote methods without a service prefix. Each service's
        /// MethodNameKey has a lower-case counterpart named after the same method; for example,
        /// BoardStructureGetBoardSettingsMethodNameKey matches getBoardSettingsMethodKey. The
        /// single checkAuthenticationMethodKey matches all four CheckAuthenticationMethodNameKey
        /// constants. The constants stand in ordinal order, capitals before lower case, which is
        /// why these come after SelectionListsXsdKey.
        /// </summary>
        public const string checkAuthenticationMethodKey = "checkAuthenticationMethod";
        public const string getBoardCabinetConfigListMethodKey = "getBoardCabinetConfigListMethod";
        public const string getBoardSettingsMethodKey = "getBoardSettingsMethod";
        public const string getConverterIndustryListMethodKey = "getConverterIndustryListMethod";
        public const string getConverterStatusListMethodKey = "getConverterStatusListMethod";
        public const string getConverterTerminatedUpdateStatusListMethodKey = "getConverterTerminatedUpdateStatusListMethod";
        public const string getCountryListMethodKey = "getCountryListMethod";
        public const string getInstalledBaseInfoMethodKey = "getInstalledBaseInfoMethod";
        public const string getLanguageListMethodKey = "getLanguageListMethod";
        public const string getMachineApplicationListMethodKey = "getMachineApplicationListMethod";
        public const string getMachineConnectionListMethodKey = "getMachineConnectionListMethod";
        public const string getMachineMotorTypeListMethodKey = "getMachineMotorTypeListMethod";
        public const string getMachineRetrofitListMethodKey = "getMachineRetrofitListMethod";
        public const string getProductCabinetListMethodKey = "getProductCabinetListMethod";
        public const string getProductListMethodKey = "getProductListMethod";
        public const string getTransformerManufacturingCountryListMethodKey = "getTransformerManufacturingCountryListMethod";
        public const string getTransformerPulseNumberListMethodKey = "getTransformerPulseNumberListMethod";
        public const string getTransformerTypeListMethodKey = "getTransformerTypeListMethod";
        public const string getVersionListsMethodKey = "getVersionListsMethod";
        public const string saveFieldReportMethodKey = "saveFieldReportMethod";
    }

    /// <summary>
    /// Names of the start-up wizard's configuration section group and sections.
    /// </summary>
    public static class ConfigurationSections
    {
        /// <summary>
        /// Same text as SectionName.ApplicationSectionGroupPath in the Contracts namespace; the two
        /// are separate constants, so changing one leaves the other as it was.
        /// </summary>
        public const string DriveStartupSectionGroupName = "DriveStartup";

        /// <summary>
        /// Defined from SectionNames.BoardConnectivity, so it holds "BoardConnectivity" and follows
        /// any change there at compile time.
        /// </summary>
        public const string BoardParametersSectionName = SectionNames.BoardConnectivity;
    }

    /// <summary>
    /// The sections of the start-up wizard's section group.
    /// </summary>
    public static class SectionNames
    {
        public const string BoardConnectivity = "BoardConnectivity";

        public const string CommonFieldReport = "CommonFieldReport";

        /// <summary>
        /// Unlike its siblings, this value differs from the member name: it is
        /// "ApplicationSection", not "Application".
        /// </summary>
        public const string Application = "ApplicationSection";
    }

    /// <summary>
    /// Names of the board connection settings.
    /// </summary>
    public static class Names
    {
        /// <summary>
        /// Inside Names this nested class hides the namespace-level Constants class, so code in
        /// Names must qualify that one as DRAVEVIO.Configuration.Constants.
        /// </summary>
        public static class Constants
        {
            /// <summary>Put before the section names of a module's own configuration file.</summary>
            public const string ModulePrefixName = "";
        }

        public static class ParameterConfiguration
        {
            /// <summary>
            /// Each constant here and in BoardParameterConfiguration holds its own name without the
            /// Name suffix; for example, DongleIdName holds "DongleId".
            /// </summary>
            public const string DongleIdName = "DongleId";
            public const string PassCodeName = "PassCode";
            public const string ParamLockName = "ParamLock";
            public const string LanguagesListName = "LanguagesList";
            public const string LanguageSwitchParameterName = "LanguageSwitchParameter";
        }

        public static class BoardParameterConfiguration
        {
            public const string SwPackageVersionName = "SwPackageVersion";
            public const string RunningMaskName = "RunningMask";
            public const string ParametersExportColumnsWidthName = "ParametersExportColumnsWidth";
            public const string ParametersExportColumnsName = "ParametersExportColumns";
            public const string FaultMaskName = "FaultMask";
            public const string ConnectionLostMaskName = "ConnectionLostMask";
            public const string BoardTypeRecognitionParamValuesName = "BoardTypeRecognitionParamValues";
            public const string BoardPlatformName = "BoardPlatform";
            public const string AlarmMaskName = "AlarmMask";
        }
    }

    /// <summary>
    /// Joins a name to the prefix of the configuration it belongs to.
    /// </summary>
    public static class ConfigurationNameExtensions
    {
        /// <summary>
        /// With a null or empty prefix the name comes back as it is; otherwise prefix and name are
        /// joined by a dot, so "RunningMask".PrefixedWith("Mod") gives "Mod.RunningMask". A null
        /// name with prefix "Mod" gives "Mod.", since concatenation treats null as empty. A prefix
        /// is not checked for dots of its own, so "A.B" yields "A.B.RunningMask".
        /// </summary>
        public static string PrefixedWith(this string name, string prefix)
        {
            return string.IsNullOrEmpty(prefix) ? name : prefix + "." + name;
        }
    }
}
