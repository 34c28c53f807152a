namespace DRAVEVIO.ParameterComparer.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
	internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static global::DRAVEVIO.ParameterComparer.Properties.Settings defaultInstance;
		public static global::DRAVEVIO.ParameterComparer.Properties.Settings Default
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return global::DRAVEVIO.ParameterComparer.Properties.Settings.defaultInstance;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1024, 768")]
		public global::System.Drawing.Size Size
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (global::System.Drawing.Size)global::DRAVEVIO.ParameterComparer.Properties.Settings.GetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5162));
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				global::DRAVEVIO.ParameterComparer.Properties.Settings.SetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5162), (object)value);
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("20, 20")]
		public global::System.Drawing.Point Location
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (global::System.Drawing.Point)global::DRAVEVIO.ParameterComparer.Properties.Settings.GetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5174));
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				global::DRAVEVIO.ParameterComparer.Properties.Settings.SetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5174), (object)value);
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string PrivateKeyFile
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)global::DRAVEVIO.ParameterComparer.Properties.Settings.GetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5194));
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				global::DRAVEVIO.ParameterComparer.Properties.Settings.SetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5194), (object)value);
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("ParameterComparer 6.0 User Manual.pdf")]
		public string UserManual
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)global::DRAVEVIO.ParameterComparer.Properties.Settings.GetValue(this, global::DRAVEVIO.ParameterComparer.Properties.Settings.DecodeString(5226));
			}
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Settings()
		{
			global::DRAVEVIO.ParameterComparer.Properties.Settings.InitializeRuntime();
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Settings()
		{
			global::DRAVEVIO.ParameterComparer.Properties.Settings.InitializeRuntime();
			global::DRAVEVIO.ParameterComparer.Properties.Settings.defaultInstance = (global::DRAVEVIO.ParameterComparer.Properties.Settings)global::DRAVEVIO.ParameterComparer.Properties.Settings.Synchronize(new global::DRAVEVIO.ParameterComparer.Properties.Settings());
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object DecodeString(int index)
		{
			return global::lagc6ioE8Aoue0FsP6.YPCtgyUgJ6Z7NPqdXi.cnPPMHmuJ2(index);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetValue(object settings, object name)
		{
			return ((global::System.Configuration.SettingsBase)settings)[(string)name];
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetValue(object settings, object name, object value)
		{
			((global::System.Configuration.SettingsBase)settings)[(string)name] = value;
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			global::DjIv7s97paUr6VHH0d.bTOMG6BM5xc0E8X3ES.p3LFgV8zbb2V4();
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object Synchronize(object settings)
		{
			return global::System.Configuration.SettingsBase.Synchronized((global::System.Configuration.SettingsBase)settings);
		}
	}
}
