/*
 * Describes a strategy that reads a version string from a file with a listed extension.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public interface IVersioning
	{
		IEnumerable<string> SupportedExtensions { get; }

		string GetVersion(string fileName);
	}
}
