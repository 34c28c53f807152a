/*
 * Assigns the dongle ids reported by connected channels to the configurations of a project with a
 * single drive package. AssignDongles first strips dongle ids from configurations that have no
 * software package id. It stops early when the number of boards with ids differs from the
 * package's drive count. When the project already has different ids, it asks the user to confirm
 * before going on. It then writes the joined ids and OPC addresses into every configuration that
 * has a package id, marks items for re-download when existing ids are replaced, and publishes
 * DongleIdSetEvent. CanAssign restricts the strategy to projects with exactly one configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    public class SingleDrivePackageDonlgeIdAssignmentStrategy : IDongleIdAssignmentStrategy
    {
        private readonly IDSLoggerManager r_loggerManager;
        private readonly IUIService r_uiService;

        private readonly DongleIdSetEvent r_dongleIdSetEvent;

        public SingleDrivePackageDonlgeIdAssignmentStrategy(DongleIdSetEvent dongleIdSetEvent, IUIService UiService, IDSLoggerManager loggerManager)
        {
            r_uiService = UiService;
            r_dongleIdSetEvent = dongleIdSetEvent;
            r_loggerManager = loggerManager;
        }

        /// <summary>
        /// Returns true when dongles assigned properly.
        /// Returns false when the user declines to update the dongle ids of the project.
        /// </summary>
        public bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService)
        {
            // Configuration key whose entry is removed from every configuration once the user
            // accepts the update.
            const string SoftwareCompatibilityVerificationSettingKey = "AskInformationForCompatibilityCheck";

            var dongleAssigned = false;
            var newDongleIds = new List<string>();

            // need to clone the existing list in order to be able to enumerate configurations & modify them (by assigning the dongle id)
            var allCurrentConfigurations = configurationManager.GetAll().ToList();

            // Filled in nowhere below; only shouldUpdateDongleIdOfPackages changes, set by the
            // user's answer.
            var currentDongleIdsInProject = new List<string>();
            var shouldUpdateDongleIdOfPackages = true;

            // One entry per channel with a non-empty id, duplicates included, so the count below
            // is per channel rather than per distinct id.
            ICollection<string> connectedBoardDongleIds = GetDongleIdsOfConnectedChannels(channels);

            //if a configuration has no software package id, remove its dongle id
            foreach(var configuration in configurationManager.GetAll())
            {
                var dongleIdConfigurationItem = configuration[ProjectManagementFileProvider.c_dongleIdConfigurationKey];
                if(configuration[ProjectManagementFileProvider.c_softwarePackageIdConfigurationKey] == null &&
                    dongleIdConfigurationItem != null)
                {
                    // This removal happens before any early return, so it persists even when the
                    // method later returns true early or false.
                    configuration.Remove(dongleIdConfigurationItem);
                }
            }

            var allCurrentDongleIds = DongleIdsExtractor.GetDonglesFromConfigs(allCurrentConfigurations);
            // Drive count is the number of software packages in the first DriveStartupPackage of
            // the current packages, and such a package is expected to exist.
            var nrOfDrives = projectManagementService.CurrentPackages.OfType<DriveStartupPackage>().FirstOrDefault().SoftwarePackages.Count();

            //return if the number of connected boards differs from the number of drives in the package
            if(connectedBoardDongleIds.Count != nrOfDrives)
            {
                // Nothing is assigned and no event is published, e.g. two boards with ids against
                // three drives returns true with ids unchanged.
                return true;
            }

            // First-time assignment, where the project has no ids yet, never prompts; only
            // replacing different existing ids does.
            var isConfirmationNeeded = IsSumOfDongleIdDifferentialVerificationConfirmationNeeded(connectedBoardDongleIds, allCurrentDongleIds);

            if(isConfirmationNeeded)
            {
                var result = r_uiService.ConfirmWarning(Translator.Translate("#LID_FRM_HDG_Warning"), Translator.Translate("#LID_MSG_WarningForNewNodeBoard"));
                shouldUpdateDongleIdOfPackages = result;
            }

            if(!shouldUpdateDongleIdOfPackages)
            {
                // False tells the caller the user declined; at this point only the stale-id
                // removal above has changed configurations.
                return false;
            }

            foreach(var configuration in configurationManager.GetAll())
            {
                var doLegacyCompatibilityCheck = configuration[SoftwareCompatibilityVerificationSettingKey];
                if(doLegacyCompatibilityCheck != null)
                {
                    configuration.Remove(doLegacyCompatibilityCheck);
                }
            }

            foreach(var configuration in allCurrentConfigurations)
            {
                // Only configurations tied to a software package receive dongle ids and OPC
                // addresses.
                if(!string.IsNullOrEmpty(configuration[ProjectManagementFileProvider.c_softwarePackageIdConfigurationKey]?.Value))
                {
                    // With no channel ids there is nothing to join, but OPC addresses are still
                    // stored below.
                    if(connectedBoardDongleIds.Any())
                    {
                        var areSumOfDongleIdsTheSame = DonglesIdsComparer.AreDongleIdsTheSame(allCurrentDongleIds, connectedBoardDongleIds, false, allCurrentConfigurations.Count, r_loggerManager);
                        // dongleAssigned marks a replacement of differing existing ids, not a
                        // first assignment, and that case also resets download state.
                        if(allCurrentDongleIds.Any() && !areSumOfDongleIdsTheSame)
                        {
                            dongleAssigned = true;
                            // need to retranslate, because it is already translated when loading project (if project language and installed language are different)
                            ResetPackagesTranslation(configuration);
                        }

                        if(!areSumOfDongleIdsTheSame)
                        {
                            // E.g. channel ids A and B become A, delimiter, B in one value;
                            // newDongleIds receives A, B and that joined string.
                            var concatenatedDongleIds = string.Join(ProjectManagementFileProvider.c_dongleIdsDelimiterChar, connectedBoardDongleIds);
                            configuration.Set(ProjectManagementFileProvider.c_dongleIdConfigurationKey, concatenatedDongleIds);
                            newDongleIds.AddRange(connectedBoardDongleIds);
                            newDongleIds.Add(concatenatedDongleIds);
                        }
                    }

                    // Every channel is stored, including channels that reported no dongle id.
                    foreach(var channel in channels)
                    {
                        var channelNumberStr = channel.ChannelNumber;
                        var nodeNumberStr = channel.NodeNumber;
                        var boardTypeStr = channel.BoardType;
                        ConfigurationHelper.StoreConfigurationOpcAddress(configuration, boardTypeStr, channelNumberStr, nodeNumberStr);
                    }

                }
            }

            // notify everyone that Dongle Ids have been set/changed on the project
            r_dongleIdSetEvent.Publish(new DongleIdSetEventArgument(newDongleIds.ToArray(), dongleAssigned));
            
            // Reached on both first assignment and replacement, after the event is published.
            return true;
        }

        public bool CanAssign(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            // Applies only to a project with exactly one configuration; zero or several
            // configurations are left to other strategies.
            return configurationManager.GetAll().Count() == 1;
        }

        /// <summary>
        /// Marks every item of the configuration as not downloaded, so a package built for the old
        /// ids is handled again.
        /// </summary>
        private static void ResetPackagesTranslation(IEnumerable<ConfigurationItem> packages)
        {
            foreach(var package in packages)
            {
                package.Downloaded = false;
                package.Status = ConfigurationItemStatus.NotDownloaded;
            }
        }

        /// <summary>
        /// No existing ids means no prompt; otherwise the user is prompted when the comparer
        /// reports the stored ids differ from the boards' ids.
        /// </summary>
        private bool IsSumOfDongleIdDifferentialVerificationConfirmationNeeded(ICollection<string> connectedBoardDongleIds, ICollection<string> currentDongleIds)
        {
            var isConfirmationNeeded = currentDongleIds.Count > 0;
            if(isConfirmationNeeded)
            {
                isConfirmationNeeded = !DonglesIdsComparer.AreDongleIdsTheSame(currentDongleIds, connectedBoardDongleIds, false, 1, r_loggerManager);
            }

            return isConfirmationNeeded;
        }
        private ICollection<string> GetDongleIdsOfConnectedChannels(IEnumerable<IChannelInfo> connectedChannels)
        {

            var uniqueDongleIdsFromChannels = new List<string>();
            // Drops null and empty ids and keeps channel order.
            var channelDongleIdsFromChannels = connectedChannels
                .Where(x => !string.IsNullOrEmpty(x.DongleId))
                .Select(x => x.DongleId);
            uniqueDongleIdsFromChannels.AddRange(channelDongleIdsFromChannels);

            ICollection<string> connectedBoardDongleIds = uniqueDongleIdsFromChannels;
            return connectedBoardDongleIds;
        }
    }
}
