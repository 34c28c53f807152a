/*
 * Keeps wizard configurations in step with values written to the drive. Execute subscribes
 * OnValueWritten to ValueWrittenEvent. For each write with a non-null value, the handler picks a
 * configuration. It compares the write's OPC channel and node with the first entry of each
 * configuration's "ChannelsMapping", and falls back to the first root wizard step's configuration.
 * CheckValueMeaning then turns the "key=board" pairs of that mapping into a lookup and finds the
 * key for the write's drive board. It combines that key with the parameter group and index, and
 * overwrites the matching configuration item, marking it downloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.CommonUtils;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using JetBrains.Annotations;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class UpdateConfigurationAfterWritingTask : IStartupTask
    {
        private readonly IConfigurationManager configurationManager;
        private readonly IDriveConnectivityService driveConnectivityService;
        private readonly IEventAggregator eventAggregator;
        private readonly INavigationService navigationService;
        private readonly IComponentScopeManager<IWizardStep> stepsScopeManager;

        public UpdateConfigurationAfterWritingTask(
            [NotNull] IComponentScopeManager<IWizardStep> stepsScopeManager,
            [NotNull] IEventAggregator eventAggregator,
            [NotNull] INavigationService navigationService,
            [NotNull] IConfigurationManager configurationManager,
            [NotNull] IDriveConnectivityService driveConnectivityService)
        {
            this.stepsScopeManager = stepsScopeManager;
            this.eventAggregator = eventAggregator;
            this.navigationService = navigationService;
            this.configurationManager = configurationManager;
            this.driveConnectivityService = driveConnectivityService;
        }

        public void Execute()
        {
            // Only writes published after this subscription are seen, and each further call to
            // Execute adds another subscription.
            eventAggregator.GetEvent<ValueWrittenEvent>().Subscribe(OnValueWritten);
        }

        private static ConfigurationItem FindConfigurationItem(IConfiguration configuration, string key)
        {
            // Absent keys give null, which CheckValueMeaning treats as nothing to update.
            if (configuration.Contains(key)) return configuration[key];

            return null;
        }

        private IConfiguration GetFirstWizardConfiguration()
        {
            // With no root steps this yields null, and OnValueWritten then stops without updating
            // anything.
            var firstRootNode = navigationService.RootSteps.FirstOrDefault();
            return firstRootNode?.Configuration;
        }

        private IConfiguration GetMappedConfiguration(ReadWriteEventArgs args)
        {
            foreach (var configuration in configurationManager.GetAll())
            {
                if (!configuration.Contains("ChannelsMapping")) continue;

                // This cast runs only for configurations that contain a mapping, and it is outside
                // the try block of CheckValueMeaning.
                var opcBoardIdentyfier = (OpcBoardIdentyfier) args.OpcAddress.TypedBoardIdentyfier;

                var channelMappingString = configuration["ChannelsMapping"].Value.Split(';').FirstOrDefault();

                var regExpChannelMapping = DriveConnectivityRegexes.ProjectConfigurationRelativeChannelNodeRegex;

                // Only the first ';'-separated entry of each mapping is checked. A blank first
                // entry skips this configuration.
                if (string.IsNullOrWhiteSpace(channelMappingString)) continue;

                var matchControlStatusSetting = regExpChannelMapping.Match(channelMappingString);
                int restartControlNodeNumber;
                int restartControlChannelNumber;

                // A first entry that does not match the channel/node pattern also skips this
                // configuration.
                if (!matchControlStatusSetting.Success) continue;

                // Non-numeric captures also skip this configuration.
                if (!int.TryParse(matchControlStatusSetting.Groups["ChannelCapture"].Value, out restartControlChannelNumber)) continue;
                if (!int.TryParse(matchControlStatusSetting.Groups["NodeCapture"].Value, out restartControlNodeNumber)) continue;

                // The first configuration whose entry matches wins; for example, an entry captured
                // as channel 2, node 5 matches a write on channel 2, node 5.
                if (opcBoardIdentyfier.ChannelNumber == restartControlChannelNumber && opcBoardIdentyfier.NodeNumber == restartControlNodeNumber) return configuration;
            }

            // No configuration matched, or none had a usable mapping.
            return GetFirstWizardConfiguration();
        }

        private void OnValueWritten([NotNull] ReadWriteEventArgs args)
        {
            // Writes without a value are ignored.
            if (args.Value == null) return;

            var configuration = GetMappedConfiguration(args);
            if (configuration == null) return;
            CheckValueMeaning(args, configuration);
        }

        private void CheckValueMeaning(ReadWriteEventArgs args, IConfiguration configuration)
        {
            try
            {
                var formattedValue = (FormattedValue) args.Value;

                string mappedAddress = string.Empty;

                if (configuration.Contains("ChannelsMapping") && !string.IsNullOrWhiteSpace(configuration["ChannelsMapping"].Value))
                {
                    Dictionary<string, string> addresses = new Dictionary<string, string>();

                    // Each entry is split at '=' into key and board identifier; an entry without
                    // '=' or a repeated key throws, and the catch below then leaves the
                    // configuration unchanged.
                    configuration["ChannelsMapping"].Value.Split(';').Select(s => s.Split('=')).ForEach(s => addresses.Add(s[0], s[1]));

                    // For example, the mapping "A=X1;B=X2" with board X2 gives mappedAddress "B".
                    if (addresses.ContainsValue(((DriveAddress) args.Address).BoardIdentyfier))
                        mappedAddress = addresses.Where(q => string.Equals(q.Value, ((DriveAddress) args.Address).BoardIdentyfier)).Select(q => q.Key).FirstOrDefault();
                }

                // A board absent from the mapping, or a missing or blank mapping, means there is
                // nothing to update.
                if (string.IsNullOrWhiteSpace(mappedAddress)) return;

                // The configuration key is the unified form of the parameter's group and index
                // combined with the mapped key in place of the board.
                mappedAddress = new ParameterAddress(((ParameterAddress) args.Address).GroupNumber, ((ParameterAddress) args.Address).Index, mappedAddress).UnifiedForm;

                // Only items that already exist are updated; the write never creates new ones.
                ConfigurationItem configurationItem = FindConfigurationItem(configuration, mappedAddress);
                if (configurationItem == null) return;

                // The owner is saved here and restored after Set, so the item keeps the owner it
                // had before the write.
                var owner = configurationItem.Owner;
                configurationItem = configuration.Set(mappedAddress, formattedValue.Value, ConfigurationItemValueType.Default);
                configurationItem.ValueMeaning = args.ValueMeaning;
                configurationItem.Downloaded = true;
                configurationItem.Status = ConfigurationItemStatus.Downloaded;
                configurationItem.Owner = owner;
            }
            catch (Exception)
            {
            }
        }
    }
}
