using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace Core.Lib.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase, ICoreLibSettings
    {
        private static Settings defaultInstance;

        static Settings()
        {
            defaultInstance = (Settings) Synchronized(new Settings());
        }

        public Settings()
        {
        }

        public static Settings Default => defaultInstance;

        [DefaultSettingValue("")]
        [DebuggerNonUserCode]
        [UserScopedSetting]
        public string Language
        {
            get => (string)this["Language"];
            set => this["Language"] = value;
        }
    }
}
