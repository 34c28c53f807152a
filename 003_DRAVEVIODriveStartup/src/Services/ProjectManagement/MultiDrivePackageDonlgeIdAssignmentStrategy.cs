/*
 * Links online drive channels to project configurations through their dongle IDs. AssignDongles
 * first checks whether every channel's ID appears in some configuration and every configuration's
 * comma-separated IDs appear among the channels. If so, it only records each configuration's line
 * and OPC address. Otherwise it opens a dialog built by Factory, asks for confirmation when the
 * choices conflict with stored IDs, then writes or removes DongleId items. It announces the
 * outcome through DongleIdSetEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    public class MultiDrivePackageDonlgeIdAssignmentStrategy : IDongleIdAssignmentStrategy
    {
        /// <summary>
        /// Published once on each successful path of AssignDongles, never when the dialog is
        /// cancelled or the warning is declined.
        /// </summary>
        private readonly DongleIdSetEvent _dongleIdSetEvent;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IUIService _uiService;

        /// <summary>
        /// Must be assigned before AssignDongles reaches the dialog path, otherwise
        /// CreateAssignDongleIdsWindowView throws.
        /// </summary>
        private Func<IAssignDongleIdsWindowView> _viewFactory;

        public MultiDrivePackageDonlgeIdAssignmentStrategy(DongleIdSetEvent dongleIdSetEvent, IUIService uiService, IDSLoggerManager loggerManager)
        {
            _dongleIdSetEvent = dongleIdSetEvent;
            _uiService = uiService;
            _loggerManager = loggerManager;
        }

        public Func<IAssignDongleIdsWindowView> Factory
        {
            get => _viewFactory;
            set => _viewFactory = value;
        }

        /// <summary>
        /// Returns false only when the user cancels the dialog or rejects the inconsistency
        /// warning; in those cases no configuration is changed.
        /// </summary>
        public bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService)
        {
            // Every channel must match one of the DongleIds of some configuration; a channel whose
            // DongleId is null never matches, because configurations with a blank DongleId are
            // excluded.
            bool allChannelsConfigured = channels.All(q => configurationManager.GetAll().Any(c => c.Contains(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId) && ContainsDongleId(c.GetIfExists(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId), q.DongleId)));
            // The reverse check: every configuration must carry DongleIds that each equal a non-blank
            // channel DongleId. Both checks are needed, because one alone allows extra unmatched
            // drives on the other side.
            bool installedPackages = configurationManager.GetAll().All(c => c.Contains(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId) && !string.IsNullOrWhiteSpace(c.GetIfExists(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId)) && c.GetIfExists(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId).Split(',').All(id => channels.Any(ch => !string.IsNullOrWhiteSpace(ch.DongleId) && string.Equals(ch.DongleId, id))));

            // All dongle IDs from configurations are represented as online drives.
            if (allChannelsConfigured & installedPackages)
            {
                // Both checks passed, so every configuration's IDs each equal some channel's ID,
                // and ApplyLinesWithDongle finds a channel for each configuration that has IDs.
                ApplyLinesWithDongle(channels, configurationManager);
                // An empty ID list with false tells listeners that nothing was newly assigned and
                // the configuration is unchanged.
                _dongleIdSetEvent.Publish(new DongleIdSetEventArgument(new string[0], false));

                return true;
            }

            IAssignDongleIdsWindowView view = CreateAssignDongleIdsWindowView();

            if (!view.AssignDongles(channels, configurationManager, projectManagementService))
            {
                return false;
            }

            bool configurationModified = false;
            ICollection<AssignDongleIdWindowItem> selected = view.GetSelected();
            ICollection<AssignDongleIdWindowItem> deselected = view.GetDeselected();

            // Confirmation comes before any change, so declining leaves installed packages and
            // dongle items intact.
            if (!ConfirmIncosistenDrives(selected))
            {
                return false;
            }

            // Every configuration loses its P5PackageInstalled2 item, not only the ones the user
            // touched.
            RemoveInstalledPackages(configurationManager.GetAll());

            // StoreDongles runs before RemoveDongles, and both may set configurationModified
            // through the shared ref flag.
            List<string> dongles = StoreDongles(ref configurationModified, selected);
            RemoveDongles(ref configurationModified, deselected);

            _dongleIdSetEvent.Publish(new DongleIdSetEventArgument(dongles.ToArray(), configurationModified));

            return true;
        }

        /// <summary>
        /// True when there is at least one channel and at least one configuration; the IDs
        /// themselves are not inspected.
        /// </summary>
        public bool CanAssign(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager)
        {
            if (!channels.Any())
            {
                return false;
            }

            return configurationManager.GetAll().Any();
        }

        /// <summary>
        /// Receives the deselected items. They are grouped so each configuration is handled once
        /// however many of its items were deselected; items without a configuration are skipped.
        /// </summary>
        private static void RemoveDongles(ref bool configurationModified, IEnumerable<AssignDongleIdWindowItem> selected)
        {
            foreach (IGrouping<IConfiguration, AssignDongleIdWindowItem> chItems in selected.GroupBy(x => x.Configuration))
            {
                IConfiguration config = chItems.Key;

                if (config == null)
                {
                    continue;
                }

                ConfigurationItem item = config[DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId];

                if (item == null)
                {
                    continue;
                }

                config.Remove(item);
                configurationModified = true;
                // Dropping the dongle link marks every item of the configuration as not
                // downloaded.
                ResetConfigurationItem(config);
            }
        }

        /// <summary>
        /// The argument must enumerate ConfigurationItem objects, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        private static void ResetConfigurationItem(object config)
        {
            foreach (ConfigurationItem item in (IEnumerable<ConfigurationItem>)config)
            {
                item.Downloaded = false;
                item.Status = ConfigurationItemStatus.NotDownloaded;
            }
        }

        /// <summary>
        /// Returns without doing anything if either argument is null. Configurations with a blank
        /// DongleId are left untouched.
        /// </summary>
        private static void ApplyLinesWithDongle(IEnumerable<IChannelInfo> channels, object configurationManager)
        {
            if (configurationManager == null || channels == null)
            {
                return;
            }

            foreach (IConfiguration config in ((IConfigurationManager)configurationManager).GetAll())
            {
                string configDongleId = config.GetIfExists(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId);
                if (!string.IsNullOrWhiteSpace(configDongleId))
                {
                    // The match uses ordinal equality against each listed ID, the same as in AssignDongles.
                    IChannelInfo channel = channels.FirstOrDefault(x => ContainsDongleId(configDongleId, x.DongleId));

                    // The line name is the matched channel's Name, and the item's Owner is cleared
                    // right after Set returns it.
                    config.Set(DriveStartup.WizardEngine.P5.Base.Model.Constants.LineWithDongle, channel.Name).Owner = null;
                    ConfigurationHelper.StoreConfigurationOpcAddress(config, channel.BoardType, channel.ChannelNumber, channel.NodeNumber);
                }
            }
        }

        private static void RemoveInstalledPackages(IEnumerable<IConfiguration> configurations)
        {
            foreach (IConfiguration conf in configurations)
            {
                ConfigurationItem item = conf[DriveStartup.WizardEngine.P5.Base.Model.Constants.P5PackageInstalled2];

                if (item != null)
                {
                    conf.Remove(item);
                }
            }
        }

        /// <summary>
        /// Writes each item's chosen channel, node and board type into that item's own
        /// configuration; every item must have a SelectedItem.
        /// </summary>
        private static void StoreConfigurationOpc(IEnumerable<AssignDongleIdWindowItem> grouping)
        {
            foreach (AssignDongleIdWindowItem item in grouping)
            {
                int channelNumber = item.SelectedItem.ChannelNumber;
                int nodeNumber = item.SelectedItem.NodeNumber;
                string boardType = item.SelectedItem.BoardType;
                ConfigurationHelper.StoreConfigurationOpcAddress(item.Configuration, boardType, channelNumber, nodeNumber);
            }
        }

        /// <summary>
        /// Whitespace-only values count as present here, unlike in AssignDongles, which uses
        /// IsNullOrWhiteSpace.
        /// </summary>
        private bool HasLineWithDongleId(IConfiguration c)
        {
            return c[DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId] != null && !string.IsNullOrEmpty(c[DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId].Value);
        }

        /// <summary>
        /// Splits on commas and compares exactly, without trimming: "A1,B2" contains "B2", but "A1,
        /// B2" does not, because the piece is " B2". A blank list or a blank ID never matches.
        /// </summary>
        private static bool ContainsDongleId(string storedDongleIds, string dongleId)
        {
            return !string.IsNullOrWhiteSpace(storedDongleIds) && !string.IsNullOrWhiteSpace(dongleId) && storedDongleIds.Split(',').Contains(dongleId);
        }

        /// <summary>
        /// When nothing is inconsistent, returns true without showing a warning. Otherwise it
        /// returns the user's answer.
        /// </summary>
        private bool ConfirmIncosistenDrives(ICollection<AssignDongleIdWindowItem> selected)
        {
            bool result = true;

            if (AnyInconsistentDrives(selected))
            {
                result = _uiService.ConfirmWarning(Translator.Translate(nameof(Resources.msg_configurationIsNotConsistent)), Translator.Translate(nameof(Resources.title_configurationIsNotConsistent)));
            }

            return result;
        }

        /// <summary>
        /// True only when some selected configuration already holds a non-empty DongleId and no
        /// selected item passes IsDongleIdTheSame; a single matching item clears the warning.
        /// </summary>
        private bool AnyInconsistentDrives(ICollection<AssignDongleIdWindowItem> selected)
        {
            bool hasInconsistentDrives = selected.Select(x => x.Configuration).Any(HasLineWithDongleId);

            if (hasInconsistentDrives)
            {
                hasInconsistentDrives = !selected.Any(IsDongleIdTheSame);
            }

            return hasInconsistentDrives;
        }

        private IAssignDongleIdsWindowView CreateAssignDongleIdsWindowView()
        {
            if (Factory == null)
            {
                // No view can be built without a factory; each call creates a fresh view.
                throw new InvalidOperationException();
            }

            return Factory();
        }

        /// <summary>
        /// Returns the IDs newly written, in selection order. Configurations without a non-empty
        /// IdentificationNumber2 are skipped entirely.
        /// </summary>
        private List<string> StoreDongles(ref bool configurationModified, IEnumerable<AssignDongleIdWindowItem> selected)
        {
            List<string> dongles = new List<string>();

            foreach (IGrouping<IConfiguration, AssignDongleIdWindowItem> grouping in selected.GroupBy(x => x.Configuration))
            {
                IConfiguration config = grouping.Key;
                if (!string.IsNullOrEmpty(config[DriveStartup.WizardEngine.P5.Base.Model.Constants.IdentificationNumber2]?.Value))
                {
                    // Items with no selection or an empty ID contribute nothing, so a group may
                    // yield an empty list.
                    List<string> chosenDonglesForDrive = grouping.Where(x => x.SelectedItem != null && !string.IsNullOrEmpty(x.SelectedItem.DongleId)).Select(x => x.SelectedItem.DongleId).ToList();

                    if (chosenDonglesForDrive.Any())
                    {
                        ICollection<string> existingDongleIds = DongleIdsExtractor.GetDonglesFromConfig(config);

                        // If the comparer reports the stored and chosen IDs as the same, DongleId
                        // is left as it is and those IDs are not returned.
                        bool sameDongleIds = DonglesIdsComparer.AreDongleIdsTheSame(existingDongleIds, chosenDonglesForDrive, true, 1, _loggerManager);

                        if (!sameDongleIds)
                        {
                            // E.g. chosen ["X","Y"] is stored as "X,Y", the form ContainsDongleId
                            // later splits.
                            string dongleIds = string.Join(",", chosenDonglesForDrive);
                            config.Set(DriveStartup.WizardEngine.P5.Base.Model.Constants.DongleId, dongleIds);
                            dongles.AddRange(chosenDonglesForDrive);
                        }

                        // Assigning IDs to a drive that had none is not counted as a modification.
                        // Replacing existing IDs sets the flag and marks all items not downloaded.
                        if (existingDongleIds.Any() && !sameDongleIds)
                        {
                            configurationModified = true;
                            ResetConfigurationItem(config);
                        }
                    }

                    // OPC addresses are written even when no dongle ID was chosen for the group.
                    StoreConfigurationOpc(grouping);
                }
            }

            return dongles;
        }

        /// <summary>
        /// An empty selected ID counts as consistent. Otherwise the whole stored value is compared
        /// with the single selected ID, so a stored "A,B" against "A" is not the same, and a
        /// missing or empty stored item gives false.
        /// </summary>
        private bool IsDongleIdTheSame(AssignDongleIdWindowItem selected)
        {
            bool isDongleIdTheSame = false;

            if (string.IsNullOrEmpty(selected.SelectedItem.DongleId))
            {
                isDongleIdTheSame = true;
            }
            else
            {
                ConfigurationItem anyDongleConfig = DongleIdsExtractor.GetDongleConfigurationItem(selected.Configuration);

                if (anyDongleConfig != null && !string.IsNullOrEmpty(anyDongleConfig.Value))
                {
                    isDongleIdTheSame = string.Equals(anyDongleConfig.Value, selected.SelectedItem.DongleId);
                }
            }

            return isDongleIdTheSame;
        }
    }
}
