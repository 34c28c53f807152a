/*
 * Handles a wizard step's applied event by reading the channel and target ID from the event items,
 * resolving the channel to an address through the items' mapping, logging the download, and
 * passing only the step's own items to the configuration downloader. The parameter description
 * provider used for the download is picked per target ID. Dispose clears the held dependencies and
 * disposes the factory when it is disposable.
 */
using System;
using System.Linq;
using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using IStepEventHandler = DRAVEVIO.WizardEngine.Api.Steps.IStepEventHandler<DRAVEVIO.WizardEngine.Api.Steps.StepAppliedEventArgs>;

namespace DRAVEVIO.WizardEngine.Steps
{
  public class StepAppliedEventHandler : IStepEventHandler, IDisposable
  {
    private const string UnknownValue = "N/A";

    public StepAppliedEventHandler(IConfigurationDownloader configurationDownloader, IParametersDescriptionProviderFactory parametersDescriptionProviderFactory, IDSLoggerManager loggerManager)
    {
      new { configurationDownloader, parametersDescriptionProviderFactory }.CheckNotNull();
      this.loggerManager = loggerManager;
      this.configurationDownloader = configurationDownloader;
      this.parametersDescriptionProviderFactory = parametersDescriptionProviderFactory;
    }

    public void Handle(object sender, StepAppliedEventArgs args)
    {
      // The sender must be the applied step itself, since its identifier is logged and its
      // reference selects the items to download; any other sender throws ArgumentException.
      var step = sender as IWizardStep;
      if (step == null)
      {
        throw new ArgumentException("Sender has to be a step");
      }

      var items = args.Items;

      // A missing CHANNEL_NR item yields null through DefaultIfEmpty, which then falls back to
      // N/A; two such items make Single throw.
      var channelName = items
        .Where(item => item.Name == "CHANNEL_NR")
        .Select(item => (string)item.Value)
        .DefaultIfEmpty(null)
        .Single();

      if (string.IsNullOrWhiteSpace(channelName))
      {
        channelName = UnknownValue;
      }

      var mapping = ConfigurationHelper.GetMapping(items);

      // Matching is exact against the key or the address, so Single() throws only when several
      // entries share that key or address.
      var address = mapping.Addresses
        .Where(q => channelName == q.Key || channelName == q.Value)
        .Select(v => v.Value)
        .DefaultIfEmpty(null)
        .Single();

      // When no mapping entry matches, including when the channel fell back to N/A, the address
      // becomes N/A too, so the log message always has a value.
      if (string.IsNullOrWhiteSpace(address))
      {
        address = UnknownValue;
      }

      // Exactly one ID item is required: Single throws when it is missing or repeated.
      var target = (string)items
        .Single(item => item.Name == "ID")
        .Value;

      var parametersDescriptionProvider = this.parametersDescriptionProviderFactory.Get(target);

      this.loggerManager.LogInformation("Downloading configuration of step {0} on channel {1} to {2}.",
        step.Identyfier, channelName, address);

      // The mapping is built from all items, but only items owned by this exact step instance are
      // downloaded.
      var stepItems = items.Where(item => ReferenceEquals(item.Owner, step));
      var downloadOptions = DownloadOptions.DownloadChangedParameters | DownloadOptions.DownloadSkippedParameters;

      this.configurationDownloader.Download(mapping, stepItems, downloadOptions, parametersDescriptionProvider);
    }

    /// <inheritdoc />
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.configurationDownloader = null;
        this.loggerManager = null;
        // The downloader and logger are only released, while the factory is also disposed when it
        // implements IDisposable.
        if (this.parametersDescriptionProviderFactory != null)
        {
          (this.parametersDescriptionProviderFactory as IDisposable)?.Dispose();
          this.parametersDescriptionProviderFactory = null;
        }
      }
    }

    private IConfigurationDownloader configurationDownloader;
    private IDSLoggerManager loggerManager;
    private IParametersDescriptionProviderFactory parametersDescriptionProviderFactory;
  }
}
