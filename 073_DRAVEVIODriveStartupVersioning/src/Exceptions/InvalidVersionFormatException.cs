/*
 * Signals an unparseable version string; the message is formatted from a resource and the rejected
 * string stays in Version.
 */
using System;

namespace DRAVEVIO.DriveStartup.Versioning.Exceptions
{
	public class InvalidVersionFormatException : VersioningException
	{
		public InvalidVersionFormatException(string version) : base(string.Format(TextMessage.InvalidVersioFormatException, version))
		{
			Version = version;
		}

		public string Version { get; private set; }
	}
}
