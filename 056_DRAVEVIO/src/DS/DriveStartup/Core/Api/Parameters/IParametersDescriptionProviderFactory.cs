using System;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Parameters
{
	/// <summary>
	/// Interface for parameters description providers.
	/// </summary>
	public interface IParametersDescriptionProviderFactory : IDisposable
	{
		/// <summary>
		/// Gets the parameter description provider.
		/// </summary>
		/// <param name="packageVersion">The Io package version.</param>
		/// <returns>Parameter description provider.</returns>
		IParametersDescriptionProvider Get(string packageVersion);

		/// <summary>
		/// Cleanups all created parameter description providers.
		/// </summary>
		void Cleanup();
	}
}
