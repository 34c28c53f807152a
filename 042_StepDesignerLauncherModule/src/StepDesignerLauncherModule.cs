/*
 * Prism module that exposes a step designer launcher and keeps its display name current. On
 * Initialize, and whenever the language service raises LanguageChanging, it writes a name to the
 * license provider. That name is a localized label plus the four-part assembly version when the
 * step designer is licensed, and an empty string when it is not. OnLaunch publishes form data
 * under this module's name and then calls Launch on the held launcher. ShutDown and Dispose each
 * dispose the launcher only while it reports not yet disposed. Dispose also unsubscribes from
 * language changes and clears every held reference.
 */
using DRAVEVIO.StepDesigner.Core.Api;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace StepDesignerLauncherModule
{
	[ModuleDependency("WindowManagerModule")]
	[ModuleDependency("MenubarModule")]
	[ModuleDependency("OpcServerModule")]
	[Module(ModuleName = "StepDesignerLauncherModule")]
	public partial class StepDesignerLauncherModule : ModuleBase, IDisposable
	{
		/// <summary>
		/// An empty string means the module hands back no state to persist or restore.
		/// </summary>
		public override string SerializedState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return string.Empty;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanClose()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The IsDisposed check skips a launcher already disposed elsewhere. After ShutDown the
			// field is null, so this branch does not run again.
			if (stepDesignerLauncher != null && !IsLauncherDisposed(stepDesignerLauncher))
			{
				DisposeObject(stepDesignerLauncher);
			}
			if (languageService != null)
			{
				// Removing the handler drops the service's reference to this module, so later
				// language changes stop calling UpdateDesignerName.
				languageService.LanguageChanging -= OnLanguageChanging;
			}
			languageService = null;
			stepDesignerLauncher = null;
			launchCommand = null;
			menuItem = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Initialize()
		{
			UpdateDesignerName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ShutDown()
		{
			if (stepDesignerLauncher != null)
			{
				if (!IsLauncherDisposed(stepDesignerLauncher))
				{
					DisposeObject(stepDesignerLauncher);
				}
				stepDesignerLauncher = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static string GetModuleNameAndVersion()
		{
			string version = (string)FormatVersion(GetAssemblyVersion(GetAssemblyName(GetExecutingAssembly())), 4);
			// The label and the version are joined with no separator, so any spacing between them
			// has to come from the localized text.
			return (string)ConcatStrings(GetLocalizedValue(360), version);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			UpdateDesignerName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLaunch(object obj)
		{
			// Form data is published before Launch, with a null dictionary, so subscribers receive
			// this module's name before the designer opens.
			formDataPublisher.PublishFormData((string)GetModuleName(this), (IDictionary<string, string>)null);
			LaunchDesigner(stepDesignerLauncher);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateDesignerName()
		{
			// When the step designer is unlicensed, the name is reset to an empty string instead
			// of keeping a label set earlier.
			if (!IsLicensed(licenseProvider))
			{
				SetDesignerName(licenseProvider, string.Empty);
				return;
			}
			SetDesignerName(licenseProvider, BuildModuleLabel());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLocalizedValue(int A_0)
		{
			return ResourceProvider.cKMBcU8qMfTg4UY9nm.gm6p5MxjB(A_0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLicensed(object A_0)
		{
			return ((ILicenseProvider)A_0).IsStepDesignerLicensed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCommandActive(object A_0, bool A_1)
		{
			((DelegateCommandBase)A_0).IsActive = A_1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetModuleName(object A_0)
		{
			return ((ModuleBase)A_0).ModuleName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLauncherDisposed(object A_0)
		{
			return ((IStepDesignerLauncher)A_0).IsDisposed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeObject(object A_0)
		{
			((IDisposable)A_0).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExecutingAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyName(object A_0)
		{
			return ((Assembly)A_0).GetName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyVersion(object A_0)
		{
			return ((AssemblyName)A_0).Version;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatVersion(object A_0, int A_1)
		{
			return ((Version)A_0).ToString(A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object A_0, object A_1)
		{
			return string.Concat((string)A_0, (string)A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LaunchDesigner(object A_0)
		{
			((IStepDesignerLauncher)A_0).Launch();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BuildModuleLabel()
		{
			// The label is rebuilt on every call, so each language change writes a freshly
			// composed name.
			return GetModuleNameAndVersion();
		}

		/// <summary>
		/// Overwrites StepDesignerName on the provider. The cast throws InvalidCastException if A_0
		/// is not an ILicenseProvider.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDesignerName(object A_0, object A_1)
		{
			((ILicenseProvider)A_0).StepDesignerName = (string)A_1;
		}
	}
}
