/*
 * Supplies the signed-in user's email address and display name from UserPrincipal.Current. Any
 * exception during a lookup is logged and turned into an empty string rather than passed to the
 * caller.
 */
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using System;
using System.DirectoryServices.AccountManagement;

namespace Core.Modules.DrivesInstalledBase.Providers
{
	class CurrentUserProvider : IDIBUserProvider, IDisposable
	{
		private bool disposed;
		private ICustomLogger logger;

		public CurrentUserProvider(ICustomLogger logger)
		{
			this.logger = logger;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public string GetUserEmail()
		{
			try
			{
			   // Unlike GetUserName, a null EmailAddress is returned unchanged rather than mapped
			   // to an empty string.
			   return UserPrincipal.Current.EmailAddress;
			}
			catch (Exception exc)
			{
				logger.Error(exc.ToString());
				return string.Empty;
			}
		}

		public string GetUserName()
		{
			try
			{
				if (UserPrincipal.Current.Name == null)
				{
					return string.Empty;
				}


				return UserPrincipal.Current.Name;
			}
			catch (Exception exc)
			{
				logger.Error(exc.ToString());
				return string.Empty;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Disposal only drops the logger reference, and the disposed flag makes repeat
					// calls do nothing.
					logger = null;
				}

				this.disposed = true;
			}
		}
	}
}
