/*
 * Builds the list of wizard configurations from a template zip, preferring a fresh download from
 * the DiB service and otherwise using the stored offline template. A downloaded stream is saved
 * offline before being handed to the configuration provider for parsing, and both the download and
 * the parse run under a progress display. Cancellation, exceptions and an empty result all come
 * back as a failed Result with a localized message rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Utils.Interfaces;
using FluentResults;

namespace Core.Modules.DrivesInstalledBase.Providers
{
	/// <summary>
	/// Reads wizard configurations from DiB service.
	/// In case of network connection fails or DiB service is down - loads available offline templates
	/// </summary>
	internal class WizardConfigurationReader : IWizardConfigurationReader, IDisposable
	{
		private readonly IActionWithProgressProvider actionWithProgressProvider;
		private readonly IInternetConnectionValidator internetConnectionValidator;
		private readonly ICustomLogger logger;
		private readonly IOfflineTemplatesProvider offlineTemplatesProvider;
		/// <summary>
		/// Not readonly because Dispose disposes it and then clears it.
		/// </summary>
		private Interfaces.Rest.IDibRestConnector dibRestConnector;
		private readonly ILocalizationProvider localizationProvider;

		private bool disposed;
		private IWizardConfigurationProvider wizardConfigurationProvider;

		public WizardConfigurationReader(Interfaces.Rest.IDibRestConnector dibRestConnector, IOfflineTemplatesProvider offlineTemplatesProvider, IActionWithProgressProvider actionWithProgressProvider, ILocalizationProvider localizationProvider, ICustomLogger logger, IWizardConfigurationProvider wizardConfigurationProvider, IInternetConnectionValidator internetConnectionValidator)
		{
			this.offlineTemplatesProvider = offlineTemplatesProvider;
			this.actionWithProgressProvider = actionWithProgressProvider;
			this.localizationProvider = localizationProvider;
			this.logger = logger;
			this.internetConnectionValidator = internetConnectionValidator;
			this.dibRestConnector = dibRestConnector;
			this.wizardConfigurationProvider = wizardConfigurationProvider;
		}


		public void Dispose()
		{
			Dispose(true);
		}

		public async Task<Result<List<WizardConfiguration>>> GetConfigurations(bool alwaysDownloadFromDibService)
		{
			try
			{
				// Stream.Null marks "nothing downloaded" and decides below whether the offline
				// template is used.
				Stream templateStream = Stream.Null;

				// All checks must pass, left to right, so authentication is only attempted after
				// connectivity and the browser check succeed. For example, if
				// alwaysDownloadFromDibService is false and an offline template exists, the
				// download is skipped and the offline copy is used.
				if (internetConnectionValidator.IsConnected() && (alwaysDownloadFromDibService || !offlineTemplatesProvider.ChecksExistTemplate()) && (dibRestConnector.IsBrowserAcceptable() && dibRestConnector.InitializeAuthenticationCode()))
				{
					try
					{
						// read template zip file
						templateStream = await actionWithProgressProvider.ShowProgress(
							(cancellationToken) => dibRestConnector.ReadTemplateFileAsync(cancellationToken),
							string.Format(CultureInfo.InvariantCulture, localizationProvider.GetTranslation("DribLoadFromDibService"), "..."),
							localizationProvider.GetTranslation("DribWizardLoadDescription"),
							showCancelButton: false);
					}
					catch (TaskCanceledException)
					{
						// A cancelled download ends the call here, without falling back to the
						// offline template.
						return Result.Fail(localizationProvider.GetTranslation("DribWizardLoadOperationCanceled"));
					}

				}

				if (templateStream == Stream.Null)
				{
					// Reached when the download was skipped or returned Stream.Null. The flag
					// passed is the inverse of alwaysDownloadFromDibService.
					templateStream = offlineTemplatesProvider.LoadExistingTemplate(!alwaysDownloadFromDibService);
				}
				else
				{
					// Saving happens before parsing, so a newly downloaded template is stored even
					// if parsing it later fails.
					offlineTemplatesProvider.SaveTemplate(templateStream);
				}

				// load pages data
				var configurations = await actionWithProgressProvider.ShowProgress(
						(token) => { return wizardConfigurationProvider.LoadFromZip(templateStream); },
						string.Format(CultureInfo.InvariantCulture, localizationProvider.GetTranslation("DribLoadFromDibService"), "..."),
						localizationProvider.GetTranslation("DribWizardLoadDescription"),
						showCancelButton: false);

				// A null or empty list counts as a failure, so a successful Result always holds at
				// least one configuration.
				if (configurations == null || configurations.Count == 0)
				{
					return Result.Fail(string.Format(CultureInfo.InvariantCulture, localizationProvider.GetTranslation("DribSpecificationCannotBeLoaded"), "..."));
				}
				return Result.Ok(configurations);

			}
			catch (TaskCanceledException)
			{
				// Also catches cancellation raised while parsing, which the inner handler does not
				// cover.
				return Result.Fail(localizationProvider.GetTranslation("DribWizardLoadOperationCanceled"));
			}
			catch (Exception e)
			{
				// Only unexpected errors are logged; cancellations return without logging.
				logger.Error(e.ToString());
				return Result.Fail(string.Format(CultureInfo.InvariantCulture, localizationProvider.GetTranslation("DribSpecificationCannotBeLoaded"), "..."));
			}

		}


		/// <summary>
		/// Disposes just the REST connector and the configuration provider, casting each to
		/// IDisposable. The other injected dependencies are left to their owner.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// The null checks, together with clearing the fields and setting the disposed
					// flag, make repeated Dispose calls harmless.
					if (wizardConfigurationProvider != null)
					{
						((IDisposable)wizardConfigurationProvider).Dispose();
					}
					wizardConfigurationProvider = null;

					if (dibRestConnector != null)
					{
						((IDisposable)dibRestConnector).Dispose();
					}
					dibRestConnector = null;
				}

				this.disposed = true;
			}
		}
	}
}
