/*
 * Shows the drive connection state as a row of icons inside a tool strip. Connect resolves the
 * connectivity service and parameter container from the wizard context, draws the current state
 * through CheckConnection and then subscribes to channel and connection events, and Disconnect
 * removes those handlers. Depending on MergeSameStatuses, channels either get one named picture
 * each that is updated in place, or are grouped in channelGroup by masked status and the panel is
 * rebuilt from those groups. Event handlers hop to the panel's UI thread with BeginInvoke before
 * touching controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Action = System.Action;
using Languages = DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
  public partial class DriveStatusIndicator : ToolStripControlHost, IWizardConnectable
  {
    /// <summary>
    /// The hosted FlowLayoutPanel, kept typed so CheckConnection and RebuildControls can add and
    /// clear icons.
    /// </summary>
    private readonly FlowLayoutPanel panel;
    /// <summary>
    /// One ToolTip serves every icon; BuildPictures empties it with RemoveAll before the merged
    /// icons are recreated.
    /// </summary>
    private readonly ToolTip toolTip = new ToolTip();
    // Channels grouped by masked status, used when MergeSameStatuses is set.
    private readonly Dictionary<int, List<IChannelInfo>> channelGroup = new Dictionary<int, List<IChannelInfo>>();
    private IDriveConnectivityService driveConnectivityService;
    private DriveConnectivity.Api.Parameters.DriveParametersContainer driveParams;
    private ChannelStatusTranslator driveStatusTranslator;

    public DriveStatusIndicator() : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false })
    {
      panel = (FlowLayoutPanel)Control;
    }

    public virtual void Connect(IWizardContext context)
    {
      // Unhooks handlers from any earlier service first, so calling Connect again does not
      // subscribe twice.
      Disconnect();

      driveConnectivityService = context.Resolve<IDriveConnectivityService>();
      driveParams = context.Resolve<DriveConnectivity.Api.Parameters.DriveParametersContainer>();
      driveStatusTranslator = new ChannelStatusTranslator(driveParams);
      // Draws the state before subscribing, so the initial icons are in place when the first event
      // arrives.
      CheckConnection();

      driveConnectivityService.ChannelStatusChanged += DriveConnectivityService_ChannelStatusChanged;
      driveConnectivityService.ConnectionStatusChanged += DriveConnectivityService_ConnectionStatusChanged;
    }

    public virtual void Disconnect()
    {
      if (driveConnectivityService == null)
        return;

      driveConnectivityService.ChannelStatusChanged -= DriveConnectivityService_ChannelStatusChanged;
      driveConnectivityService.ConnectionStatusChanged -= DriveConnectivityService_ConnectionStatusChanged;
    }

    /// <summary>
    /// Read by CheckConnection and by the channel handler. The setter triggers no redraw, so a
    /// change shows only after the next CheckConnection.
    /// </summary>
    [DefaultValue(false)]
    public virtual bool MergeSameStatuses { get; set; } = false;

    protected virtual void CheckConnection()
    {
      lock (this)
      {
        // Starts from an empty panel and empty groups, so each call fully redraws from the
        // service's current state.
        ClearStatuses();

        PictureBox statusPictureBox = null;

        // Only one fallback icon appears. A missing server connection wins over a missing device
        // connection, and channels are listed only when both connections are up.
        if (!driveConnectivityService.IsConnectedToServer)
        {
          statusPictureBox = new PictureBox { Image = Properties.Resources.NoConnection };
          toolTip.SetToolTip(statusPictureBox, ResourcesLib.Languages.Translator.Translate("$TT_NO_CONN"));
        }
        else if (!driveConnectivityService.IsConnectedToDevice)
        {
          statusPictureBox = new PictureBox { Image = Properties.Resources.NoDrive };
          toolTip.SetToolTip(statusPictureBox, ResourcesLib.Languages.Translator.Translate("$TT_NO_DRIVE_CONN"));
        }
        else
        {
          foreach (var ch in driveConnectivityService.Channels)
          {
            int chStatus = GetMaskedStatus(ch.Status, ch);

            if (MergeSameStatuses)
            {
              if (!channelGroup.ContainsKey(chStatus))
                channelGroup.Add(chStatus, new List<IChannelInfo>());

              channelGroup[chStatus].Add(ch);
              // Rebuilds after each channel is grouped. Merged pictures come only from
              // channelGroup, never directly from this loop.
              RebuildControls();
              continue;
            }

            PictureBox channel = CreateStatusPicture(ch);
            // The name lets the channel handler find this picture later through
            // panel.Controls[name].
            channel.Name = ch.Name;
            panel.Controls.Add(channel);
          }
        }

        if (statusPictureBox != null)
        {
          statusPictureBox.Size = statusPictureBox.Image.Size;
          panel.Controls.Add(statusPictureBox);
        }
      }
    }

    private void ClearStatuses()
    {
      channelGroup.Clear();
      panel.Controls.Clear();
    }

    private int GetChannelStatus(IChannelInfo a)
    {
      // ORs the four masks of the channel's board platform into one filter. For masks 1, 2, 4 and
      // 8, the result is 15.
      return 0 | driveParams[a.BoardPlatform].FaultMask | driveParams[a.BoardPlatform].AlarmMask | driveParams[a.BoardPlatform].RunningMask |
             driveParams[a.BoardPlatform].ConnectionLostMask;
    }

    private PictureBox CreateStatusPicture(params IChannelInfo[] channels)
    {
      // The icon follows only the first channel's ChannelStatus. An empty array yields null there,
      // which GetStatus maps to ConnectionLost.
      PictureBox status = new PictureBox { Image = ChStatusToImage(GetStatus(channels.FirstOrDefault())) };
      status.Size = status.Image.Size;
      toolTip.SetToolTip(status, GetDescription(channels));

      return status;
    }

    private int GetMaskedStatus(int status, IChannelInfo channel)
    {
      // Keeps only the bits covered by the platform masks. For example, status 21 with a combined
      // mask of 15 gives 5, so channels that differ only in unmasked bits share a group key.
      return GetChannelStatus(channel) & status;
    }

    private ChannelStatusIconEnum GetStatus(IChannelInfo channel)
    {
      // A null channel and ChannelStatus.Unknown both show the connection-lost icon. Any status
      // not matched below falls through to NotRunning.
      if (channel == null)
        return ChannelStatusIconEnum.ConnectionLost;

      if (channel.ChannelStatus == ChannelStatus.Fault)
        return ChannelStatusIconEnum.Fault;

      if (channel.ChannelStatus == ChannelStatus.Running)
        return ChannelStatusIconEnum.Running;

      if (channel.ChannelStatus == ChannelStatus.ConnectionLost)
        return ChannelStatusIconEnum.ConnectionLost;

      if (channel.ChannelStatus == ChannelStatus.Unknown)
        return ChannelStatusIconEnum.ConnectionLost;

      if (channel.ChannelStatus == ChannelStatus.WarningRunning)
        return ChannelStatusIconEnum.WarningRunning;

      if (channel.ChannelStatus == ChannelStatus.WarningNotRunning)
        return ChannelStatusIconEnum.WarningNotRunning;

      return ChannelStatusIconEnum.NotRunning;
    }

    private string GetDescription(params IChannelInfo[] channels)
    {
      // Builds a translated header, then the first channel's translated description, then one line
      // per channel with its name and board type.
      StringBuilder sb = new StringBuilder(ResourcesLib.Languages.Translator.Translate("$TT_MULTI_CHANNEL"));
      sb.Append(" \n");
      bool first = true;

      for (int i = 0; i < channels.Length; i++)
      {
        var cha = channels[i];

        if (first)
        {
          sb.Append(driveStatusTranslator.GetDescription(cha));
          first = false;
        }

        sb.Append("\n");
        sb.Append(cha.Name);
        sb.Append(" (");
        sb.Append(cha.BoardType);
      }

      return sb.ToString();
    }

    private System.Drawing.Image ChStatusToImage(ChannelStatusIconEnum a)
    {
      switch (a)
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
          break;
      }

      // Reached for any enum value that has no case above.
      throw new ArgumentException();
    }

    private void DriveConnectivityService_ChannelStatusChanged(object sender, ChannelStatusChangedEventArgs e)
    {
      if (panel.InvokeRequired)
      {
        panel.BeginInvoke(new Action(() => DriveConnectivityService_ChannelStatusChanged(sender, e)));
        return;
      }

      // Both raw statuses are masked the same way as in CheckConnection, so the keys match those
      // already in channelGroup.
      var status = GetMaskedStatus(e.CurrentStatus, e.Channel);
      var prevKey = GetMaskedStatus(e.PreviousStatus, e.Channel);

      // Ignores events that change neither the channel's ChannelStatus nor its masked key.
      if (e.Channel.ChannelStatus == e.PreviousChannelStatus && status == prevKey)
        return;

      if (!MergeSameStatuses)
      {
        var gr = panel.Controls[e.Channel.Name] as PictureBox;

        // No picture carries this name when the panel shows a fallback icon or the channel was
        // never listed, so the event is dropped.
        if (gr == null)
          return;

        gr.Image = ChStatusToImage(GetStatus(e.Channel));
        toolTip.SetToolTip(gr, GetDescription(e.Channel));
        return;
      }

      if (!channelGroup.ContainsKey(status))
      {
        channelGroup.Add(status, new List<IChannelInfo>());
      }

      // With an unchanged key, the channel stays in its group and only the rebuild runs, which can
      // still change the icon through ChannelStatus. Otherwise the channel moves to the new group,
      // and an emptied old group is removed so it draws no icon.
      if (prevKey != status)
      {
        if (channelGroup.TryGetValue(prevKey, out List<IChannelInfo> previousGroup))
        {
          if (previousGroup.Remove(e.Channel) && previousGroup.Count == 0)
            channelGroup.Remove(prevKey);
        }

        channelGroup[status].Add(e.Channel);
      }

      RebuildControls();
    }

    private void DriveConnectivityService_ConnectionStatusChanged(object sender, EventArgs e)
    {
      if (panel.InvokeRequired == false)
      {
        CheckConnection();
      }
      else
      {
        // CheckConnection touches controls, so it must run on the panel's thread.
        panel.BeginInvoke(new Action(CheckConnection));
      }
    }

    private List<PictureBox> BuildPictures()
    {
      // Clears all tooltip links, including those of pictures about to be disposed, before new
      // ones are set.
      toolTip.RemoveAll();
      // Yields one picture per group, in the dictionary's enumeration order.
      var pics = new List<PictureBox>(channelGroup.Count);

      foreach (var chGroup in channelGroup)
      {
        pics.Add(CreateStatusPicture(chGroup.Value.ToArray()));
      }
      return pics;
    }

    private void RebuildControls()
    {
      if (panel.InvokeRequired == false)
      {
        // Layout is suspended so the clear and re-add cause a single layout pass.
        panel.SuspendLayout();
        // Copies the controls before Clear so each old picture can still be disposed once it is
        // removed from the panel.
        var oldPictures = panel.Controls.Cast<Control>().ToArray();
        panel.Controls.Clear();
        foreach (var oldPicture in oldPictures)
          oldPicture.Dispose();
        panel.Controls.AddRange(BuildPictures().ToArray());
        panel.ResumeLayout();
      }
      else
      {
        panel.BeginInvoke(new Action(RebuildControls));
      }
    }
  }
}
