/*
 * Creates and refreshes the drive-side values of parameter items shown for a wizard step.
 * GetStepParameters turns step items into ParameterItem objects, skipping pinned addresses. For
 * each item it looks up the channel from the step configuration and the connector's channel list.
 * Items on a disconnected channel are marked as not existing, and items with no value get a NaN
 * placeholder. The update methods later read values from the connector item by item, checking the
 * cancellation token between reads. A failed read leaves the item at NaN with NotExist cleared, so
 * one bad parameter does not stop the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.Views.ActualParameters
{
    public class ParameterItemUpdater : IParameterItemUpdater
    {
        private readonly IDriveConnectivityService _driveConnector;

        private readonly IDSLoggerManager _loggerManager;

        public ParameterItemUpdater(IDriveConnectivityService driveConnector, IDSLoggerManager loggerManager)
        {
            _driveConnector = driveConnector;
            _loggerManager = loggerManager;
        }

        public virtual IEnumerable<BaseParameterItem> GetStepParameters(IEnumerable<StepParameterItem> stepItems, IWizardStep step,  Dictionary<ParameterAddress, BaseParameterItem> pinnedItems)
        {
            // The query is deferred, so items are built each time the result is enumerated.
            // Enumerating it twice yields fresh ParameterItem objects. Pinned addresses are left
            // out so their existing instances stay in use.
            return stepItems.Where(el => !pinnedItems.Keys.Contains(el.Address)).Select(item =>
            {
                // A display name selects the address-based constructor; otherwise the item is
                // built from the step item's Parameter.
                var parameterItem = item.DisplayName != null
                        ? new ParameterItem(item.Address, item.DisplayName, item.ComponentIsReadonly, _loggerManager)
                        : new ParameterItem(item.Parameter, item.ComponentIsReadonly, _loggerManager);

                var channelInfo = GetChannelInformation(step, item.RawAddress);
                // Board is filled only for named items whose channel could be resolved.
                if (item.DisplayName != null && channelInfo != null)
                {
                    parameterItem.Board = channelInfo.Name;
                }
                parameterItem.RawAddress = item.RawAddress;

                // A disconnected channel gives NaN with NotExist true. Otherwise only a missing
                // value is filled with NaN, and NotExist is left false.
                if (channelInfo != null && channelInfo.ChannelStatus == ChannelStatus.Disconnected)
                {
                    MarkOffLineParameterItemNotExist(parameterItem);
                }
                else if (parameterItem.DriveValue == null)
                {
                    SetDriveValue(parameterItem, null);
                }

                return parameterItem;
            });
        }

        /// <summary>
        /// A null value becomes NaN. Both paths clear NotExist, which separates an unknown value
        /// from a parameter marked missing on a disconnected channel.
        /// </summary>
        public virtual void SetDriveValue(BaseParameterItem parameter, FormattedValue value)
        {
            if (parameter == null)
            {
                return;
            }

            if (value != null)
            {
                parameter.DriveValue = value;
            }
            else
            {
                parameter.DriveValue = FormattedValue.NaN;
            }
            parameter.NotExist = false;
        }

        public virtual void UpdateOfflineItemsValues(IEnumerable<BaseParameterItem> list, IChannelInfo channel, CancellationToken cancellationToken)
        {
            // Keeps offline items with an address on this channel's board. ToList fixes the set
            // before any values are changed.
            List<BaseParameterItem> initialList = list
               .Where(x => !x.IsOnline &&
                        x.Address != null &&
                        x.Address.BoardIdentyfier == channel.ToBoardIdentifier()).ToList();

            if(channel.ChannelStatus == ChannelStatus.Disconnected)
            {
                foreach (BaseParameterItem item in initialList)
                {
                    MarkOffLineParameterItemNotExist(item);
                }
            }
            else
            {
                // Reads values only and leaves parameter names and metadata untouched.
                UpdateUnknownDriveValues(initialList, false, cancellationToken);
            }

            // Throws OperationCanceledException if cancellation was requested while the
            // disconnected branch ran or after the last read.
            if (cancellationToken.IsCancellationRequested)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        public virtual void UpdateUnknownDriveValues(IEnumerable<BaseParameterItem> items, bool updateParametersName, CancellationToken cancellationToken)
        {
            if (items == null)
            {
                return;
            }

            // Cancellation is checked after each item, so the read in progress always finishes
            // before the throw.
            foreach (BaseParameterItem item in items)
            {
                UpdateUnknownDriveValue(item, updateParametersName);
                if (cancellationToken.IsCancellationRequested)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
        }

        public virtual void UpdateValue(BaseParameterItem parameter, IWizardStep step, FormattedValue value)
        {
            // A null value means no reading arrived. It becomes NaN only when the channel is known
            // to be disconnected. For example, null on a connected channel reaches SetDriveValue
            // as NaN with NotExist false, while null on a disconnected channel is marked as not
            // existing.
            if (value == null)
            {
                IChannelInfo channel = GetChannelInformation(step, parameter.Address);

                if (channel != null && channel.ChannelStatus == ChannelStatus.Disconnected)
                {
                    value = FormattedValue.NaN;
                }
            }

            if (value == FormattedValue.NaN)
            {
                MarkOffLineParameterItemNotExist(parameter);
                return;
            }

            SetDriveValue(parameter, value);
        }

        /// <summary>
        /// Returns null at the first missing link, whether that is the address, step,
        /// configuration, channel/node pair, connector or channel list.
        /// </summary>
        private IChannelInfo GetChannelInformation(IWizardStep step, ParameterAddress parameterAddress)
        {
            if (parameterAddress == null)
            {
                return null;
            }

            if (step == null || step.Configuration == null)
            {
                return null;
            }

            var channelAndNode = ConfigurationHelper.GetChannelAndNodeNumber(step.Configuration, parameterAddress.BoardIdentyfier);

            if (channelAndNode == null)
            {
                return null;
            }

            if (_driveConnector == null)
            {
                return null;
            }

            if (_driveConnector.Channels == null)
            {
                return null;
            }

            // Both channel number and node number from the configuration pair must match.
            return _driveConnector.Channels.FirstOrDefault(c => c.ChannelNumber == channelAndNode.Item1 && c.NodeNumber == channelAndNode.Item2);
        }

        /// <summary>
        /// NaN plus NotExist true marks a parameter that cannot be reached on its board.
        /// </summary>
        private void MarkOffLineParameterItemNotExist(BaseParameterItem parameter)
        {
            if (parameter != null)
            {
                parameter.DriveValue = FormattedValue.NaN;
                parameter.NotExist = true;
            }
        }

        private void UpdateUnknownDriveValue(BaseParameterItem item, bool updateParametersName)
        {
            try
            {
                FormattedValue formattedValue = null;
                // In name-update mode the full parameter is fetched, so the item's metadata and
                // value refresh together. A null parameter leaves the value null, which
                // SetDriveValue turns into NaN.
                if (updateParametersName)
                {
                    IParameter parameter = _driveConnector.GetParameter(item.Address);
                    if (parameter != null)
                    {
                        item.UpdateParameter(parameter);
                        formattedValue = parameter.FormattedValue;
                    }
                }
                else
                {
                    formattedValue = _driveConnector.Read(item.Address);
                }
                SetDriveValue(item, formattedValue);
            }
            catch (Exception)
            {
                SetDriveValue(item, null);
            }
        }
    }
}
