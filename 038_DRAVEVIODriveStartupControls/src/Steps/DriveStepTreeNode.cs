/*
 * Shows a drive wizard step as a tree node whose icon, text and tooltip follow the drive's
 * connection state. The constructor subscribes to the connectivity service's connection-status and
 * channel-status streams and to the dongle-id event, and each one leads to RefreshNode.
 * RefreshNode looks up the channel through Channel, using the dongle id in the step configuration
 * or, if none is set, the board id from the configuration mapping. With a channel it picks an icon
 * from GetImageIndex and shows the channel texts; without one it shows icon 7 and the step title.
 * Dispose removes every subscription and the context menu.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Steps
{
  public class DriveStepTreeNode : StepTreeNode
  {
    #region Private fields
    private IDriveConnectivityService _driveConnectivityService;
    private DRAVEVIO.DriveStartup.Services.Api.Events.DongleIdSetEvent _onDongleSet;
    private IDisposable _connectionStatusChangedObservableSubscription;
    private IDisposable _channelStatusChangedObservableSubscription;
    #endregion

    internal DriveStepTreeNode(
      WizardStepsBrowser stepsBrowser,
      DRAVEVIO.DataStructures.TreeNode<IWizardStep> dataNode,
      IDriveConnectivityService driveConnectivityService,
      DRAVEVIO.DriveStartup.Services.Api.Events.DongleIdSetEvent dongleIdSetEvent,
      DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager) : base(stepsBrowser, dataNode, loggerManager)
    {
      _driveConnectivityService = driveConnectivityService;

      // Throttle waits for 300 ms without events, so a burst of status changes refreshes the node
      // only once. ObserveOn uses the synchronization context that is current while the
      // constructor runs, so RefreshNode runs on the thread that created the node.
      _connectionStatusChangedObservableSubscription = _driveConnectivityService.ConnectionStatusChangedObservable
          .Throttle(TimeSpan.FromMilliseconds(300))
          .ObserveOn(System.Threading.SynchronizationContext.Current)
          .Subscribe(args => { RefreshNode(); });

      _channelStatusChangedObservableSubscription = _driveConnectivityService.ChannelStatusChangedObservable
        .Throttle(TimeSpan.FromMilliseconds(300))
        .ObserveOn(System.Threading.SynchronizationContext.Current)
        .Subscribe(args => { RefreshNode(); });

      _onDongleSet = dongleIdSetEvent;
      _onDongleSet.Subscribe(DongleIdSetEvent, Microsoft.Practices.Prism.PubSubEvents.ThreadOption.UIThread);

      ContextMenuStrip = new ContextMenuStrip { Visible = false };

      // Sets the first icon and texts straight away, without waiting for an event.
      RefreshNode();
    }

    #region Properties

    /// <summary>
    /// Return the IChannelInfo used for connection
    /// </summary>
    public virtual IChannelInfo Channel
    {
      get
      {
        return GetChannelInfo();
      }
    }

    /// <summary>
    /// Gets the value indicating whether the current node has valid connection configured
    /// </summary>
    public virtual bool IsConnectionConfigured
    {
      get
      {
        // Channel is not cached: each read repeats the channel lookup against the service.
        return _driveConnectivityService.IsConnectedToDevice && Channel != null;
      }
    }
    #endregion

    #region Static Methods

    /// <summary>
    /// Gets the image index based on channel status
    /// </summary>
    /// <param name="channel"></param>
    /// <returns></returns>
    public static int GetImageIndex(IChannelInfo channel)
    {
      // A null channel gets index 7, the same icon SetNotConfiguredIcon uses.
      if (channel == null)
        return 7;
      // Drive boards always show image 5, whatever their channel status.
      if (channel.BoardPlatform == BoardPlatformType.DRAVEVIO_Drive)
        return 5;

      // Running and Connected both map to 5, and any status not listed here maps to 8.
      switch (channel.ChannelStatus)
      {
        case ChannelStatus.Running:
          return 5;
        case ChannelStatus.Failed:
          return 10;
        case ChannelStatus.Disconnected:
          return 6;
        case ChannelStatus.Connected:
          return 5;
        case ChannelStatus.EstablishingConnection:
          return 9;
        case ChannelStatus.Disconnecting:
          return 11;
        default:
          return 8;
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Each field is checked for null and then cleared, so a second call skips work that is already
    /// done. Callbacks that arrive after this return early because RefreshNode checks IsDisposed
    /// first.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();

      _driveConnectivityService = null;

      if (_onDongleSet != null)
        _onDongleSet.Unsubscribe(DongleIdSetEvent);
      _onDongleSet = null;

      if (_connectionStatusChangedObservableSubscription != null)
      {
        _connectionStatusChangedObservableSubscription.Dispose();
        _connectionStatusChangedObservableSubscription = null;
      }

      if (_channelStatusChangedObservableSubscription != null)
      {
        _channelStatusChangedObservableSubscription.Dispose();
        _channelStatusChangedObservableSubscription = null;
      }

      if (ContextMenuStrip != null)
      {
        ContextMenuStrip.Dispose();
        ContextMenuStrip = null;
      }
    }

    /// <summary>
    /// Left empty because RefreshNode sets the icon and texts itself.
    /// </summary>
    protected override void UpdateIconAndFont()
    {
    }

    /// <summary>
    /// Update the drive connection icon, the node text and its tooltip
    /// </summary>
    private void RefreshNode()
    {
      if (IsDisposed)
        return;

      // SetConnectedTexts reads Channel again, so the channel is looked up once per read.
      if (IsConnectionConfigured)
      {
        SetIconImage(GetImageIndex(Channel));
        SetConnectedTexts();
      }
      else
      {
        SetNotConfiguredIcon();
        SetNotConfiguredTexts();
      }
    }
    
    private IChannelInfo GetChannelInfo()
    {
      IChannelInfo node;

      // A dongle id in the step configuration takes priority. If no channel has that exact
      // DongleId, the result is null and the board-id lookup is not tried.
      string projectAssignedDongleId = Step.Configuration.GetIfExists(Constants.DriveConnectionSettingsKeys.Id);

      if (!string.IsNullOrEmpty(projectAssignedDongleId))
        node = _driveConnectivityService.Channels.FirstOrDefault(x => x.DongleId == projectAssignedDongleId);
      else
        node = GetChannelInfoByBoardId();

      return node;
    }

    private IChannelInfo GetChannelInfoByBoardId()
    {
      IChannelInfo node;

      try
      {
        if (IsDisposed || Step == null || Step.Configuration == null)
          return null;

        // The board id text comes from the step's BoardType passed through mapping.Change, or else
        // from the first address value in the mapping. If the text is not a valid board id,
        // boardId stays None and the search compares channels against None's channel and node
        // numbers. Any exception here is logged and the lookup returns null.
        var mapping = ConfigurationHelper.GetMapping((IEnumerable<ConfigurationItem>)Step.Configuration);
        var boardId = OpcBoardIdentyfier.None;
        string boardIdText = string.Empty;
        var stepConfig = Step.Config as IDriveWizardStepConfig;

        if (stepConfig != null && !string.IsNullOrWhiteSpace(stepConfig.BoardType))
          boardIdText = mapping.Change(stepConfig.BoardType);
        else if (mapping.Addresses.Any())
          boardIdText = mapping.Addresses.First().Value;

        if (OpcBoardIdentyfier.IsValid(boardIdText))
          boardId = OpcBoardIdentyfier.Parse(boardIdText);

        node = _driveConnectivityService.Channels.FirstOrDefault(x => x.ChannelNumber == boardId.ChannelNumber && x.NodeNumber == boardId.NodeNumber);
      }
      catch (Exception ex)
      {
        m_loggerManager.LogError(ex);
        node = null;
      }

      return node;
    }

    /// <summary>
    /// Sets the step title as node text.
    /// </summary>
    private void SetTitleText()
    {
      Text = Step.GetTitle();
    }

    private void DongleIdSetEvent(DongleIdSetEventArgument x)
    {
      RefreshNode();
    }

    /// <summary>
    /// Set the channel name as node text
    /// </summary>
    private void SetNodeText(IChannelInfo channel)
    {
      if (channel == null)
        return;

      if (!string.Equals(Text, channel.Name))
        Text = channel.Name;
    }

    /// <summary>
    /// Set ImageIndex
    /// </summary>
    /// <param name="imageIndex"></param>
    private void SetIconImage(int imageIndex)
    {
      // Returns early when the icon is unchanged, which avoids a needless Invoke. ImageIndex and
      // SelectedImageIndex are set together, so the icon looks the same when the node is selected.
      if (ImageIndex == imageIndex)
        return;

      Invoke(() => { ImageIndex = SelectedImageIndex = imageIndex; });
    }

    private void SetNotConfiguredIcon()
    {
      SetIconImage(7);
    }

    private void SetNotConfiguredTexts()
    {
      // Stops if the node is disposed or the step has no configuration, so the title and tooltip
      // keep their last values.
      if (IsDisposed || Step == null || Step.Configuration == null)
        return;

      Invoke(() => SetTitleText());
      Invoke(() => ToolTipText = Translator.Translate("NotConfigured"));
    }

    private void SetConnectedTexts()
    {
      if (Channel == null)
        return;

      // Each lambda reads Channel again, so the text and the tooltip can come from separate
      // lookups.
      Invoke(() => SetNodeText(Channel));
      Invoke(() => SetToolTipText(Channel));
    }

    private void SetToolTipText(IChannelInfo channel)
    {
      if (channel == null)
        return;

      // For a running channel the tooltip reads the translated DriveName, then " - Running (", the
      // channel name, "-", the board type and ")".
      var toolTip = new StringBuilder(Translator.Translate("DriveName") + " - " + channel.ChannelStatus.ToString());
      toolTip.Append(" (");
      toolTip.Append(channel.Name);
      toolTip.Append("-");
      toolTip.Append(channel.BoardType);

      var toolTipText = toolTip.ToString();
      // The tooltip is only assigned when its text has changed.
      if (ToolTipText != toolTipText)
        ToolTipText = toolTipText;
    }
    #endregion
  }
}
