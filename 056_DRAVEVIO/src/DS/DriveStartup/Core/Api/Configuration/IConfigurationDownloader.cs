using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Configuration
{
	/// <summary>
	/// Interface for mapping download component. 
	/// </summary>
	public interface IConfigurationDownloader
	{
		/// <summary>
		/// Downloads the mapping from the drive.
		/// </summary>
		/// <param name="mapping">The parameter to address mapping.</param>
		/// <param name="configuration">The configuration items list.</param>
		/// <param name="options">The download options.</param>
		/// <param name="provider">The description provider.</param>
		void Download(ParameterAddressMapping mapping, IEnumerable<ConfigurationItem> configuration, DownloadOptions options, IParametersDescriptionProvider provider);

		/// <summary>
		/// Gets or sets the suppressed error types.
		/// </summary>
		/// <value>
		/// The suppressed error types.
		/// </value>
		DownloadError SuppressedErrorTypes { get; set; }
	}
}
