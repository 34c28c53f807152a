namespace DRAVEVIO.ParameterComparer.Properties
{
	using System;


	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal partial class Resources
	{
		private static object resourceMan;

		private static object resourceCulture;

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal Resources()
		{
			global::DRAVEVIO.ParameterComparer.Properties.Resources.InitializeRuntime();
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				if ((object)global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceMan == null)
				{
					global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceMan = new global::System.Resources.ResourceManager("DRAVEVIO.ParameterComparer.Properties.Resources", global::DRAVEVIO.ParameterComparer.Properties.Resources.GetTypeFromHandle(typeof(global::DRAVEVIO.ParameterComparer.Properties.Resources).TypeHandle).Assembly);
				}
				return (global::System.Resources.ResourceManager)global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceMan;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Globalization.CultureInfo GetCulture()
		{
			return (global::System.Globalization.CultureInfo)global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture;
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static void SetCulture(object culture)
		{
			global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture = culture;
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage1()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4500), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage2()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4530), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText1()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4548), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText2()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4610), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage3()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4664), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage4()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4684), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		internal static global::System.Drawing.Bitmap Help
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(1918), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
			}
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage5()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4704), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText3()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4722), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText4()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4776), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText5()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4822), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText6()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4864), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText7()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4906), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText8()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4952), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText9()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(4998), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static string GetText10()
		{
			return (string)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetString(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(5058), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage6()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(5110), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		internal static global::System.Drawing.Bitmap Update
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(1510), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
			}
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialNameAttribute]
		internal static global::System.Drawing.Bitmap GetImage7()
		{
			return (global::System.Drawing.Bitmap)global::DRAVEVIO.ParameterComparer.Properties.Resources.GetObject(global::DRAVEVIO.ParameterComparer.Properties.Resources.GetResourceManager(), global::DRAVEVIO.ParameterComparer.Properties.Resources.DecodeString(5138), global::DRAVEVIO.ParameterComparer.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			global::DjIv7s97paUr6VHH0d.bTOMG6BM5xc0E8X3ES.p3LFgV8zbb2V4();
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static global::System.Type GetTypeFromHandle(global::System.RuntimeTypeHandle handle)
		{
			return global::System.Type.GetTypeFromHandle(handle);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetResourceManager()
		{
			return global::DRAVEVIO.ParameterComparer.Properties.Resources.ResourceManager;
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object DecodeString(int index)
		{
			return global::lagc6ioE8Aoue0FsP6.YPCtgyUgJ6Z7NPqdXi.cnPPMHmuJ2(index);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetObject(object manager, object name, object culture)
		{
			return ((global::System.Resources.ResourceManager)manager).GetObject((string)name, (global::System.Globalization.CultureInfo)culture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetString(object manager, object name, object culture)
		{
			return ((global::System.Resources.ResourceManager)manager).GetString((string)name, (global::System.Globalization.CultureInfo)culture);
		}
	}
}
