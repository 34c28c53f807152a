/*
 * Exposes one drive-connectivity service object through a wider set of interfaces by passing every
 * member except Dispose straight to the instance given to the constructor. No member adds logic of
 * its own: reads, writes, parameter lookups, channel browsing and configuration calls go to the
 * held service and return its result unchanged. Members of interfaces other than the constructor's
 * parameter type reach the service through explicit casts, so the object supplied must itself
 * implement each of those interfaces. Once Dispose clears the reference, any further member access
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    public class DriveConnectorPyApi : IDriveConnectivityService,
        IDeviceConnectivityService,
        IDisposable,
        DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IChannelsBrowser,
        DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.IDriveConnector,
        DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameterPersister,
        DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParametersProvider,
        DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IDriveConnectorConfigurator
    {
        /// <summary>
        /// The only state, shared by every member and set to null by Dispose. The wrapper keeps no
        /// copies, so each value reflects the service at the moment it is read.
        /// </summary>
        private IDriveConnectivityService _service;

        /// <summary>
        /// There is no null check here: passing null succeeds, but the first member used afterwards
        /// throws NullReferenceException.
        /// </summary>
        public DriveConnectorPyApi(IDriveConnectivityService driveConnectivityService)
        {
            _service = driveConnectivityService;
        }

        public void Dispose()
        {
            // Only the reference is dropped and the service itself is not disposed, so its
            // lifetime stays with whoever created it. Calling Dispose twice just assigns null
            // again.
            _service = null;
            // Tells the runtime not to run a finalizer for this instance, as the dispose pattern
            // expects after explicit cleanup.
            GC.SuppressFinalize(this);
        }

        public IEnumerable<IChannelInfo> Channels => _service.Channels;
        /// <summary>
        /// These events hook their handlers to the service's events of the same name.
        /// </summary>
        public event EventHandler<ChannelStatusChangedEventArgs> ChannelStatusChanged { add { _service.ChannelStatusChanged += value; } remove { _service.ChannelStatusChanged -= value; } }
        /// <summary>
        /// Like the other custom event accessors here, the wrapper keeps no handler list. A handler
        /// added through it stays on the service until it is removed while _service is still set,
        /// because remove after Dispose throws.
        /// </summary>
        public event EventHandler<EventArgs> ReloadSubscriptionRequest { add { _service.ReloadSubscriptionRequest += value; } remove { _service.ReloadSubscriptionRequest -= value; } }
        /// <summary>
        /// Passes the service's observable through, so subscribers get the service's notifications
        /// directly.
        /// </summary>
        public IObservable<EventPattern<ChannelStatusChangedEventArgs>> ChannelStatusChangedObservable => _service.ChannelStatusChangedObservable;
        public IObservable<EventPattern<EventArgs>> ConnectionStatusChangedObservable => _service.ConnectionStatusChangedObservable;

        /// <summary>
        /// The setter writes to the service itself, so the new default is visible to every other
        /// holder of the same service.
        /// </summary>
        public IDriveLanguageSourceItem DefaultDriveLanguage
        {
            get { return _service.DefaultDriveLanguage; }
            set { _service.DefaultDriveLanguage = value; }
        }

        public bool IsConnectedToServer => _service.IsConnectedToServer;
        public IObservable<EventPattern<EventArgs>> ReloadParametersFinishedObservable => _service.ReloadParametersFinishedObservable;
        public IObservable<EventPattern<EventArgs>> ReloadSubscriptionRequestObservable => _service.ReloadSubscriptionRequestObservable;

        public IEnumerable<IDriveLanguageSourceItem> ListDriveLanguagesForChannel(IChannelInfo ch)
        {
            return _service.ListDriveLanguagesForChannel(ch);
        }

        public event EventHandler<EventArgs> ConnectionStatusChanged { add { _service.ConnectionStatusChanged += value; } remove { _service.ConnectionStatusChanged -= value; } }
        public event EventHandler<EventArgs> Disconnecting { add { _service.Disconnecting += value; } remove { _service.Disconnecting -= value; } }

        public bool EnableRaisingEvents
        {
            // The cast throws InvalidCastException if the held object does not implement
            // IDeviceConnectivityService. The same applies to every cast in this class.
            get { return ((IDeviceConnectivityService) _service).EnableRaisingEvents; }
            set { ((IDeviceConnectivityService) _service).EnableRaisingEvents = value; }
        }

        public bool IsConnectedToDevice => ((IDeviceConnectivityService) _service).IsConnectedToDevice;
        public bool IsReloadingParameters => ((IDeviceConnectivityService) _service).IsReloadingParameters;

        public void CloseCommunication()
        {
            _service.CloseCommunication();
        }

        public IDriveLanguageSource GetDriveLanguageSoruceForChannel(IChannelInfo ch)
        {
            return _service.GetDriveLanguageSoruceForChannel(ch);
        }

        /// <summary>
        /// The GetParameter overloads differ only in how the address is given. All of them return
        /// whatever the service resolves, including its result when nothing matches.
        /// </summary>
        public IParameter GetParameter(OpcAddress opcAddress, IChannelInfo channel, string parameterName)
        {
            return _service.GetParameter(opcAddress, channel, parameterName);
        }

        public IParameter GetParameter(ParameterAddress paramAddr)
        {
            return _service.GetParameter(paramAddr);
        }

        public IParameter GetParameter(ParameterAddress paramAddr, DriveLanguageEnum driveLanguage)
        {
            return _service.GetParameter(paramAddr, driveLanguage);
        }

        /// <summary>
        /// The dictionary the service builds is returned as is, with no copy made.
        /// </summary>
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            return ((IDeviceConnectivityService) _service).GetParameters(addresses);
        }

        public bool InitializeCommunication()
        {
            return _service.InitializeCommunication();
        }

        public bool IsReadableNow(IAddress driveAddress)
        {
            return _service.IsReadableNow(driveAddress);
        }

        public IEnumerable<IDriveLanguageSource> ListDriveLanguageSorucesForChannels()
        {
            return ((IDeviceConnectivityService) _service).ListDriveLanguageSorucesForChannels();
        }

        public Tuple<bool, string> ParameterPresenceAndDescription(IAddress driveAddress)
        {
            return ((IDeviceConnectivityService) _service).ParameterPresenceAndDescription(driveAddress);
        }

        public FormattedValue Read(IAddress address)
        {
            return _service.Read(address);
        }

        /// <summary>
        /// The batch read goes through the IDeviceConnectivityService cast, while the
        /// single-address read above calls the service directly.
        /// </summary>
        public Dictionary<string, FormattedValue> Read(IEnumerable<IAddress> address)
        {
            return ((IDeviceConnectivityService) _service).Read(address);
        }

        public AddressFormattingProperties ReadDecodersForSubscription(OpcAddress opcAddress)
        {
            return _service.ReadDecodersForSubscription(opcAddress);
        }

        public object ReadRaw(IAddress address)
        {
            return _service.ReadRaw(address);
        }

        public void SetDriveLanguageForChannel(IChannelInfo ch, IDriveLanguageSourceItem driveLanguage, object value)
        {
            _service.SetDriveLanguageForChannel(ch, driveLanguage, value);
        }

        /// <summary>
        /// logAction defaults to true, so callers that omit it get whatever logging the service
        /// applies for true.
        /// </summary>
        public object Write(IAddress address, FormattedValue value, bool logAction = true)
        {
            return _service.Write(address, value, logAction);
        }

        public void WriteRaw(IAddress address, object value)
        {
            _service.WriteRaw(address, value);
        }

        /// <summary>
        /// The string overload goes to the service directly. The IParameter overload further down
        /// needs the held object to also implement IParameterPersister.
        /// </summary>
        public void WriteValue(IAddress address, string value)
        {
            _service.WriteValue(address, value);
        }

        public IEnumerable<IChannelInfo> BrowseChannels()
        {
            // The interface is fully qualified so the cast names the same IChannelsBrowser that
            // the class declares.
            return ((DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IChannelsBrowser)_service).BrowseChannels();
        }

        public IEnumerable<Board> Boards => _service.Boards;

        public void WriteValue(IParameter parameter, FormattedValue value)
        {
            ((IParameterPersister) _service).WriteValue(parameter, value);
        }

        /// <summary>
        /// The string-address lookups and the listings below all require the held object to
        /// implement IParametersProvider.
        /// </summary>
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            return ((IParametersProvider) _service).GetParameter(address, driveLanguage);
        }

        public IParameter GetParameter(string address)
        {
            return ((IParametersProvider)_service).GetParameter(address);
        }

        public IEnumerable<IParameter> ListParameters()
        {
            return ((IParametersProvider)_service).ListParameters();
        }

        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            return ((IParametersProvider)_service).ListParameters(driveLanguage);
        }

        /// <summary>
        /// The method returns nothing, so its outcome depends entirely on what the service does
        /// with the passed parameter.
        /// </summary>
        public void ReadValue(IParameter parameter)
        {
            ((IParametersProvider)_service).ReadValue(parameter);
        }

        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            ((IParametersProvider)_service).ReadValue(parameter, driveLanguage);
        }

        /// <summary>
        /// This is the only member that exposes ParameterProperties, and it is reached through the
        /// IDeviceConnectivityService cast.
        /// </summary>
        public ParameterProperties GetParameterProperties(OpcAddress opcAddress)
        {
            return ((IDeviceConnectivityService) _service).GetParameterProperties(opcAddress);
        }

        /// <summary>
        /// Triggers the service's own connection-status notification.
        /// </summary>
        public void RaiseOnConnectionStatusChanged()
        {
            ((DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity.IDriveConnectorConfigurator) _service).RaiseOnConnectionStatusChanged();
        }

        /// <summary>
        /// Which channel becomes the default when none is passed is decided by the service, not
        /// here.
        /// </summary>
        public void SetDefaultChannel()
        {
            _service.SetDefaultChannel();
        }

        /// <summary>
        /// The given channel goes through unchecked, so null or unknown channels are handled
        /// however the service handles them.
        /// </summary>
        public void SetDefaultChannel(IChannelInfo channel)
        {
            _service.SetDefaultChannel(channel);
        }
    }
}
