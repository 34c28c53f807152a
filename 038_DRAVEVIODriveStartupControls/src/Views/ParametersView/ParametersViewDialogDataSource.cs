/*
 * Builds the rows of a parameters grid from every configuration the configuration manager returns,
 * taking a connected-device path or an offline path according to a connection flag that aggregator
 * events keep current. Each configuration item is cloned and renamed through its configuration's
 * address mapping. It is then paired with a parameter description to get a display name, a
 * formatted value and limits, and it gets a board column. The board column starts from the item's
 * parsed address, and GetBoardSelection may replace it using the owning step's parent board type
 * or a matching variants root step. Language, connection, step-applied and dongle events raise
 * DataChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Steps;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Views.ParametersView
{
    public class ParametersViewDialogDataSource : IParametersViewDialogDataSource
    {
        private readonly IConfigurationManager _configurationMngr;
        private readonly IDriveConnectivityService _driveConnectivityService;
        private readonly IDSLoggerManager _loggerManager;
        private readonly INavigationService _navigationService;
        private readonly IParametersDescriptionProviderFactory _parametersDescriptionProviderFactory;
        private readonly IProjectManagementService _projectManagement;
        /// <summary>
        /// Chooses which path GetData takes and whether board names are resolved with channel
        /// details. It is set from the connectivity service at construction and afterwards written
        /// only by ConnectionChanged.
        /// </summary>
        private bool _isConnectedToDevice;

        public ParametersViewDialogDataSource(IEventAggregator eventAggregator,
            IConfigurationManager configurationMngr,
            IParametersDescriptionProviderFactory parametersDescriptionProviderFactory,
            IDriveConnectivityService driveConnectivityService, IProjectManagementService projectManagement, INavigationService navigationService, IDSLoggerManager loggerManager)
        {
            _configurationMngr = configurationMngr;
            _parametersDescriptionProviderFactory = parametersDescriptionProviderFactory;
            _driveConnectivityService = driveConnectivityService;
            _navigationService = navigationService;
            _projectManagement = projectManagement;
            _loggerManager = loggerManager;

            // Every subscription asks for ThreadOption.UIThread, so DataChanged is raised on the
            // UI thread and the connection flag is updated there.
            eventAggregator.GetEvent<DriveDefaultLanguageChangedEvent>().Subscribe(driveLanguageChangedEventArguments => OnDataChanged(), ThreadOption.UIThread);

            eventAggregator.GetEvent<DeviceConnectedEvent>().Subscribe(ConnectionChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(ConnectionChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<StepAppliedEvent>().Subscribe(StepApplied, ThreadOption.UIThread);

            //Used to update the Connected value on Grid
            _isConnectedToDevice = _driveConnectivityService.IsConnectedToDevice;
            eventAggregator.GetEvent<DongleIdSetEvent>().Subscribe(DongleIdSet, ThreadOption.UIThread);

        }

        /// <summary>
        /// The empty delegate means OnDataChanged can invoke the event without a null check, even
        /// when nobody has subscribed.
        /// </summary>
        public virtual event EventHandler DataChanged = delegate { };


        /// <summary>
        /// Builds a new list on every call from the current configurations, so callers get a
        /// snapshot rather than a live view.
        /// </summary>
        public virtual IEnumerable<ParametersViewGridItem> GetData()
        {
            if (_isConnectedToDevice)
            {
                return GetDataFromConnectedDevice();
            }

            return GetDataFromOfflineConfiguration();
        }

        /// <summary>
        /// Returns the board identifier of an item whose name parses as a ParameterAddress and has
        /// a non-blank identifier. Otherwise it returns an empty string, which the board logic
        /// treats as no board found.
        /// </summary>
        private static string GetBoardName(ConfigurationItem configurationItem)
        {
            ParameterAddress parameterAddress;
            if (ParameterAddress.TryParse(configurationItem.Name, out parameterAddress)
                && !string.IsNullOrWhiteSpace(parameterAddress.BoardIdentyfier))
            {
                return parameterAddress.BoardIdentyfier;
            }

            return string.Empty;
        }

        private void OnDataChanged()
        {
            DataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The flag is always updated. DataChanged is suppressed only when a device connects while
        /// a project is present, while a disconnect or a connect without a project refreshes the
        /// grid.
        /// </summary>
        private void ConnectionChanged(ConnectionStatus connectionStatus)
        {
            _isConnectedToDevice = connectionStatus.IsConnected;

            if (connectionStatus.IsConnected && _projectManagement.IsProjectPresent)
            {
                return;
            }

            OnDataChanged();
        }

        /// <summary>
        /// The description and value come from the original item, so the provider is queried by the
        /// unmapped name. Address, Downloaded and RelatedStep come from the clone that carries the
        /// mapped name. A null Owner gives an empty RelatedStep and a null RelatedStepObj.
        /// </summary>
        private ParametersViewGridItem CreateParameterViewGridItem(
            ConfigurationItem configurationItem,
            ConfigurationItem originalConfigurationItem, IParametersDescriptionProvider descriptionProvider)
        {
            var pd = GetParameterDescription(originalConfigurationItem, descriptionProvider);

            ParametersViewGridItem item = new ParametersViewGridItem();
            item.Address = configurationItem.Name;
            item.Name = pd.Description;
            item.Downloaded = configurationItem.Downloaded ? Properties.Resources.Ok : Properties.Resources.Empty;
            item.Value = GetConfigurationItemValue(originalConfigurationItem, pd);
            item.Min = pd.Min;
            item.Max = pd.Max;
            item.RelatedStep = (configurationItem.Owner == null) ? string.Empty : configurationItem.Owner.TranslatedDisplayName;
            item.RelatedStepObj = configurationItem.Owner;
            return item;
        }

        private void DongleIdSet(DongleIdSetEventArgument argument)
        {
            OnDataChanged();
        }

        private void StepApplied(IWizardStep step)
        {
            OnDataChanged();
        }

        /// <summary>
        /// A unit takes precedence: the raw Value is formatted together with the unit. Without a
        /// unit, ValueMeaning is used when it is non-empty, and the raw Value otherwise. A bound
        /// component can then override any of these results.
        /// </summary>
        private string GetConfigurationItemValue(ConfigurationItem configurationItem, ParameterDescription parameterDescription)
        {
            string value;
            if (!string.IsNullOrEmpty(parameterDescription.Unit))
            {
                value = string.Format(Strings.EnumerationBuildFormat, configurationItem.Value, parameterDescription.Unit);
            }
            else if (string.IsNullOrEmpty(configurationItem.ValueMeaning))
            {
                value = configurationItem.Value;
            }
            else
            {
                value = configurationItem.ValueMeaning;
            }

            if (configurationItem.Owner == null)
            {
                return value;
            }

            // Searches the owner's child components and all their descendants for one whose
            // DataBinding equals the item name. The second query repeats the same traversal and
            // takes the first match in that order.
            var hasBoundComponent = (from wizardComponent in configurationItem.Owner.ChildComponents.SelectMany(q => q.ComponentDescendantsAndSelf())
                                     where string.Equals(wizardComponent.DataBinding, configurationItem.Name)
                                     select wizardComponent).Any();
            if (!hasBoundComponent)
            {
                return value;
            }

            var boundComponent = (from wizardComponent in configurationItem.Owner.ChildComponents.SelectMany(q => q.ComponentDescendantsAndSelf())
                                  where string.Equals(wizardComponent.DataBinding, configurationItem.Name)
                                  select wizardComponent).FirstOrDefault();
            // The bound component's translated meaning of the raw value wins only when that
            // component has a ConfigurationItem and the translation is not blank. Otherwise the
            // value chosen above is kept.
            if (boundComponent != null && boundComponent.ConfigurationItem != null)
            {
                var itemValue = boundComponent.TranslatedValueMeaningBuilder(configurationItem.Value);

                if (!string.IsNullOrWhiteSpace(itemValue))
                {
                    return itemValue;
                }
            }

            return value;
        }

        /// <summary>
        /// When the configuration has no DriveAddressIdentifier entry, the passed value (the drive
        /// type from the two-argument overload) is returned. Otherwise a blank board gives an empty
        /// string, and a board with no matching channel is returned alone. For example, board "B"
        /// with no channel match returns "B", and with a match it is combined with the channel name
        /// through DrivePVMFormat.
        /// </summary>
        private string GetDrivePVM(IConfiguration config, ConfigurationItem boardConfigItem, string value)
        {
            if (config["DriveAddressIdentifier"] == null)
            {
                return value;
            }

            var boardValue = GetBoardName(boardConfigItem);

            if (string.IsNullOrWhiteSpace(boardValue))
            {
                return string.Empty;
            }

            var actualChannelInfo = GetActualChannelInfo(config, boardValue);
            return actualChannelInfo == null ? boardValue : string.Format(Strings.DrivePVMFormat, boardValue, actualChannelInfo.Name);
        }

        /// <summary>
        /// Never returns null, so CreateParameterViewGridItem can read Description, Min and Max
        /// without checks. Empty is returned when there is no provider, when the item is not a
        /// parameter, or when the provider returns null.
        /// </summary>
        private ParameterDescription GetParameterDescription(ConfigurationItem configurationItem, IParametersDescriptionProvider descriptionProvider)
        {
            if (descriptionProvider == null)
            {
                return ParameterDescription.Empty;
            }

            var paramDescr = configurationItem.IsParameter() ? descriptionProvider.GetAll(configurationItem.Name) : ParameterDescription.Empty;

            return paramDescr ?? ParameterDescription.Empty;
        }

        /// <summary>
        /// Looks for a root step that belongs to the same configuration Identyfier and whose
        /// runtime type name matches exactly. When none exists, boardType is returned unchanged.
        /// </summary>
        private string GetStepString(IConfiguration configuration, ConfigurationItem configurationItem, string boardType)
        {
            var step = _navigationService.RootSteps.Where(x => x.Configuration.Identyfier == configuration.Identyfier
                                                               && x.GetType().ToString() == @"DRAVEVIO.DriveStartup.ControlPanelWizard.Steps.VariantsStep").FirstOrDefault();
            if (step == null)
            {
                return boardType;
            }

            // Overwrites the name of the passed item with the step's board type plus "Depr0", so
            // that GetBoardName parses this synthetic name. Callers pass a clone, so the stored
            // configuration item is not renamed.
            configurationItem.Name = ((IDriveWizardStepConfig)step.Config).BoardType + "Depr0";

            if (_isConnectedToDevice)
            {
                return GetDrivePVM(configuration, configurationItem);
            }

            return GetDrive(configuration, configurationItem);
        }

        /// <summary>
        /// The helper yields a channel and node number pair, or null. The first connectivity
        /// channel matching both numbers is returned, or null if there is none.
        /// </summary>
        private IChannelInfo GetActualChannelInfo(IConfiguration node, string channel)
        {
            var channelAndNode = ConfigurationHelper.GetChannelAndNodeNumber(node, channel);
            if (channelAndNode == null)
            {
                return null;
            }

            return _driveConnectivityService.Channels.FirstOrDefault(c => c.ChannelNumber == channelAndNode.Item1 &&
                                                                            c.NodeNumber == channelAndNode.Item2);
        }

        /// <summary>
        /// The Identyfier lookup uses Single and sits outside the per-item try. It throws unless
        /// exactly one such item exists, and that exception leaves GetData instead of being logged.
        /// </summary>
        private IEnumerable<ParametersViewGridItem> GetDataFromConnectedDevice()
        {
            List<ParametersViewGridItem> result = new List<ParametersViewGridItem>();

            foreach (IConfiguration configItem in _configurationMngr.GetAll())
            {
                ParameterAddressMapping mapping = ConfigurationHelper.GetMapping(configItem);
                string driveIdentifier = configItem.Single(x => x.Name == "Identyfier").Value;
                var paramaterDescProvider = _parametersDescriptionProviderFactory.Get(driveIdentifier);

                // clone the item list to prevent the changes the iteration
                foreach (var item in configItem.ToList())
                {
                    // A failure on one item is logged and that row is skipped. The remaining items
                    // and configurations are still processed.
                    try
                    {
                        // The clone takes the mapped name, so the stored item keeps its original
                        // name.
                        var newConfigItem = (ConfigurationItem)item.Clone();
                        newConfigItem.Name = mapping.Change(item.Name);

                        ParametersViewGridItem viewGridItem = CreateParameterViewGridItem(newConfigItem, item, paramaterDescProvider);
                        // Configurations that contain DriveAddressIdentifier get the channel-aware
                        // board text, and the others get the plain board identifier.
                        // GetBoardSelection may then replace either result.
                        viewGridItem.Board = configItem.Contains("DriveAddressIdentifier")
                            ? GetDrivePVM(configItem, item)
                            : GetDrive(configItem, item);
                        viewGridItem.Board = GetBoardSelection(configItem, item, viewGridItem);

                        result.Add(viewGridItem);
                    }
                    catch (Exception ex)
                    {
                        _loggerManager.LogError(ex, Strings.ViewParser_GetData_Failed_create_configuration_item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the connected path except that the board always comes from GetDrive, so no
        /// channel names appear offline.
        /// </summary>
        private IEnumerable<ParametersViewGridItem> GetDataFromOfflineConfiguration()
        {
            List<ParametersViewGridItem> result = new List<ParametersViewGridItem>();

            foreach (IConfiguration configItem in _configurationMngr.GetAll())
            {
                ParameterAddressMapping mapping = ConfigurationHelper.GetMapping(configItem);
                string driveIdentifier = configItem.Single(x => x.Name == "Identyfier").Value;
                var paramaterDescProvider = _parametersDescriptionProviderFactory.Get(driveIdentifier);

                // clone the item list to prevent the changes the iteration
                foreach (var item in configItem.ToList())
                {
                    try
                    {
                        var newConfigItem = (ConfigurationItem)item.Clone();
                        newConfigItem.Name = mapping.Change(item.Name);

                        ParametersViewGridItem viewGridItem = CreateParameterViewGridItem(newConfigItem, item, paramaterDescProvider);
                        viewGridItem.Board = GetDrive(configItem, item);
                        viewGridItem.Board = GetBoardSelection(configItem, item, viewGridItem);

                        result.Add(viewGridItem);
                    }
                    catch (Exception ex)
                    {
                        _loggerManager.LogError(ex, Strings.ViewParser_GetData_Failed_create_configuration_item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The node is ignored, and the board comes only from the item's own name.
        /// </summary>
        private string GetDrive(IConfiguration node, ConfigurationItem item)
        {
            return GetBoardName(item);
        }

        /// <summary>
        /// The DriveType value becomes the fallback board, and it is an empty string when that
        /// entry or its value is missing.
        /// </summary>
        private string GetDrivePVM(IConfiguration node, ConfigurationItem item)
        {
            var driveTypeItem = node["DriveType"];
            var boardValue = (driveTypeItem == null ? null : driveTypeItem.Value) ?? string.Empty;

            return GetDrivePVM(node, item, boardValue);
        }

        /// <summary>
        /// Keeps the current board when it is non-empty and differs from the DriveType value. For
        /// example, with DriveType "D", the board "X" is kept, while "D" or an empty board falls
        /// through. When there is no DriveType entry, the comparison is against null, so any
        /// non-empty board is kept.
        /// </summary>
        private string GetBoardSelection(IConfiguration configuration, ConfigurationItem item, ParametersViewGridItem viewGridItem)
        {
            string boardSelection = viewGridItem.Board;

            if (!string.Equals(boardSelection, configuration[@"DriveType"] == null ? null : configuration[@"DriveType"].Value) && !string.IsNullOrEmpty(boardSelection))
            {
                return boardSelection;
            }

            ParameterAddress parameterAddress;
            // A non-empty board that equals the drive type is still kept when the row's mapped
            // address parses as a ParameterAddress.
            if (ParameterAddress.TryParse(viewGridItem.Address, out parameterAddress) && !string.IsNullOrEmpty(boardSelection))
            {
                return boardSelection;
            }

            // Cloned because the name is overwritten below or in GetStepString.
            var variantConfigItem = (ConfigurationItem)item.Clone();
            if (viewGridItem.RelatedStepObj == null)
            {
                return GetStepString(configuration, variantConfigItem, boardSelection);
            }

            // Without an owning step, or when the owner has no parent board type, resolution falls
            // back to the variants root step.
            string parentBoardType = _navigationService.GetParentBoardType(viewGridItem.RelatedStepObj);
            if (string.IsNullOrEmpty(parentBoardType))
            {
                return GetStepString(configuration, variantConfigItem, boardSelection);
            }

            // Uses the same "Depr0" suffix as GetStepString, and the resolution then follows the
            // current connection state.
            variantConfigItem.Name = parentBoardType + "Depr0";

            if (_isConnectedToDevice)
            {
                return GetDrivePVM(configuration, variantConfigItem);
            }

            return GetDrive(configuration, variantConfigItem);
        }
    }
}
