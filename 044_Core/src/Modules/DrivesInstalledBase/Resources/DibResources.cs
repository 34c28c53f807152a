namespace Core.Modules.DrivesInstalledBase.Resources
{
    /// <summary>
    /// Setting keys of the pre-sending sign-in and the query key of the code in its answer (the
    /// same one DibAuthenticationProvider reads).
    /// </summary>
    internal static class Strings
    {
        public const string AuthorizationServiceAddressKey = "DibAuthorizationServiceAddress";
        public const string ExpectedAuthResponseKey = "DibExpectedAuthResponse";
        public const string AuthCodeOnResponseKey = "LocCommon0027";
    }

    /// <summary>
    /// The marker a file chooser's value carries when it holds the product image, not a user file.
    /// </summary>
    internal static class VELNONORWebEnv
    {
        public const string PRODUCT_IMAGE_ICON = "PRODUCT_IMAGE_ICON";
    }

    /// <summary>
    /// Translation keys of the attachment messages.
    /// </summary>
    internal static class Resource_pt_BR
    {
        public const string MSG_Warning = "MSG_Warning";
        public const string MSG_CustomAttachFilesInProjectRootDir = "MSG_CustomAttachFilesInProjectRootDir";
        public const string MSG_CustomAttachFileIsTooBig = "MSG_CustomAttachFileIsTooBig";
        public const string MSG_CustomAttachFilesIsTooBig = "MSG_CustomAttachFilesIsTooBig";
    }
}

namespace Core.Modules.DrivesInstalledBase
{
    /// <summary>
    /// Resource key of the localization provider in the module's windows and pages.
    /// </summary>
    internal static class Resx
    {
        public const string LocalizationProvider = "LocalizationProvider";
    }

    internal static class LocalizationKeys
    {
        public const string LocalizationProvider = "LocalizationProvider";
    }

    /// <summary>
    /// Keys of the module's settings.
    /// </summary>
    internal static class SettingsConstants
    {
        public const string KeyRestServiceUrl = "DibServerUrlRest";
    }
}
