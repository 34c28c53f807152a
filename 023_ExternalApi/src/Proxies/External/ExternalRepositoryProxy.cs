using System.IO;
using ExternalApi.Interfaces;
using Core.Lib.Interface;

namespace ExternalApi.Proxies.External
{
	/// <summary>
	/// Provides an implementation for the IRepository contract.
	/// <see cref="ExternalApi.Interfaces.IRepository"/> contract for more details.
	/// </summary>
	internal class ExternalRepositoryProxy : ExternalApi.Interfaces.IRepository
	{
		/// <summary>
		/// Backing store for the inner repository.
		/// </summary>
		private Core.Lib.Interface.IRepository innerRepository;


		/// <summary>
		/// Used to expose and provider a wrapper around the repository.
		/// </summary>
		public ExternalRepositoryProxy(Core.Lib.Interface.IRepository repository)
		{
			// Every Load call goes straight to this inner repository, with no caching or
			// validation in this proxy.
			this.innerRepository = repository;
		}


		/// <summary>
		/// Load a drive from the network specifying channel and node.
		/// </summary>
		/// <returns>Drive parameter source from network.</returns>
		public ExternalApi.Interfaces.IDriveParameterSource Load(int channel, int node)
		{
			// The inner result is always wrapped, even when null, so callers get a proxy object
			// rather than null whatever the inner load returns.
			return new ExternalDriveParameterSourceProxy(this.innerRepository.Load(channel, node));
		}


		/// <summary>
		/// Load a drive from a file.
		/// </summary>
		/// <param name="file">Filename to load.</param>
		/// <returns>Drive parameter source from a file.</returns>
		public ExternalApi.Interfaces.IDriveParameterSource Load(FileInfo file)
		{
			// Missing or unreadable files are handled entirely by the inner repository; nothing is
			// checked here before the call.
			return new ExternalDriveParameterSourceProxy(this.innerRepository.Load(file));
		}


		/// <summary>
		/// Load a drive by name.
		/// </summary>
		/// <param name="driveName">Drive name to load.</param>
		/// <returns>Drive parameter source for the named drive.</returns>
		public ExternalApi.Interfaces.IDriveParameterSource Load(string driveName)
		{
			// The drive name reaches the inner repository unchanged, with no trimming, case
			// folding or empty-string check.
			return new ExternalDriveParameterSourceProxy(this.innerRepository.Load(driveName));
		}
	}
}
