/*
 * Exception for building a package of the wrong type, with an optional message.
 */
using System;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation
{
	public class WrongPackageTypeConstructionException : Exception
	{
		public WrongPackageTypeConstructionException()
		{
		}

		public WrongPackageTypeConstructionException(string message) : base(message)
		{
		}
	}
}
