/*
 * Top-level serializable settings object that holds the list of installed packages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DRAVEVIO.Model.Packages;

namespace DRAVEVIO.Model.Settings
{
	[Serializable]
	public class ApplicationSettings
	{
		private List<InstalledPackage> installedPackages;

		public List<InstalledPackage> InstalledPackages
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return installedPackages;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				installedPackages = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplicationSettings()
		{
			// Starts with an empty list so callers can add packages without a null check. The
			// public setter can still replace it, null included.
			InstalledPackages = new List<InstalledPackage>();
		}
	}
}
