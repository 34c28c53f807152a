namespace DRAVEVIO.DriveStartup.StepDesigner.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Standard DriveStartup registry key location.
        /// </summary>
        public const string DriveStartupRegistryKey = @"Software\DRAVEVIO\DriveStartup";

        /// <summary>
        /// Standard ParameterComparer registry key location.
        /// </summary>
        public const string ParameterComparerRegistryKey = @"Software\DRAVEVIO\ParameterComparer";

        /// <summary>
        /// Default instance of the setting that has be created.
        /// </summary>
        public static Settings Default
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CertificatePath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["CertificatePath"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["CertificatePath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SingFile
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((bool)(this["SingFile"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["SingFile"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("StepDesigner 6.0 User Manual.pdf")]
        public string UserManualFile
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["UserManualFile"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["UserManualFile"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Step Definition file (*.xml)|*.xml")]
        public string StepDefinitionFileFilter
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["StepDefinitionFileFilter"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["StepDefinitionFileFilter"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Drive Composer Wizard (*.dcwiz)|*.dcwiz")]
        public string StepDefinitionFileFilterWC
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["StepDefinitionFileFilterWC"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["StepDefinitionFileFilterWC"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignFileDialogCertificatePath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["SignFileDialogCertificatePath"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["SignFileDialogCertificatePath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignFileDialogSourceFilePath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["SignFileDialogSourceFilePath"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["SignFileDialogSourceFilePath"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SignFileDialogDestFilePath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ((string)(this["SignFileDialogDestFilePath"]));
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this["SignFileDialogDestFilePath"] = value;
            }
        }

        /// <summary>
        /// Gets the DriveStartup registry path folder
        /// </summary>
        public string DriveStartupPath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return GetPath(DriveStartupRegistryKey + GetExecutingAssemblyVersionMajorMinor());
            }
        }
        /// <summary>
        /// Gets the ParameterComparer registry path folder
        /// </summary>
        public string ParameterComparerPath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return GetPath(ParameterComparerRegistryKey + GetExecutingAssemblyVersionMajorMinor());
            }
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetExecutingAssemblyVersionMajorMinor()
        {
            // Use assembly version Major and Minor version part to distinguish between installation paths
            // of different versions.
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return version.Major.ToString() + "." + version.Minor.ToString();
        }

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetPath(string registryKeyName)
        {
            string key = string.Format("{0}{1}", registryKeyName, DRAVEVIO.DriveStartup.Utils.DirectoryUtils.GetProgramVersion());
            Microsoft.Win32.RegistryKey datakey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);

            if (datakey == null)
            {
                key = registryKeyName;
                datakey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
            }

            if (datakey != null)
            {
                return (string)datakey.GetValue("InstallPath");
            }

            // Couldn't find it
            return null;
        }
    }
}
