/*
 * Base of the versioning exceptions, derived from ApplicationException, so one catch of this type
 * covers the others here.
 */
using System;

namespace DRAVEVIO.DriveStartup.Versioning.Exceptions
{
	public class VersioningException : ApplicationException
	{
		public VersioningException() : base()
		{
		}

		public VersioningException(string message) : base(message)
		{
		}
		public VersioningException(string message, Exception innerExcpetion) : base(message, innerExcpetion)
		{
		}
	}
}
