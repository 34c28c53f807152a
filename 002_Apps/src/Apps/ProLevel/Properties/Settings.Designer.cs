using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Apps.ProLevel.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance;

        public static Settings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultInstance;
			}
		}

		[DefaultSettingValue("")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public string FilePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["FilePath"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["FilePath"] = value;
			}
		}

		[DefaultSettingValue("600")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public int PollingIntervall
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (int)this["PollingIntervall"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["PollingIntervall"] = value;
			}
		}

		[DefaultSettingValue("175")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public string WindowTop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["WindowTop"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["WindowTop"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("175")]
		[DebuggerNonUserCode]
		public string WindowLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["WindowLeft"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["WindowLeft"] = value;
			}
		}

		[DebuggerNonUserCode]
		[UserScopedSetting]
		[DefaultSettingValue("600")]
		public string WindowHeight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["WindowHeight"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["WindowHeight"] = value;
			}
		}

		[DebuggerNonUserCode]
		[DefaultSettingValue("1024")]
		[UserScopedSetting]
		public string WindowWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["WindowWidth"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["WindowWidth"] = value;
			}
		}

		[DefaultSettingValue("Normal")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public string WindowState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["WindowState"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["WindowState"] = value;
			}
		}

		[DebuggerNonUserCode]
		[UserScopedSetting]
		[DefaultSettingValue("c:\\Program Files (x86)\\Adobe\\Reader 11.0\\Reader")]
		public string AdobeReaderInstallPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["AdobeReaderInstallPath"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["AdobeReaderInstallPath"] = value;
			}
		}

		[DefaultSettingValue("false")]
		[DebuggerNonUserCode]
		[UserScopedSetting]
		public string UIAutomationFix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (string)this["UIAutomationFix"];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this["UIAutomationFix"] = value;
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
    }
}
