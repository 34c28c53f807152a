using System;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
	/// <summary>
	/// Interface for parameter sources factory.
	/// </summary>
	public interface IParametersSourceFactory : IDisposable
	{
		/// <summary>
		/// Gets the specified parameter source.
		/// </summary>
		/// <param name="packageVersion">The Io package version.</param>
		/// <returns>Parameter source.</returns>
		IParameterSource Get(string packageVersion);

		/// <summary>
		/// Registers the specified parameter source and package version.
		/// </summary>
		/// <param name="packageVersion">The Io package version.</param>
		/// <param name="provider">The provider.</param>
		void Register(string packageVersion, IParameterSource provider);

		/// <summary>
		/// Cleanups all registered parameter sources.
		/// </summary>
		void Cleanup();
	}
}
