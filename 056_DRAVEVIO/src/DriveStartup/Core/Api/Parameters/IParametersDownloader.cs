using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Core.Api.Parameters
{
	/// <summary>
	/// Interface for parameters downloaders.
	/// </summary>
    public interface IParametersDownloader
	{
		/// <summary>
		///  Downloads parameter from drive.
		///  </summary>
		/// <param name="parameters">
		///  <see cref="ParameterValue"/>.
		///  </param>
		/// <returns>
		///  <see cref="ParameterDownloadResult"/>.
		///  </returns>
		IEnumerable<ParameterDownloadResult> Download(IEnumerable<ParameterValue> parameters);

		/// <summary>
		/// Gets or sets the maximum retry count.
		/// </summary>
		/// <value>
		/// The maximum retries count.
		/// </value>
		int MaxRetriesCount { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether read verification on write operation is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if verification is enabled; otherwise, <c>false</c>.
		/// </value>
		bool VerificationEnabled { get; set; }
	}
}
