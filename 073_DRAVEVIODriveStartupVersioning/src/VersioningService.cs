/*
 * Routes a file to the versioning handler registered for its extension. The constructor indexes
 * each injected handler under every extension it lists, ignoring case; for a shared extension the
 * last one enumerated wins. Lookup keys are taken from the first dot of the file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DRAVEVIO.DriveStartup.Versioning.Exceptions;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public class VersioningService : IVersioningService
	{
		private readonly Dictionary<string, IVersioning> _versionings;

		public VersioningService(IEnumerable<IVersioning> versionings)
		{
			_versionings = new Dictionary<string, IVersioning>(StringComparer.CurrentCultureIgnoreCase);

			foreach (var versioning in versionings)
			{
				foreach (var ext in versioning.SupportedExtensions)
				{
					_versionings[ext] = versioning;
				}
			}
		}

		public Version ActualWizardCoreVersion => Version.FromString(Assembly.GetExecutingAssembly().GetName().Version.ToString());

		public Version RequiredWizardCoreVersion { get; set; }

		public IVersioning GetVersioning(string fullFilename)
		{
			if (string.IsNullOrEmpty(fullFilename))
			{
				throw new ArgumentException("invalid filename");
			}

			var filename = GetFilenameWithoutSystemExtension(fullFilename);

			IVersioning result;
			// An unregistered key leaves result null, which is returned as is.
			_versionings.TryGetValue(filename, out result);

			return result;
		}
		private static string GetFilenameWithoutSystemExtension(string fullFilename)
		{
			var result = Path.GetFileName(fullFilename);
			var idx = result.IndexOf(".");
			if (idx >= 0)
			{
				// Example: "C:\cfg\setup.enc.xml" yields ".enc.xml"; a dotless name stays whole.
				result = result.Substring(idx);
			}

			return result;
		}

	}

}
