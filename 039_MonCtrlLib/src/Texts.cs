using System;

namespace MonCtrlLib
{
    /// <summary>
    /// Keys and ids the dialogs of the library show their messages with (the keys are looked up
    /// through MonitorControl.GetLangString).
    /// </summary>
    internal static class HeaderTexts
    {
        public const string Info = "Info";
    }

    internal static class CommonStrings
    {
        public const string Color_Is_Not_Fully_Transparant_Msg = "Color_Is_Not_Fully_Transparant_Msg";
        public const string ED6BD7E0_E8D3_48F7_ADE2_693FD5D4800D = "ED6BD7E0-E8D3-48F7-ADE2-693FD5D4800D";
    }

    internal static class MessageWindowServiceIds
    {
        // The general message window has no id of its own.
        public static readonly Guid GeneralMessageWindowSid = Guid.Empty;
    }

    /// <summary>
    /// File names of the monitor settings: the configuration files (*.mon) and the file the
    /// settings dialog writes once to check that the folder of the temporary files can be written.
    /// </summary>
    internal static class ComposerDeclaration
    {
        public const string OPCConfigurationFileName = "Monitor configuration (*.mon)|*.mon";
        public const string OPCConfigurationFileNameEntry = "Monitor configuration (*.mon)|*.mon";
        public const string MonitorSettingsFileName = "MonitorSettings.tmp";
        public const string DeclNeuEingabe = "MonitorSettings";
    }
}

namespace mon_ctrl50
{
    /// <summary>
    /// The extension (six characters with its dot) by which the open step tells a monitor settings
    /// file from a data file. Another build names it only as a hidden string: no text here, so no
    /// opened file is taken for a settings file.
    /// </summary>
    internal static class Constants
    {
        internal static readonly string MonitorSettingsFileExtension = string.Empty;
    }
}
