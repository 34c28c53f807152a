/*
 * Exports the parameters of one connected drive to a file. Load picks the channel whose board
 * identifier equals the configured device string, logging a translated error and returning if none
 * is found. It then resolves the parameter browser view model and server from the Unity container
 * and checks that the server lists drives. Next it fetches the parameter source for the channel's
 * channel and node numbers and saves it through the view model to the configured path.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Unity;

namespace App.OperationWizard
{
    internal class DriveParameterLoader
    {
        private readonly IDriveConnectivityService _driveConnectivityService;
        private readonly string _autoConnectToDevice;
        private readonly string _parameterFilePath;
        private readonly IUnityContainer _container;
        private readonly IDSLoggerManager _dsLoggerManager;

        public DriveParameterLoader(IDriveConnectivityService driveConnectivityService, string autoConnectToDevice, string parameterFilePath, IUnityContainer container, IDSLoggerManager dsLoggerManager)
        {
            _driveConnectivityService = driveConnectivityService;
            _autoConnectToDevice = autoConnectToDevice;
            _parameterFilePath = parameterFilePath;
            _container = container;
            _dsLoggerManager = dsLoggerManager;
        }

        public void Load()
        {
            IChannelInfo channelInfo = null;

            channelInfo = GetChannelInfoFromName(_autoConnectToDevice);

            // A null channel and one with an empty or whitespace name are treated alike: the
            // failure is only logged, so the caller gets no exception in this case.
            if (channelInfo == null || string.IsNullOrWhiteSpace(channelInfo.Name))
            {
                _dsLoggerManager.LogError(Translator.Translate("#AutoConnectFiled"));

                return;
            }

            try
            {
                var viewModel = _container.Resolve<DriveParameterBrowserViewModel>();
                var server = _container.Resolve<IServer>();

                var drives = server.GetDrives();
                // Only requires a non-empty drive list; the drives themselves are not matched
                // against the channel, which is left to the GetParameterSource call below.
                if (drives == null || !drives.Any())
                {
                    throw new Exception(string.Format(
                        Translator.Translate("#ConnectedDeviceIsNotAnDRAVEVIODriveWithIdentifier"),
                        channelInfo.ChannelNumber, channelInfo.NodeNumber));
                }

                // The direct cast throws InvalidCastException if the server returns a non-null
                // object of another type; only a null result reaches the branch below.
                var driveParameterSource = (IDriveParameterSource)server.GetParameterSource(channelInfo.ChannelNumber, channelInfo.NodeNumber);
                if (driveParameterSource == null)
                {
                    throw new Exception(string.Format(Translator.Translate("#BackupLoadFailed"),
                        channelInfo.ChannelNumber,
                        channelInfo.NodeNumber));
                }
                else
                {
                    viewModel.DriveParameterSource = driveParameterSource;
                    viewModel.SaveParameterSourceToFilePath(_parameterFilePath);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Uses string.Equals, so the match is ordinal and case-sensitive and the first matching
        /// channel wins; returns null when there is no connection or no channel matches.
        /// </summary>
        private IChannelInfo GetChannelInfoFromName(string channelString)
        {
            IChannelInfo channel = null;
            if (_driveConnectivityService.IsConnectedToDevice)
            {
                foreach (var c in _driveConnectivityService.Channels)
                {
                    if (string.Equals(channelString, c.ToBoardIdentifier()))
                    {
                        return c;
                    }
                }
            }

            return channel;
        }
    }
}
