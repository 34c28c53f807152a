/*
 * Keeps a tool-strip panel of status icons in step with a drive connectivity service. Connect
 * resolves the service and parameter container from the wizard context, builds the icons once
 * through CheckConnection, then subscribes to channel and device events, and Disconnect detaches
 * those handlers. With MergeSameStatuses off, each channel gets its own icon named after the
 * channel, and later events update that icon in place. With it on, channels are grouped in
 * internalStatuses by masked status, and the panel is rebuilt with one icon per group. Handlers
 * move to the panel's UI thread through BeginInvoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Implements the drive status indicator.
    /// </summary>
    public partial class DriveStatusIndicator : ToolStripControlHost, IWizardConnectable
    {
        /// <summary>
        /// Connects step to the drive and device connection status events.
        /// </summary>
        /// <param name="context"></param>
        public virtual void Connect(IWizardContext context)
        {
            // Connect must run before Disconnect or any handler, because driveService and
            // driveParametersContainer are assigned here.
            driveService = context.Resolve<IDriveConnectivityService>();
            driveParametersContainer = context.Resolve<DriveParametersContainer>();
            statusTranslator = new ChannelStatusTranslator(driveParametersContainer);
            // Builds the icons from the current state before the handlers are attached. After
            // that, changes arrive only through the two events.
            CheckConnection();
            // The following cast needs the drive service to also implement
            // IDeviceConnectivityService, otherwise it throws InvalidCastException.
            driveService.ChannelStatusChanged += DriveStateChanged;
            ((IDeviceConnectivityService)driveService).ConnectionStatusChanged += DeviceStateChanged;
        }

        /// <summary>
        /// Disconnects step to the drive and device connection status events.
        /// </summary>
        public virtual void Disconnect()
        {
            // Removes the same two handlers that Connect added, so it needs driveService to be set
            // by an earlier Connect.
            driveService.ChannelStatusChanged -= DriveStateChanged;
            ((IDeviceConnectivityService)driveService).ConnectionStatusChanged -= DeviceStateChanged;
        }

        /// <summary>
        /// Groups together drive connections with the same priority status.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool MergeSameStatuses
        {
            set
            {
                // Only stores the flag and does not rebuild existing icons. DriveStateChanged
                // reads it on the next event, and CheckConnection reads it on the next check.
                mergeSameStatuses = value;
            }
            get
            {
                return mergeSameStatuses;
            }
        }

        /// <summary>
        /// Looks up for the current device state and recreates appropriate icons.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        protected virtual void CheckConnection()
        {
            // Serialises calls to CheckConnection; DriveStateChanged and EraseStatusesView do not
            // take this lock.
            lock (this)
            {
                // Empties both the grouping dictionary and the panel, so every check starts from
                // nothing.
                ClearInternalChannels();

                PictureBox icon = null;

                // Checks run in order: server link, then device link, then channels. Either
                // failure shows a single placeholder icon and no channel icons.
                if (!driveService.IsConnectedToServer)
                {
                    icon = new PictureBox();
                    icon.Image = Properties.Resources.NoConnection;
                    toolTip.SetToolTip(icon, Translator.Translate("IDS_NO_CONNECTION"));
                }
                else if (!((IDeviceConnectivityService)driveService).IsConnectedToDevice)
                {
                    icon = new PictureBox();
                    icon.Image = Properties.Resources.NoDrive;
                    toolTip.SetToolTip(icon, Translator.Translate("IDS_NOT_CONNECTED_TO_DRIVE_MODULE"));
                }
                else
                {
                    foreach (var channel in driveService.Channels)
                    {
                        // for cases when not all boards in the drive has correct platform level
                        // and fallback to old values has been requested
                        // drive channel should know it's own board type despite channel platform level
                        // so for that wee need to request a particular parameter set, not drive's state
                        int itemKey = GetMask(channel.Status, channel);

                        // In merge mode each channel is appended to the list for its masked
                        // status. For example, two channels whose status ANDed with the mask both
                        // give 4 share one list and so one icon.
                        if (MergeSameStatuses)
                        {
                            if (!internalStatuses.ContainsKey(itemKey))
                            {
                                internalStatuses.Add(itemKey, new List<IChannelInfo>());
                            }

                            // EraseStatusesView is called once per channel, so the panel is
                            // rebuilt after every addition, and the last call shows all groups.
                            internalStatuses[itemKey].Add(channel);

                            // add icons for all drive modules on the drive
                            EraseStatusesView();
                        }
                        else
                        {
                            // The icon is named after the channel so that DriveStateChanged can
                            // find it later through Controls[channel.Name].
                            PictureBox channelIcon = GetSummaryIcon(channel);
                            channelIcon.Name = channel.Name;
                            statusFlowLayoutPanel.Controls.Add(channelIcon);
                        }
                    }
                }

                // Only the two failure branches set icon; its size is taken from the image.
                if (icon != null)
                {
                    icon.Size = icon.Image.Size;
                    statusFlowLayoutPanel.Controls.Add(icon);
                }
            }
        }

        private void ClearInternalChannels()
        {
            internalStatuses.Clear();
            statusFlowLayoutPanel.Controls.Clear();
        }

        private int GetStatusMask(IChannelInfo channel)
        {
            // ORs the four masks of the parameter set for the channel's board platform, so any
            // other status bits are dropped. For example, masks 1, 2, 4 and 8 give 15, and GetMask
            // of status 37 then gives 5.
            return 0 |
                   driveParametersContainer[channel.BoardPlatform].FaultMask |
                   driveParametersContainer[channel.BoardPlatform].AlarmMask |
                   driveParametersContainer[channel.BoardPlatform].RunningMask |
                   driveParametersContainer[channel.BoardPlatform].ConnectionLostMask;
        }

        private PictureBox GetSummaryIcon(params IChannelInfo[] channels)
        {
            // The image follows the first channel's ChannelStatus only. An empty array gives null
            // from FirstOrDefault, which maps to ConnectionLost.
            PictureBox icon = new PictureBox() { Image = GetChannelIcon(GetMasterChannelIcon(channels.FirstOrDefault())) };
            icon.Size = icon.Image.Size;
            toolTip.SetToolTip(icon, GetSummaryToolTip(channels));
            return icon;
        }

        private int GetMask(int currentStatus, IChannelInfo channel)
        {
            return GetStatusMask(channel) & currentStatus;
        }

        private ChannelStatusIconEnum GetMasterChannelIcon(IChannelInfo channel)
        {
            // Null and Unknown both give ConnectionLost, Alarm gives WarningRunning, and any
            // ChannelStatus not listed falls through to NotRunning.
            if (channel != null)
            {
                if (channel.ChannelStatus == ChannelStatus.Unknown) return ChannelStatusIconEnum.ConnectionLost;
                if (channel.ChannelStatus == ChannelStatus.ConnectionLost) return ChannelStatusIconEnum.ConnectionLost;
                if (channel.ChannelStatus == ChannelStatus.Fault) return ChannelStatusIconEnum.Fault;
                if (channel.ChannelStatus == ChannelStatus.Alarm) return ChannelStatusIconEnum.WarningRunning;
                if (channel.ChannelStatus == ChannelStatus.NotRunning) return ChannelStatusIconEnum.WarningNotRunning;
                if (channel.ChannelStatus == ChannelStatus.Running) return ChannelStatusIconEnum.Running;

                return ChannelStatusIconEnum.NotRunning;
            }

            return ChannelStatusIconEnum.ConnectionLost;
        }

        private String GetSummaryToolTip(params IChannelInfo[] channels)
        {
            // Starts with the translated opening markup, then adds a description header for the
            // first channel only, then each channel's name and board type in its own cell. An
            // empty array yields just the opening markup and "<tr>".
            StringBuilder toolTipInfo = new StringBuilder(Translator.Translate("<html><table>"));
            toolTipInfo.Append("<tr>");

            bool oneHeader = false;
            foreach (IChannelInfo channel in channels)
            {
                if (!oneHeader)
                {
                    toolTipInfo.Append(statusTranslator.GetDescription(channel));
                    oneHeader = true;
                }

                toolTipInfo.Append("<td align='left'>");
                toolTipInfo.Append(channel.Name);
                toolTipInfo.Append(" - ");
                toolTipInfo.Append(channel.BoardType);
            }

            return toolTipInfo.ToString();
        }

        private Image GetChannelIcon(ChannelStatusIconEnum channelStatusIconEnum)
        {
            // Each value GetMasterChannelIcon can return has a case here; any other value throws
            // ArgumentException.
            switch (channelStatusIconEnum)
            {
                case ChannelStatusIconEnum.Fault:
                    return Properties.Resources.FaultForward;
                case ChannelStatusIconEnum.Running:
                    return Properties.Resources.RunningForward;
                case ChannelStatusIconEnum.ConnectionLost:
                    return Properties.Resources.ConnectionLost;
                case ChannelStatusIconEnum.WarningRunning:
                    return Properties.Resources.WarningRunningForward;
                case ChannelStatusIconEnum.WarningNotRunning:
                    return Properties.Resources.WarningNotRunningForward;
                case ChannelStatusIconEnum.NotRunning:
                    return Properties.Resources.NotRunningForward;
                default:
                    throw new ArgumentException();
            }
        }

        private void DriveStateChanged(object sender, ChannelStatusChangedEventArgs e)
        {
            // control should be created in the UI thread otherwise 
            // exception will be thrown
            if (statusFlowLayoutPanel.InvokeRequired) 
            {
                // Re-posts the same call, with the captured sender and args, to the panel's UI
                // thread. The second run then passes the InvokeRequired check.
                statusFlowLayoutPanel.BeginInvoke(new Action(() => DriveStateChanged(sender, e)));
                return;
            }

            int lastStatus, currentStatus;

            // Both statuses are masked with the channel's own platform mask. With mask 15, a
            // change from 33 to 1 gives 1 both times, so the event is ignored unless ChannelStatus
            // also changed.
            currentStatus = GetMask(e.CurrentStatus, e.Channel);
            lastStatus = GetMask(e.PreviousStatus, e.Channel);

            if (e.Channel.ChannelStatus == e.PreviousChannelStatus && currentStatus == lastStatus)
            {
                return;
            }

            if (!MergeSameStatuses)
            {
                // If no icon carries the channel's name, for example because the channel was
                // absent at the last check, the event is dropped.
                PictureBox statusIcon = statusFlowLayoutPanel.Controls[e.Channel.Name] as PictureBox;

                if (statusIcon != null)
                {
                    statusIcon.Image = GetChannelIcon(GetMasterChannelIcon(e.Channel));
                    toolTip.SetToolTip(statusIcon, GetSummaryToolTip(e.Channel));
                }

                return;
            }

            // Ensures the target group exists before the channel is moved into it.
            if (!internalStatuses.ContainsKey(currentStatus))
            {
                internalStatuses.Add(currentStatus, new List<IChannelInfo>());
            }

            // When only ChannelStatus changed, the channel stays in its group, but the rebuild
            // below still refreshes the icon and tooltip.
            if (currentStatus != lastStatus)
            {
                // remove information about drive channel from old status icon
                List<IChannelInfo> driveChannels;

                // Removes the channel from its old group and deletes the group once it is empty,
                // so no icon is built for an empty list. If the channel was not in the old group,
                // it is still added to the new one.
                if (internalStatuses.TryGetValue(lastStatus, out driveChannels) &&
                    driveChannels.Remove(e.Channel) &&
                    driveChannels.Count == 0)
                {
                    internalStatuses.Remove(lastStatus);
                }

                internalStatuses[currentStatus].Add(e.Channel);
            }

            EraseStatusesView();
        }

        private void DeviceStateChanged(object sender, EventArgs e)
        {
            if (statusFlowLayoutPanel.InvokeRequired)
            {
                // Device changes rerun the whole CheckConnection on the UI thread rather than
                // updating single icons.
                statusFlowLayoutPanel.BeginInvoke(new Action(CheckConnection));
                return;
            }

            CheckConnection();
        }

        private List<PictureBox> ToControlArray() 
        {
            // Clears every tooltip association before the new icons get theirs through
            // GetSummaryIcon, then builds one icon per group in dictionary enumeration order.
            toolTip.RemoveAll();

            List<PictureBox> iv = new List<PictureBox>(internalStatuses.Count);
            foreach (var item in internalStatuses)
            {
                iv.Add(GetSummaryIcon(item.Value.ToArray()));
            }

            return iv;
        }

        private void EraseStatusesView() 
        {
            if (statusFlowLayoutPanel.InvokeRequired) 
            {
                statusFlowLayoutPanel.BeginInvoke(new Action(EraseStatusesView));
                return;
            }

            statusFlowLayoutPanel.SuspendLayout();
            // Copies the controls to an array before Clear, so they can still be disposed after
            // they are removed from the panel.
            var oldIcons = statusFlowLayoutPanel.Controls.Cast<Control>().ToArray();
            statusFlowLayoutPanel.Controls.Clear();
            foreach (var oldIcon in oldIcons)
                oldIcon.Dispose();
            // The new icons are added in one AddRange between SuspendLayout and ResumeLayout, so
            // layout runs once.
            statusFlowLayoutPanel.Controls.AddRange(ToControlArray().ToArray());
            statusFlowLayoutPanel.ResumeLayout();
        }
    }
}
