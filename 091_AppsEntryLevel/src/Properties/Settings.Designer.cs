namespace Apps.EntryLevel.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Defines the <see cref="Settings" />
    /// </summary>
    [CompilerGenerated]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// The defaultInstance
        /// </summary>
        private static Settings defaultInstance;

        /// <summary>
        /// Gets the Default
        /// </summary>
        public static Settings Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Gets the FilePath
        /// </summary>
        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string FilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1808)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1808)] = value;
            }
        }

        /// <summary>
        /// Gets the FirstTime
        /// </summary>
        [DebuggerNonUserCode]
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public string FirstTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1828)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1828)] = value;
            }
        }

        /// <summary>
        /// Gets the PollingIntervall
        /// </summary>
        [DebuggerNonUserCode]
        [DefaultSettingValue("600")]
        [UserScopedSetting]
        public int PollingIntervall
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (int)this[GetSettingKey(1850)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1850)] = value;
            }
        }

        /// <summary>
        /// Gets the UIAutomationFix
        /// </summary>
        [DefaultSettingValue("false")]
        [DebuggerNonUserCode]
        [UserScopedSetting]
        public string UIAutomationFix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1886)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1886)] = value;
            }
        }

        /// <summary>
        /// Gets the WindowTop
        /// </summary>
        [DefaultSettingValue("175")]
        [UserScopedSetting]
        [DebuggerNonUserCode]
        public string WindowTop
        {
            [DebuggerNonUserCode]
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1920)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [DebuggerNonUserCode]
            set
            {
                this[GetSettingKey(1920)] = value;
            }
        }

        /// <summary>
        /// Gets the WindowLeft
        /// </summary>
        [DebuggerNonUserCode]
        [UserScopedSetting]
        [DefaultSettingValue("175")]
        public string WindowLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1942)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1942)] = value;
            }
        }

        /// <summary>
        /// Gets the WindowHeight
        /// </summary>
        [DefaultSettingValue("600")]
        [UserScopedSetting]
        [DebuggerNonUserCode]
        public string WindowHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [DebuggerNonUserCode]
            get
            {
                return (string)this[GetSettingKey(1966)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1966)] = value;
            }
        }

        /// <summary>
        /// Gets the WindowWidth
        /// </summary>
        [DebuggerNonUserCode]
        [UserScopedSetting]
        [DefaultSettingValue("1024")]
        public string WindowWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(1994)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(1994)] = value;
            }
        }

        /// <summary>
        /// Gets the WindowState
        /// </summary>
        [DefaultSettingValue("Normal")]
        [DebuggerNonUserCode]
        [UserScopedSetting]
        public string WindowState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(2020)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(2020)] = value;
            }
        }

        /// <summary>
        /// Gets the AdobeReaderInstallPath
        /// </summary>
        [DefaultSettingValue("c:\\Program Files (x86)\\Adobe\\Reader 11.0\\Reader")]
        [DebuggerNonUserCode]
        [UserScopedSetting]
        public string AdobeReaderInstallPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)this[GetSettingKey(2046)];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this[GetSettingKey(2046)] = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Settings()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Settings()
        {
            defaultInstance = (Settings)Synchronized(new Settings());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetSettingKey(int e)
        {
            return (string)global::Resources2.SettingKeys.ol99ukmDA(e);
        }
    }
}
