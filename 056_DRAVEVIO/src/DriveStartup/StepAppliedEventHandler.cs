namespace DRAVEVIO.DriveStartup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DRAVEVIO.DriveStartup.ArgumentExceptions;
    using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
    using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api.Configuration;
    using DRAVEVIO.WizardEngine.Api.Steps;
    using global::Core.Lib.Extensions;

    /// <inheritdoc/>
    public class StepAppliedEventHandler : IStepEventHandler<StepAppliedEventArgs>, IDisposable
    {
        /// <summary>
        /// Value used when the channel name or the file name cannot be resolved
        /// </summary>
        private const string NotAvailable = "N/A";

        private IConfigurationDownloader configurationDownloader;
        private IParametersDescriptionProviderFactory parametersDescriptionProviderFactory;
        private IDSLoggerManager loggerManager;

        /// <summary>
        /// Initializes the instance of the <see cref="StepAppliedEventHandler"/>
        /// </summary>
        /// <param name="configurationDownloader">Configuration downloader instance</param>
        /// <param name="parametersDescriptionProviderFactory">Parameters Description Provider factory instance</param>
        /// <param name="loggerManager">Logger Manager instance</param>
        public StepAppliedEventHandler(IConfigurationDownloader configurationDownloader, IParametersDescriptionProviderFactory parametersDescriptionProviderFactory, IDSLoggerManager loggerManager)
        {
            // Only the downloader and the factory are checked; a null logger manager is accepted
            // here and fails later when Handle logs.
            new { configurationDownloader, parametersDescriptionProviderFactory }.CheckNotNull();
            this.loggerManager = loggerManager;
            this.parametersDescriptionProviderFactory = parametersDescriptionProviderFactory;
            this.configurationDownloader = configurationDownloader;
        }

        /// <summary>
        /// Handles the event StepApplied
        /// </summary>
        /// <param name="sender">Object invoking the event</param>
        /// <param name="args">Event args</param>
        public void Handle(object sender, StepAppliedEventArgs args)
        {
            string channelName = null;
            string type;

            // The sender must be the wizard step itself; any other sender is rejected before the
            // items are read.
            IWizardStep step = sender as IWizardStep;
            if (step == null)
            {
                throw new ArgumentException(ArgumentType.Step.AsMessage());
            }

            ICollection<ConfigurationItem> items = args.Items;

            // DefaultIfEmpty plus Single yields null when no channel item exists, but throws when
            // more than one item carries the channel name.
            channelName = items.Where(item => item.Name == ConfigurationConstants.ChannelName).Select(item => (string)item.Value)
                .DefaultIfEmpty()
                .Single();

            if (string.IsNullOrWhiteSpace(channelName))
            {
                channelName = NotAvailable;
            }

            ParameterAddressMapping mapping = ConfigurationHelper.GetMapping(items);

            string fileFullName = null;

            // Matches an address whose key or value equals the channel name. A name set to "N/A"
            // usually matches nothing. Single throws only when several entries share that key or
            // address.
            fileFullName = mapping.Addresses.Where(q => channelName == q.Key || channelName == q.Value)
                .Select(v => v.Value)
                .DefaultIfEmpty()
                .Single();

            if (string.IsNullOrWhiteSpace(fileFullName))
            {
                fileFullName = NotAvailable;
            }

            // Unlike the channel name, the file type item is required: Single throws when it is
            // missing or duplicated.
            type = (string)items
                .Single(item => item.Name == ConfigurationConstants.FileType).Value;

            IParametersDescriptionProvider provider = this.parametersDescriptionProviderFactory.Get(type);

            this.loggerManager.LogInformation(Resources.Strings.DownloadingConfiguration, step.Identyfier, channelName, fileFullName);

            // Only items owned by this step are downloaded, while the mapping is built from all
            // items of the event.
            IEnumerable<ConfigurationItem> stepItems = items.Where(item => item.Owner == step);

            DownloadOptions options = DownloadOptions.PowerUp | DownloadOptions.Recipe;

            this.configurationDownloader.Download(mapping, stepItems, options, provider);
        }

        /// <summary>
        /// Disposes the instance
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the instance
        /// </summary>
        /// <param name="disposing">Is explicit disposing</param>
        /// <remarks>Disposes Parameters Description Provider factory if one is not <see langword="null"/></remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The downloader and logger are only released, not disposed; the factory is the
                // only dependency this handler disposes.
                this.configurationDownloader = null;
                this.loggerManager = null;

                if (this.parametersDescriptionProviderFactory != null)
                {
                    this.parametersDescriptionProviderFactory.Dispose();
                    this.parametersDescriptionProviderFactory = null;
                }
            }
        }
    }
}
