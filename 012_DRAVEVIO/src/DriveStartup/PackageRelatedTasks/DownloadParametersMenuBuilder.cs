using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Configuration;
using DRAVEVIO.WizardEngine.Api;
using Microsoft.Practices.Prism.PubSubEvents;
using CheckState = System.Windows.Forms.CheckState;

namespace DRAVEVIO.DriveStartup.PackageRelatedTasks
{
    /// <summary>
    /// This item menu builder responds for configuring the menu according to the actually
    /// present drive configuration (APM or APP, PPO-A, etc. board).
    /// 
    /// It receives the configuration and DriveConfigurationDownloaderSettings for
    /// creating the corresponding menu.
    /// </summary>
    [ExecutionOrder(Order = 2147483648)]
    public class DownloadParametersMenuBuilder : IPackageConfigurable<PackageInformation>
    {
        private readonly IConfigurationManager _configurationManager;

        private readonly IEventAggregator _eventAggregator;
        private readonly IDriveConnectivityService _deviceConnectivityService;
        private readonly ConfigurationDownloaderSettings _downloaderSettings;
        private readonly DriveStartupShellBase _shell;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadParametersMenuBuilder"/> class.
        /// </summary>
        /// <param name="shell">The shell.</param>
        /// <param name="downloaderSettings">The downloader settings.</param>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="deviceConnectivityService">The device connectivity service.</param>
        /// <param name="eventAggregator">IEventAggregator </param>
        public DownloadParametersMenuBuilder(
            DriveStartupShellBase shell,
            ConfigurationDownloaderSettings downloaderSettings,
            IConfigurationManager configurationManager,
            IDriveConnectivityService deviceConnectivityService,
            IEventAggregator eventAggregator)
        {
            _shell = shell;
            _downloaderSettings = downloaderSettings;
            _configurationManager = configurationManager;
            _eventAggregator = eventAggregator;
            _deviceConnectivityService = deviceConnectivityService;
        }

        private System.Windows.Forms.ToolStripMenuItem DownloadParametersMenu => _shell.downloadParametersSettingsToolStripMenuItem;

        /// <summary>
        /// Configures the menu by the information provided in the <see cref="PackageInformation"/>.
        /// </summary>
        /// <param name="packageInformation">The package information.</param>
        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            // Removing before adding keeps repeated Configure calls from attaching the handler
            // twice.
            _deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectionStatusChanged;
            _deviceConnectivityService.ConnectionStatusChanged += DeviceConnectionStatusChanged;
            // Unlike the connection event, this subscription is not removed first, and Unconfigure
            // does not unsubscribe it.
            _eventAggregator.GetEvent<DongleIdSetEvent>().Subscribe(DongleIdSetAction);
        }

        /// <summary>
        /// Recovers the originally. In a SW like this should be invoked only when leaving the application.
        /// </summary>
        public void Unconfigure()
        {
            // Unsubscribed first: otherwise disconnecting an active online connection on the Application Selection pop-up window throws an exception
            _deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectionStatusChanged;

            // InvokeOnGui is used here, while the other paths use BeginInvokeOnGui. ResetFilter on
            // the following line runs after this call returns.
            _shell.InvokeOnGui(ResetClick);

            _downloaderSettings.ResetFilter();
        }

        /// <summary>
        /// Creates sub-menu for creating additional node in case the hardware configuration is an APM.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caption">The caption.</param>
        /// <param name="boardType"></param>
        /// <param name="isUnChecked">Marks if checked</param>
        protected void AddMenuItemForBoard(string id, string caption, string boardType, bool isUnChecked)
        {
            var toAdd = CreateMenuOption(id, caption, boardType);
            if (isUnChecked)
            {
                toAdd.CheckState = CheckState.Unchecked;
            }

            DownloadParametersMenu.DropDownItems.Add(toAdd);
        }

        /// <summary>
        /// Enable State Changed Action
        /// </summary>
        /// <param name="state">Whether the menu is enabled.</param>
        protected virtual void EnableMenu(bool state)
        {
            DownloadParametersMenu.Enabled = state;
        }

        /// <summary>
        /// Sets the downloader settings.
        /// </summary>
        protected virtual void SetDownloaderSettings() => _downloaderSettings.CurrentFilter = FilterBoard;

        private void InvokeInGui(Action a)
        {
            _shell.BeginInvokeOnGui(a);
        }

        private void EventArgsEventHandler(object o, EventArgs args)
        {
            // Each check toggle sets CurrentFilter again, so the downloader settings see the
            // change.
            _downloaderSettings.CurrentFilter = FilterBoard;
        }

        private void DeviceConnectionStatusChanged(object sender, EventArgs e)
        {
            // must be called from GUI
            if (!_deviceConnectivityService.IsConnectedToDevice)
            {
                // On disconnect the menu is only disabled and its items are kept, so a later
                // rebuild can still read which boards were unchecked.
                _shell.BeginInvokeOnGui(a => EnableMenu(false));
            }
        }

        private ToolStripMenuItem CreateMenuOption(string id, string channel, string boardType)
        {
            var menuItem = new DownloadMenuOption(id, channel, boardType);
            // The handler is removed before it is added, so each toggle re-applies the filter only
            // once.
            menuItem.CheckedChanged -= EventArgsEventHandler;
            menuItem.CheckedChanged += EventArgsEventHandler;
            return menuItem;
        }

        private bool FilterBoard(string a)
        {
            // A board passes when its text contains the id of any checked option, which is a
            // substring match rather than an equality test. With no options checked, every board
            // is rejected.
            return DownloadParametersMenu.DropDownItems.OfType<DownloadMenuOption>()
                .Where(option => option.Checked).Select(x => x.Channel).Any(a.Contains);
        }

        /// <summary>
        /// Dongles has been connected and now we have to generate the ConfigurationDownloadSettings.
        /// We are able to create this only if the node serial numbers has been acquired already.
        /// </summary>
        /// <param name="eventArgument">The event argument.</param>
        private void DongleIdSetAction(DongleIdSetEventArgument eventArgument)
        {
            // If the shell is null there is no menu to fill, so the event is ignored.
            if (_shell == null)
            {
                return;
            }

            // The channel list is built on the calling thread and captured into the GUI callback,
            // so only menu work runs on the GUI thread.
            var channels = GetConnectedChannels().Select(
                               c => new
                               {
                                   NodeChannelPrefix = c.ToBoardIdentifier(),
                                   c.Name,
                                   c.BoardType
                               })
                           .ToList();

            InvokeInGui(() =>
            {
                // The unchecked boards must be read before the Clear on the next line, because the
                // Clear drops the only record of the earlier selection.
                var currentBoardsInConfig = GetCurrentBoardsInConfiguration();
                DownloadParametersMenu.DropDownItems.Clear();

                foreach (var channel in channels)
                {
                    // Despite its name, the flag is true when the board's id was left unchecked in
                    // the previous menu; those boards stay unchecked when the menu is rebuilt, so
                    // a new dongle event keeps the user's choice.
                    bool uncheckedChannel = currentBoardsInConfig.Contains(channel.NodeChannelPrefix);
                    AddMenuItemForBoard(channel.NodeChannelPrefix, channel.Name, channel.BoardType, uncheckedChannel);
                }

                EnableMenu(true);
                // The filter is installed after the items exist; from then on FilterBoard reads
                // the live menu each time it is asked.
                SetDownloaderSettings();
            });
        }

        private IList<string> GetCurrentBoardsInConfiguration()
        {
            // Only items that are not fully Checked and have an id are collected; on the first
            // build the menu is empty, so the result is empty and every board starts checked.
            return DownloadParametersMenu.DropDownItems.OfType<DownloadMenuOption>().Where(x => x.CheckState != CheckState.Checked && x.Channel != null).Select(i => i.Channel).ToList();
        }

        private void ResetClick()
        {
            DownloadParametersMenu.DropDownItems.Clear();
            DownloadParametersMenu.Enabled = false;
        }

        private IList<IChannelInfo> GetConnectedChannels()
        {
            var connectedChannels = new List<IChannelInfo>();
            var configurations = _configurationManager.GetAll();

            foreach (var configuration in configurations)
            {
                var addresses = ConfigurationHelper.GetMapping(configuration).Addresses;
                foreach (var address in addresses)
                {
                    // Each mapped address is parsed into a node and channel number. Addresses with
                    // no matching connected channel are skipped, and a channel mapped more than
                    // once is added once per mapping.
                    OpcBoardIdentyfier opcId = OpcBoardIdentyfier.Parse(address.Value);
                    var channel = _deviceConnectivityService.Channels.FirstOrDefault(x =>
                        x.ChannelNumber == opcId.ChannelNumber &&
                        x.NodeNumber == opcId.NodeNumber);
                    if (channel != null)
                    {
                        connectedChannels.Add(channel);
                    }
                }
            }

            return connectedChannels;
        }

        /// <summary>
        ///  Menu option
        /// </summary>
        private class DownloadMenuOption : ToolStripMenuItem
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DownloadMenuOption"/> class.
            /// </summary>
            /// <param name="id">node or board id</param>
            /// <param name="channel">Node or board name.</param>
            /// <param name="boardType">Type of the board.</param>
            public DownloadMenuOption(string id, string channel, string boardType)
            {
                BoardType = boardType;
                // Channel holds the board id and Text holds the display name. The parameter names
                // are swapped relative to their meaning, so keep the order of the calls that
                // construct this option.
                Channel = id;
                Text = channel;
                CheckOnClick = true;
                // Every new option starts checked, so a newly connected board is included in the
                // download by default.
                Checked = true;
                if (string.IsNullOrEmpty(boardType))
                {
                    return;
                }

                // The tooltip is set only when a board type is known; otherwise the option has no
                // tooltip.
                ToolTipText = Translator.Translate(18920) + boardType;
            }

            public string BoardType { get; private set; }

            /// <summary>
            /// Node or board id.
            /// </summary>
            public string Channel { get; private set; }
        }
    }
}
