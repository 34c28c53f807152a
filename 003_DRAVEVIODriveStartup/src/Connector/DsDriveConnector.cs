/*
 * Adapts the base DriveConnector to several service interfaces, so callers can work with
 * drive-level addresses instead of OPC addresses and channels. Each address-based call first
 * resolves the address's board identifier to a channel through MappBoardTypeToChannel, converts
 * the address to an OpcAddress for that channel, and then hands both to the matching base method.
 * Explicit interface members forward events, properties and calls to the base class, and the
 * observables wrap the same base events. The channel map, the default channel and the connection
 * state all come from the base class. Parameter lookups and language changes assert a valid
 * connection first, while the language-source queries return null or nothing when no device is
 * connected.
 */
namespace DRAVEVIO.DriveStartup.Connector
{
    using DRAVEVIO.DriveStartup.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
    using DRAVEVIO.DriveStartup.Services.Api.Device;
    using DRAVEVIO.DriveStartup.Services.Api.Drive;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using global::Core.Lib.Extensions;
    using Parameter = DriveConnectivity.Parameters.Parameter;

    /// <summary>
    /// Connector object uses DriveConnectivity API2 to communicate with drive
    /// </summary>
    public class DsDriveConnector : DriveConnector, IParameterPersister, IDriveConnectivityService, IChannelsBrowser, IParametersProvider, IDeviceConnectivityService
    {
        public DsDriveConnector(global::Unity.IUnityContainer unity, DriveParametersContainer specialParameters, DriveConnectivity.BoardCreation.BoardFactory boardFactory, IDisplayFormatValueConverter displayFormatConverter, IDriveLanguageService driveLanguageService, IParameterFactory parameterFactory, IDSLoggerManager loggerManager, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, IDriveStatusTranslator driveStatusTranslator)
            : base(unity, specialParameters, boardFactory, displayFormatConverter, driveLanguageService, parameterFactory, loggerManager, eventAggregator, driveStatusTranslator)
        {
            // FromEventPattern attaches its handler to the base event only when an observer
            // subscribes, and detaches it when that subscription is disposed, so each subscriber
            // gets its own handler and nothing is attached before anyone subscribes.
            ChannelStatusChangedObservable = Observable.FromEventPattern<ChannelStatusChangedEventArgs>(h => ChannelStatusChanged += h, h => ChannelStatusChanged -= h);
            ConnectionStatusChangedObservable = Observable.FromEventPattern<EventArgs>(h => ConnectionStatusChanged += h, h => ConnectionStatusChanged -= h);
            ReloadParametersFinishedObservable = Observable.FromEventPattern<EventArgs>(h => ReloadParametersFinished += h, h => ReloadParametersFinished -= h);
            ReloadSubscriptionRequestObservable = Observable.FromEventPattern<EventArgs>(h => ReloadSubscriptionRequest += h, h => ReloadSubscriptionRequest -= h);
        }

        /// <summary>
        /// Gets or sets the WizardEngine navigation service object.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// Gets or sets the software info provider object.
        /// </summary>
        public ISoftwareInfoProvider SoftwareInfoProvider { get; set; }
        
        #region DriveConnectorApi

        /// <summary>
        /// Gets an observable that expose the ChannelStatusChanged event.
        /// </summary>
        public IObservable<EventPattern<ChannelStatusChangedEventArgs>> ChannelStatusChangedObservable { get; private set; }

        /// <summary>
        /// Gets an observable that expose the ConnectionStatusChanged event.
        /// </summary>
        public IObservable<EventPattern<EventArgs>> ConnectionStatusChangedObservable { get; private set; }

        /// <summary>
        /// Gets an observable that expose the ReloadParametersFinished event.
        /// </summary>
        public IObservable<EventPattern<EventArgs>> ReloadParametersFinishedObservable { get; private set; }

        /// <summary>
        /// Gets an observable that expose the ReloadSubscriptionRequest event.
        /// </summary>
        public IObservable<EventPattern<EventArgs>> ReloadSubscriptionRequestObservable { get; private set; }

        /// <summary>
        /// The interface event adds to and removes from the base event, so interface subscribers
        /// and the observables built in the constructor see the same raisings.
        /// </summary>
        event EventHandler<ChannelStatusChangedEventArgs> IDriveConnectivityService.ChannelStatusChanged
        {
            add => base.ChannelStatusChanged += value;
            remove => base.ChannelStatusChanged -= value;
        }

        event EventHandler<EventArgs> IDriveConnectivityService.ReloadSubscriptionRequest
        {
            add => base.ReloadSubscriptionRequest += value;
            remove => base.ReloadSubscriptionRequest -= value;
        }

        /// <summary>
        /// These explicit members expose base state and methods unchanged, so the interface
        /// reflects whatever the base class holds at the time of the call.
        /// </summary>
        IEnumerable<Board> IDriveConnectivityService.Boards => base.Boards;

        IDriveLanguageSourceItem IDriveConnectivityService.DefaultDriveLanguage { get => DefaultDriveLanguage; set => DefaultDriveLanguage = value; }

        IEnumerable<IDriveLanguageSourceItem> IDriveConnectivityService.ListDriveLanguagesForChannel(IChannelInfo ch)
        {
            return base.ListDriveLanguagesForChannel(ch);
        }

        void IDriveConnectivityService.SetDefaultChannel()
        {
            SetDefaultChannel();
        }

        void IDriveConnectivityService.SetDefaultChannel(IChannelInfo channel)
        {
            SetDefaultChannel(channel);
        }

        #endregion

        #region Device Connectivity API

        /// <summary>
        /// Connection and disconnect notifications for the device interface are the same base
        /// events used by the drive interface.
        /// </summary>
        event EventHandler<EventArgs> IDeviceConnectivityService.ConnectionStatusChanged
        {
            add => base.ConnectionStatusChanged += value;
            remove => base.ConnectionStatusChanged -= value;
        }

        event EventHandler<EventArgs> IDeviceConnectivityService.Disconnecting
        {
            add => base.Disconnecting += value;
            remove => base.Disconnecting -= value;
        }

        bool IDeviceConnectivityService.IsConnectedToDevice => IsConnectedToDevice;

        IParameter IDeviceConnectivityService.GetParameter(OpcAddress opcAddress, IChannelInfo channel, string parameterName)
        {
            return base.GetParameter(opcAddress, channel, parameterName);
        }

        ParameterProperties IDeviceConnectivityService.GetParameterProperties(OpcAddress opcAddress)
        {
            return GetParameterProperties(opcAddress);
        }

        bool IDeviceConnectivityService.InitializeCommunication()
        {
            return InitializeCommunication();
        }

        AddressFormattingProperties IDeviceConnectivityService.ReadDecodersForSubscription(OpcAddress opcAddress)
        {
            return ReadDecodersForSubscription(opcAddress);
        }
        #endregion

        /// <summary>
        /// Channel browsing is delegated to the base class without filtering.
        /// </summary>
        IEnumerable<IChannelInfo> IChannelsBrowser.BrowseChannels()
        {
            return base.BrowseChannels();
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <inheritdoc/>
        public IDriveLanguageSource GetDriveLanguageSoruceForChannel(IChannelInfo ch)
        {
            // With no connected device no fetch is tried, and the caller gets null instead of an
            // exception.
            if (!IsConnectedToDevice)
            {
                return null;
            }

            // The fetched source is cast directly, so an object that does not implement
            // IDriveLanguageSource raises InvalidCastException.
            return (IDriveLanguageSource)FetchDriveLanguageSourceForChannel(ch);
        }

        /// <inheritdoc/>
        public IParameter GetParameter(ParameterAddress paramAddr, DriveLanguageEnum driveLanguage)
        {
            // The channel is resolved before conversion because the OPC form of the address is
            // built for that channel.
            var channel = MappBoardTypeToChannel(paramAddr);
            var opcAddress = (OpcAddress)paramAddr.ToOpcParameterFormat(channel);

            return GetParameterInternal(opcAddress);
        }

        /// <inheritdoc/>
        public IParameter GetParameter(ParameterAddress paramAddr)
        {
            // The service's default language is cast to IDriveLanguageSourceItem to read its enum
            // value, which is then passed to the overload that takes a language.
            var defaultLanguage = (IDriveLanguageSourceItem)m_driveLanguageService.GetDriveDefaultLanguage();
            return GetParameter(paramAddr, defaultLanguage.DriveLanguageEnum);
        }

        /// <inheritdoc/>
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            // A string that does not parse as an OPC parameter address yields null instead of an
            // exception.
            if (!OpcAddress.TryParseParameter(address, out OpcAddress opcAddress))
            {
                return null;
            }

            return GetParameterInternal(opcAddress);
        }

        /// <inheritdoc/>
        public IParameter GetParameter(string address)
        {
            // English_US is used as the language for string addresses.
            return GetParameter(address, DriveLanguageEnum.English_US);
        }

        /// <inheritdoc/>
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            // Results are keyed by the full relative OPC address, so two inputs that resolve to
            // the same channel and relative address give one entry, and the first one wins.
            // Addresses whose lookup returns null are left out, so the dictionary can hold fewer
            // entries than the input.
            Dictionary<string, IParameter> parametersDictionary = new Dictionary<string, IParameter>();
            foreach (ParameterAddress address in addresses)
            {
                IChannelInfo channel = MappBoardTypeToChannel(address);
                string opcAddress = address.ToOpcFormat(channel).GetFullRelativeAddress();
                if (!parametersDictionary.ContainsKey(opcAddress))
                {
                    // GetParameter maps the board identifier to a channel again on its own; the
                    // mapping here is used only to build the key.
                    IParameter parameter = GetParameter(address);
                    if (parameter != null)
                    {
                        parametersDictionary.Add(opcAddress, parameter);
                    }
                }
            }

            return parametersDictionary;
        }

        /// <inheritdoc/>
        public bool IsReadableNow(IAddress driveAddress)
        {
            // Readability is checked on the channel that the address's board identifier resolves
            // to.
            var channel = this.MappBoardTypeToChannel(driveAddress);
            var address = (OpcAddress)driveAddress.ToOpcFormat(channel);

            return this.IsReadableNow(address, channel);
        }

        /// <inheritdoc/>
        public IEnumerable<IDriveLanguageSource> ListDriveLanguageSorucesForChannels()
        {
            // Because this is an iterator, the connection check runs when enumeration starts and
            // not when the method is called. A caller who enumerates later sees the connection
            // state at that time.
            if (!IsConnectedToDevice)
            {
                yield break;
            }

            // One language source is fetched per channel, in the channel collection's enumeration
            // order.
            foreach (IChannelInfo ch in m_channels)
            {
                yield return (IDriveLanguageSource)FetchDriveLanguageSourceForChannel(ch);
            }
        }

        /// <inheritdoc/>
        public IEnumerable<IParameter> ListParameters()
        {
            var defaultLanguage = (IDriveLanguageSourceItem)m_driveLanguageService.GetDriveDefaultLanguage();

            return ListParameters(defaultLanguage.DriveLanguageEnum);
        }

        /// <inheritdoc/>
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            throw new InvalidOperationException("This method is not yet supported");
        }

        /// <inheritdoc/>
        public Tuple<bool, string> ParameterPresenceAndDescription(IAddress driveAddress)
        {
            // Presence and description are looked up in the base class with the address already
            // converted for its channel.
            var channel = MappBoardTypeToChannel(driveAddress);

            var opcAddress = driveAddress.ToOpcFormat(channel);

            return base.ParameterPresenceAndDescription(opcAddress, channel);
        }

        /// <inheritdoc/>
        public FormattedValue Read(IAddress driveAddress)
        {
            // The base Read can return null, and that null is passed straight back to the caller.
            IChannelInfo channel = this.MappBoardTypeToChannel(driveAddress);
            var address = (OpcAddress)driveAddress.ToOpcFormat(channel);

            return Read(address, channel);
        }

        /// <inheritdoc/>
        public Dictionary<string, FormattedValue> Read(IEnumerable<IAddress> addresses)
        {
            // Duplicates are removed by full relative OPC address, as in GetParameters. A null
            // value is skipped, and so is any address whose mapping, conversion or read throws, so
            // one failing address does not stop the rest of the batch.
            Dictionary<string, FormattedValue> result = new Dictionary<string, FormattedValue>();
            foreach (IAddress address in addresses)
            {
                try
                {
                    IChannelInfo channel = MappBoardTypeToChannel(address);
                    OpcAddress opcAddress = address.ToOpcFormat(channel);
                    string opcAddressString = opcAddress.GetFullRelativeAddress();
                    if (result.ContainsKey(opcAddressString))
                    {
                        continue;
                    }

                    FormattedValue value = base.Read(opcAddress, channel);

                    if (value == null)
                    {
                        continue;
                    }

                    result.Add(opcAddressString, value);
                }
                catch
                {
                }
            }

            return result;
        }

        #region HIDDEN_CODE
        /// <inheritdoc/>
        public object ReadRaw(IAddress address)
        {
            // Returns the unformatted value for the resolved channel and OPC address, with no
            // conversion done here.
            var channel = MappBoardTypeToChannel(address);
            var opcAddress = (OpcAddress)address.ToOpcFormat(channel);

            return ReadRaw(opcAddress, channel);
        }

        /// <inheritdoc/>
        public void ReadValue(IParameter parameter)
        {
            // The parameter's FormattedValue is replaced with whatever Read returns, including
            // null.
            parameter.FormattedValue = Read(parameter.Address);
        }

        /// <inheritdoc/>
        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            this.ReadValue(parameter);
        }

        /// <inheritdoc/>
        public override void SetDriveLanguageForChannel(IChannelInfo ch, IDriveLanguageSourceItem driveLanguage, object value)
        {
            // The connection is asserted before the base class changes the channel language, so a
            // call with no connection fails before anything reaches the drive.
            AssertValidConnection();
            base.SetDriveLanguageForChannel(ch, driveLanguage, value);
        }

        /// <inheritdoc/>
        public object Write(IAddress address, FormattedValue value, bool logAction = true)
        {
            // logAction controls only the log entry; the write goes ahead in both cases.
            var channel = this.MappBoardTypeToChannel(address);
            var opcAddress = (OpcAddress)address.ToOpcFormat(channel);

            if (logAction)
            {
                m_loggerManager.LogInformation("Write value: {0} to address: {1}", value.Value, opcAddress);
            }

            return Write(opcAddress, value, channel);
        }

        /// <inheritdoc/>
        public void WriteRaw(IAddress address, object value)
        {
            // Raw writes are always logged, with the unformatted value and the converted OPC
            // address.
            var channel = MappBoardTypeToChannel(address);
            var opcAddress = (OpcAddress)address.ToOpcFormat(channel);

            m_loggerManager.LogInformation("Write value: {0} to address: {1}", value, opcAddress);

            WriteRaw(opcAddress, value, channel);
        }

        public void WriteValue(IParameter parameter, FormattedValue value)
        {
            m_loggerManager.LogInformation("Write value: {1} to parameter: {0}", parameter.Address, value.Value);
            // The parameter object takes the new value before the write is sent, so the local copy
            // shows it whatever the drive does.
            parameter.FormattedValue = value;
            // Write is called with logAction left true, so one parameter write produces two log
            // entries.
            Write(parameter.Address, value);
        }

        public void WriteValue(IAddress address, string value)
        {
            // The string value is passed to the base WriteValue together with the resolved
            // channel, with no formatting here.
            var channel = this.MappBoardTypeToChannel(address);
            var opcAddress = (OpcAddress)address.ToOpcFormat(channel);

            m_loggerManager.LogInformation("Write value: {0} to address: {1}", value, opcAddress);

            WriteValue(opcAddress, value, channel);
        }
        #endregion HIDDEN_CODE

        /// <summary>
        /// Convert the address BoardType string to the corresponding IChannelInfo.
        /// </summary>
        internal IChannelInfo MappBoardTypeToChannel(IAddress address)
        {
            // An address with no board identifier always goes to the default channel, and no
            // lookup is done.
            if (StringExtensions.IsNullOrEmpty(address.BoardIdentyfier))
            {
                return this.DefaultChannel;
            }

            IChannelInfo[] channelInfo = null;
            try
            {
                // One identifier can map to several channels. If so, a ParameterAddress that
                // carries an OPC board identifier is looked up again by that identifier to narrow
                // the set. If several channels still match, the first is accepted only when its
                // BoardType or ToBoardIdentifier equals the requested identifier; otherwise an
                // exception is thrown. For example, with two channels under the same identifier
                // and no OPC identifier, the first is returned if its BoardType matches.
                channelInfo = m_channels[address.BoardIdentyfier];
                if (channelInfo.Length > 1)
                {
                    if (address is ParameterAddress && ((ParameterAddress)address).BoardIdentyfierOPC != null)
                    {
                        channelInfo = m_channels[((ParameterAddress)address).BoardIdentyfierOPC.BoardIdentyfier];
                    }

                    if (channelInfo.Length > 1)
                    {
                        var cim = channelInfo.First();
                        if (cim.BoardType != address.BoardIdentyfier && cim.ToBoardIdentifier() != address.BoardIdentyfier)
                        {
                            throw new InvalidOperationException("Can not address the right card. This should not happens");
                        }

                        return cim;
                    }
                }
            }
            catch (ChannelNotFoundException)
            {
                // ChannelNotFoundException is rethrown without being logged. Any other exception
                // is logged twice at critical level and then rethrown, including the
                // InvalidOperationException thrown just above.
                throw;
            }
            catch (Exception ex)
            {
                m_loggerManager.LogCritical("Error occoured converting to CIM. {0} {1}", ex.Message, address);
                m_loggerManager.LogCritical(ex);
                throw;
            }

            // This is reached when the lookup, or the narrowed lookup, gave a single channel,
            // which is returned.
            return channelInfo[0];
        }

        private IParameter GetParameterInternal(OpcAddress opcAddress)
        {
            // The connection is asserted before the parameter factory is used, so a call with no
            // connection fails before any parameter object is created.
            AssertValidConnection();
            // The OpcAddress is mapped to a channel again from its own board identifier, so for
            // ParameterAddress callers the mapping runs twice.
            IChannelInfo channel = this.MappBoardTypeToChannel(opcAddress);

            // The factory builds an empty parameter from the channel and relative address. The
            // base overload then fills it, and its result is cast to the concrete Parameter type.
            IParameter parameter = m_parameterFactory.FromNameAndChannel(channel, opcAddress.RelativeAddress);

            Parameter par = (Parameter)GetParameterInternal(parameter, opcAddress, channel);

            if (par == null)
            {
                return null;
            }

            // The board identifier and channel are copied onto the returned parameter, so later
            // Read and Write calls through parameter.Address resolve to this same channel.
            par.Address.BoardIdentyfier = opcAddress.BoardIdentyfier;
            par.Channel = channel;

            return par;
        }
    }
}
