/*
 * Versioning error that takes only a message, with no inner exception.
 */
namespace DRAVEVIO.DriveStartup.Versioning.Exceptions
{
	public class VersioningNotSupportedException : VersioningException
	{
		public VersioningNotSupportedException(string message) : base(message)
		{
		}
	}
}
