/*
 * Exception that carries the set of version incompatibilities found for a file, so a catcher can
 * inspect each one rather than parse the message.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Versioning.Exceptions
{
	public class FileVersionIncompatibilityException : VersioningException
	{
		public FileVersionIncompatibilityException(IEnumerable<VersionIncompatibility> incompatibilities) : base()
		{
			Incompatibilities = incompatibilities;
		}

		public FileVersionIncompatibilityException(string message, IEnumerable<VersionIncompatibility> incompatibilities) : base(message)
		{
			Incompatibilities = incompatibilities;
		}

		public IEnumerable<VersionIncompatibility> Incompatibilities { get; set; }
	}

}
