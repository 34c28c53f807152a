/*
 * Extension methods that each test one flag of a DownloadOptions bit set: the value is masked with
 * that flag, and the result is true when any of its bits remain, whatever other flags are
 * combined.
 */
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Configuration
{
	public static class ConfigurationDownloaderExtensions
	{
		public static bool OnlyWritableEnabled(this DownloadOptions options)
		{
			return (options & global::DRAVEVIO.WizardEngine.Api.Configuration.DownloadOptions.OnlySpecifiedParameters)
			       != global::DRAVEVIO.WizardEngine.Api.Configuration.DownloadOptions.None;
		}

		public static bool VerifyValuesEanabled(this DownloadOptions options)
		{
			return (options & global::DRAVEVIO.WizardEngine.Api.Configuration.DownloadOptions.UploadAndVerify) !=
			       global::DRAVEVIO.WizardEngine.Api.Configuration.DownloadOptions.None;
		}
	}
}
