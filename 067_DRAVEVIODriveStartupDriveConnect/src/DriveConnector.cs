/*
 * Connects to drives reported by the OPC server: each drive the server lists becomes a Board, and
 * the boards' channels are collected. Callers can then read, write and look up parameters by
 * OpcAddress. InitializeCommunication, which the constructor also reaches through ReloadDrives,
 * rebuilds m_boards and m_channels, registers drive language sources and makes the first channel
 * the default. ResetConnection empties the same state when the parameter source requests a rescan.
 * Drive and parameter-source events update channel status and the m_bReloadingParameters flag,
 * which blocks most reads and writes while it is set. Every event this class declares is raised
 * only while EnableRaisingEvents is true.
 */
using Core.Lib;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using Core.Utils;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using Core.Lib.Events;
using Core.UserControls.Dialogs;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Extensions;
using System.Windows.Threading;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class DriveConnector : IDriveConnector, IDriveConnectorConfigurator
    {
        #region Attributes
        /// <summary>
        /// Per-platform settings indexed by a channel's BoardPlatform. This class reads three
        /// things from them: the LanguagesList address, the LanguageSwitchParameter address, and
        /// the ConnectionLostMask that is tested against channel status words.
        /// </summary>
        readonly DriveParametersContainer specialParameters;
        protected readonly BoardFactory m_boardFactory;
        /// <summary>
        /// Holds the channels of the boards currently in m_boards. RebuildChannels refills it, and
        /// ResetConnection and Dispose empty it. A non-empty collection is what makes
        /// IsConnectedToDevice true.
        /// </summary>
        protected readonly ChannelCollection m_channels;
        protected readonly IDisplayFormatValueConverter m_displayFormatConverter;
        protected readonly IDriveLanguageService m_driveLanguageService;
        protected readonly IDSLoggerManager m_loggerManager;
        readonly IDriveStatusTranslator m_driveStatusTranslator;
        protected readonly IParameterFactory m_parameterFactory;
        /// <summary>
        /// Boards built from the server's drive list. While a board is held here, its drive and
        /// parameter-source handlers stay attached; ClearBoards detaches them before emptying the
        /// list. Lookups find a board by its channel's node and channel numbers.
        /// </summary>
        protected List<Board> m_boards;
        protected IUnityContainer m_unity;
        private IDriveLanguages m_driveLanguageList;
        private IEventAggregator m_eventAgregator;
        private IDriveNavigationManager m_driveNavigationManager;
        private IDriveService m_driveService;
        /// <summary>
        /// Volatile, so a value set on one thread is seen by event-raising code on another. It
        /// starts false, so the connection attempt made during construction raises no events.
        /// </summary>
        private volatile bool enableRaisingEvents = false;
        /// <summary>
        /// True from the parameter source's CommonConnect until its CommonDisconnect or a
        /// RescanRequest. While set, Read, GetParameterInternal, ReadValue and
        /// ReadDecodersForSubscription return null, TryWriteRaw reports failure, Write throws, and
        /// WriteValue returns without writing.
        /// </summary>
        private bool m_bReloadingParameters = false;
        /// <summary>
        /// Resolved once in the constructor and cleared by Dispose. IsConnectedToServer is only a
        /// null test on this field.
        /// </summary>
        private IOpcServer OpcServer;
        #endregion

        #region Constructor & destructors
        /// <summary>
        /// Stores the injected services and resolves the server, drive service and navigation
        /// manager from the container. It then attaches the language and refresh handlers and
        /// finally calls ReloadDrives, which connects at once when the server already reports
        /// drives.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DriveConnector(IUnityContainer unity, DriveParametersContainer specialParameters, BoardFactory boardFactory, IDisplayFormatValueConverter displayFormatConverter, IDriveLanguageService driveLanguageService, IParameterFactory parameterFactory, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager, IEventAggregator eventAggregator, IDriveStatusTranslator driveStatusTranslator)
        {
            m_unity = unity;
            // The as-cast gives null when the resolved server does not implement IOpcServer, which
            // leaves the connector without a server. A null m_unity gives the same result.
            OpcServer = m_unity?.Resolve<IServer>() as IOpcServer;
            m_driveService = m_unity?.Resolve<IDriveService>();
            // A navigation manager already stored in InstanceContainer takes precedence over the
            // container's registration.
            m_driveNavigationManager = (Core.Modules.DriveNavigation.IDriveNavigationManager) (Core.Utils.InstanceContainer.DriveNavigationInstance ?? m_unity?.Resolve<IDriveNavigationManager>());
            m_loggerManager = loggerManager;
            m_parameterFactory = parameterFactory;
            m_boardFactory = boardFactory;
            m_displayFormatConverter = displayFormatConverter;
            m_driveLanguageService = driveLanguageService;
            m_driveLanguageList = m_unity.Resolve<IDriveLanguages>();
            m_boards = new List<Board>();
            this.specialParameters = specialParameters;
            this.m_eventAgregator = eventAggregator;
            this.m_driveStatusTranslator = driveStatusTranslator;
            m_channels = new ChannelCollection(m_loggerManager);
            
            m_loggerManager.DebugLog("DriveConnector - EnableRaisingEvents = " + EnableRaisingEvents);
            AttachEventHandler_SetDefaultLanguage();
            ReloadDrives();
        }

        /// <summary>
        /// Runs Dispose when the object is collected without an explicit Dispose call. Dispose
        /// suppresses finalization, so an explicit Dispose is not followed by a second run from
        /// here.
        /// </summary>
        ~DriveConnector() { Dispose(); }
        #endregion

        #region Interface Implementation

        #region IDriveConnector Members
        public IEnumerable<Board> Boards
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // OfType drops null entries. The sequence is evaluated against m_boards when it is
                // enumerated, not when the property is read.
                return m_boards.OfType<Board>();
            }
        }

        public event EventHandler<ChannelStatusChangedEventArgs> ChannelStatusChanged;

        public virtual IEnumerable<IChannelInfo> Channels
        {
            // Returns a copied list, so callers keep a stable snapshot even after RebuildChannels
            // or ResetConnection clears m_channels.
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_channels.OfType<IChannelInfo>().ToList(); }
        }

        /// <summary>
        /// Changed only through SetDefaultChannel. The parameterless overload picks the first
        /// channel, or null when there is none.
        /// </summary>
        public IChannelInfo DefaultChannel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// Gets or sets the default drive language
        /// </summary>
        public IDriveLanguageSourceItem DefaultDriveLanguage { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Indicates if the events are raised to the event listeners.
        /// The events are ChannelStatusChanged, ReloadParametersFinished, ReloadSubscriptionRequest, ConnectionStatusChanged, Disconnecting
        /// </summary>
        public bool EnableRaisingEvents
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return enableRaisingEvents; }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_loggerManager.DebugLog("DriveConnector - Property EnableRaisingEvents = " + value);
                enableRaisingEvents = value;
            }
        }

        public event EventHandler<EventArgs> ConnectionStatusChanged;

        public event EventHandler<EventArgs> Disconnecting;

        /// <summary>
        /// Indicates if server and at least one channel are connected.
        /// </summary>
        public bool IsConnectedToDevice
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Example: with a server held and two boards that have channels, this is true.
                // After ResetConnection empties m_channels it is false, even though the server
                // reference is still held.
                return IsConnectedToServer && m_channels.Count > 0;
            }
        }

        /// <summary>
        /// Indicates if connected to server.
        /// </summary>
        public bool IsConnectedToServer
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Nothing here contacts the server; only the reference resolved in the constructor
                // is tested.
                return OpcServer != null;
            }
        }

        /// <summary>
        /// Indicates if parameters are being reloaded.
        /// </summary>
        public bool IsReloadingParameters
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_bReloadingParameters; }
        }

        public event EventHandler<EventArgs> ReloadParametersFinished;

        public event EventHandler<EventArgs> ReloadSubscriptionRequest;

        /// <summary>
        /// First checks if there is connection with server and sets it if needed.
        /// Then returns all known channels.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<IChannelInfo> BrowseChannels()
        {
            // Without a server there is nothing to browse. When channels already exist, they are
            // returned as they are and the connection is left untouched.
            if (!IsConnectedToServer) { return Enumerable.Empty<IChannelInfo>(); }
            if (IsConnectedToDevice) { return Channels; }
            try
            {
                // Opens a temporary connection. The channel list is copied before the finally
                // block calls CloseCommunication, and that block also runs when
                // InitializeCommunication throws NoDriveFoundException.
                InitializeCommunication();
                return Channels.ToList();
            }
            finally { CloseCommunication(); }
        }

        /// <summary>
        /// Closes communication to server.
        /// NOTE: from server side this operation is similar to an Ansi "disconnect".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CloseCommunication()
        {
            // After Dispose the navigation manager is null, so closing does nothing.
            if (m_driveNavigationManager == null) { return; }

            // The disconnect is handed to ThreadUtil to run on the UI thread at Normal dispatcher
            // priority.
            ThreadUtil.ExecuteInUiThread(() => m_driveNavigationManager.Disconnect(), System.Windows.Threading.DispatcherPriority.Normal);
        }

        
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            // Handlers are detached first, while the drive service, aggregator and language list
            // fields are still set. The detach method skips each source whose field is null, so
            // clearing the fields first would leave this object subscribed.
            DetachEventHandler_SetDefaultLanguage();
            m_channels.Clear();
            m_driveService = null;
            m_eventAgregator = null;
            m_driveLanguageList = null;
            m_driveNavigationManager = null;
            // ClearBoards detaches the drive and parameter-source handlers before the board
            // references are dropped.
            ClearBoards();
            m_unity = null;
            OpcServer = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets a parameter by its name and channel with FormattedValue populated with value read from device.
        /// </summary>
        /// <param name="opcAddress">Address of the parameter</param>
        /// <param name="channel">Channel</param>
        /// <param name="parameterName">Name</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IParameter GetParameter(OpcAddress opcAddress, IChannelInfo channel, string parameterName)
        {
            IParameter parameter;
            // The factory supplies the parameter definition, and GetParameterInternal fills it
            // with the value read from the device. The result is null while reloading, when the
            // channel's connection is lost, or when the address has no leaf.
            parameter = m_parameterFactory.FromNameAndChannel(channel, parameterName);
            return GetParameterInternal((DRAVEVIO.DriveStartup.DriveConnectivity.Parameters.Parameter)parameter, opcAddress, channel);
        }

        /// <summary>
        /// Gets the properties of a parameter (description, range of values) using its address
        /// </summary>
        /// <param name="opcAddress">The address representing the parameter.</param>
        /// <returns>The properties obtained from OPC or Empty in case of any error</returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParameterProperties GetParameterProperties(OpcAddress opcAddress)
        {
            ParameterProperties returnValue;

            // Called outside the try block, so a missing connection surfaces as
            // InvalidOperationException instead of being turned into Empty.
            AssertValidConnection();
            try
            {
                // Single throws when no board, or more than one board, has the address's node and
                // channel numbers. The catch below maps that case, like any server error, to
                // ParameterProperties.Empty.
                Board board = m_boards.Single(x => x.Channel.NodeNumber == opcAddress.NodeNumber && x.Channel.ChannelNumber == opcAddress.ChannelNumber);
                if (board == null || board.Channel == null)
                {
                    returnValue = ParameterProperties.Empty;
                }
                else
                {
                    // The leaf found under the full address supplies the properties; a missing
                    // leaf yields Empty.
                    IDataItem dataItem = (IDataItem)OpcServer.GetLeaf(opcAddress.GetFullAddress());
                    returnValue = (dataItem != null) ? new ParameterProperties(dataItem, board.Channel,  m_displayFormatConverter) : ParameterProperties.Empty;
                }
            }
            catch
            {
                returnValue = ParameterProperties.Empty;
            }
            return returnValue;
        }

        /// <summary>
        /// Initializes communication with the server, rebuilds the boards and channels and sets the default channel.
        /// NOTE: from server side this operation is similar to an Ansi "connect" server, while an OPC server is considered similar with an OPC client (application).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InitializeCommunication()
        {
            // The finally block raises ConnectionStatusChanged on success and on failure alike, so
            // listeners also hear about a failed attempt. If a handler throws there, that
            // exception replaces any exception from this block.
            try
            {
                // An existing device connection is closed through the navigation manager before
                // the boards are rebuilt.
                if (IsConnectedToDevice) { CloseCommunication(); }

                // Old boards are cleared first, so their drive handlers are detached before the
                // new boards attach their own. RebuildChannels then derives m_channels from the
                // new board list.
                ClearBoards();
                CreateBoards();
                RebuildChannels();

                // No channel means no usable drive, so the method throws instead of returning
                // false. The boards just created are left in m_boards.
                if (!m_channels.Any()) { throw new NoDriveFoundException(ResourcesLib.Languages.Translator.Translate(Constants.CannotConnectToDrive)); }

                // Language sources are registered for each channel before the default language is
                // applied, because SetDriveLanguageOnAllChannels only reaches sources the language
                // service already holds.
                RegisterDriveLanguageSourceForAllChannels();
                SetDriveLanguageOnAllChannels();

                // The first channel in board order becomes DefaultChannel.
                SetDefaultChannel();
            }
            finally { OnConnectionStatusChanged(EventArgs.Empty); }

            // An empty channel list has already thrown above, and without a server no boards are
            // built, so a normal return here reports a connected device.
            return IsConnectedToDevice;
        }
        #endregion

        #region IDriveConnectorConfigurator Members
        /// <summary>
        /// Returns TRUE if requested parameter can be returned by server <para/>
        /// Returns FALSE if requested parameter is not supported by server or if there are communication issues <para/>
        /// <para/>
        /// <em>NOTE</em>: <em> To activate this service, the communication state must have been verified previously <para/>
        /// </em>
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual bool IsReadableNow(Api.Drive.OpcAddress opcAddress, IChannelInfo channel)
        {
            // No connection check is made. Any exception, including one caused by a missing
            // server, is reported as false, and a null data item also means the address is not
            // readable.
            try { return OpcServer.GetDataItem(opcAddress.GetFullAddress(), false) != null; }
            catch { return false; }
        }

        /// <summary>
        /// Gets all available drive languages:
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<IDriveLanguageSourceItem> ListDriveLanguagesForChannel(IChannelInfo ch)
        {
            // This is an iterator, so nothing here runs until the caller enumerates the result. A
            // platform without a LanguagesList address yields an empty sequence.
            if (specialParameters[ch.BoardPlatform].LanguagesList == null) { yield break; }

            IParameter p = null;
            DriveLanguageSourceItem dli = null;
            // C# does not allow yield return inside a try block that has a catch clause, so the
            // parameter is read here and yielded afterwards. Any failure, including a missing
            // connection, is logged as a warning and leaves p null.
            try
            {
                AssertValidConnection();
                ParameterAddress address = specialParameters[ch.BoardPlatform].LanguagesList;
                OpcAddress opcAddress = (OpcAddress)address.ToOpcParameterFormat(ch);
                IParameter par = m_parameterFactory.FromNameAndChannel(ch, address.RelativeAddress);
                p = GetParameterInternal(par, opcAddress, ch);
            }
            catch (Exception e)
            {
                m_loggerManager.LogWarning(string.Format(Utils.Resources.StringResources.ExceptionListDriveLanguagesForChannel, ch.Name, e.Message));
            }

            if (p == null) { yield break; }

            // An enum parameter contributes each of its possible values; any other parameter
            // contributes only its current value. Each value is expected to be a string holding an
            // integer language code. ToDriveLanguageSourceItem drops values that do not parse or
            // that map to CUST.
            EnumParameter parEn = p as EnumParameter;
            if (parEn != null)
            {
                foreach (var item in parEn.PossibleValues)
                {
                    dli = ToDriveLanguageSourceItem((string)item.Value);
                    if (dli != null)
                        yield return dli;
                }
            }
            else
            {
                dli = ToDriveLanguageSourceItem((string)p.Value);
                if (dli != null)
                    yield return dli;
            }
        }

        /// <summary>
        /// Checks if the parameter at the specified address is available and gets its description.
        /// </summary>
        /// <param name="opcAddress">drive node, channel and parameter address</param>
        /// <param name="channel">channel of the parameter</param>
        /// <returns>true and the description if the parameter is found, false and an empty string if not</returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Tuple<bool, string> ParameterPresenceAndDescription(OpcAddress opcAddress, IChannelInfo channel)
        {
            try
            {
                // Throws when no device is connected, when the channel has lost its connection, or
                // when its status word has a connection-lost bit. The catch below turns each of
                // these into the not-found result.
                AssertValidConnection(channel, Api.Constants.TheConnectionToTheDeviceHaveBeenInterrupted);

                IDataItem item = OpcServer.GetDataItem(opcAddress.GetFullAddress(), true);
                if (item != null)
                {
                    // The item's own name is the fallback description; a non-empty Name from the
                    // factory's parameter replaces it. Example: if the factory parameter has an
                    // empty Name, item.Name is returned as the description.
                    var description = item.Name;
                    var p = m_parameterFactory.FromName(item.Name);
                    if (!string.IsNullOrEmpty(p.Name))
                    {
                        description = p.Name;
                    }
                    return new Tuple<bool, string>(true, description);
                }
                return new Tuple<bool, string>(false, string.Empty);
            }
            catch
            {
                // Any exception, whether from the connection check, the server or the factory,
                // gives false with an empty description.
                return new Tuple<bool, string>(false, string.Empty);
            }
        }

        /// <summary>
        /// Force raising the <see cref="ConnectionStatusChanged"/> event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RaiseOnConnectionStatusChanged()
        {
            if (EnableRaisingEvents) { OnConnectionStatusChanged(EventArgs.Empty); }
        }

        /// <summary>
        /// This functions gets a value from the device using the specified OpcAddress.
        /// The value is obtained directly from the device each time the function is called. It is not previoulsy read nor buffered in any way before returning.
        /// The channel argument gives information about the type of the device that is queried and where to look for the display format. 
        /// </summary>
        /// <param name="opcAddress">A valid OPC address</param>
        /// <returns>The value of the specified address in its original type.</returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormattedValue Read(OpcAddress opcAddress, IChannelInfo channel)
        {
            string addressString;
            object value;
            Core.Lib.Interface.IDataItem taggedData;
            DriveParameterAttributes attributes;
            int displayFormat;
            // Read makes no connection check. During a reload it returns null instead of querying
            // the server.
            if (m_bReloadingParameters) { return null; }
            addressString = opcAddress.GetFullAddress();
            // Addresses containing the separator are resolved to a data item and decoded with that
            // item's attributes. Other addresses are read as a bare value, and their display
            // format comes from a companion address.
            if (addressString.Contains(Constants.OPC_ADDRESS_SEPARATOR))
            {
                taggedData = (IDataItem)OpcServer.GetLeaf(addressString);
                if (taggedData != null)
                {
                    attributes = new DriveParameterAttributes(taggedData);
                    return (FormattedValue)m_displayFormatConverter.Decode(
                        channel.DisplayFormatDecoder, attributes, taggedData.Value, taggedData);

                }
                return null;
            }
            // A null read returns null without decoding.
            value = OpcServer.ReadValue(addressString);
            if (value == null)
            {
                return null;
            }
            else
            {
                // ReadDisplayFormatValue falls back to 0 when the companion value cannot be read.
                // The runtime type of the value just read is passed to the decoder as its type.
                displayFormat = ReadDisplayFormatValue(opcAddress);
                return (FormattedValue)m_displayFormatConverter.Decode(
                    channel.DisplayFormatDecoder, displayFormat, value.GetType(), value, null);
            }
        }

        /// <summary>
        /// Get the data format decoder, type and DF caption according to the given OPC address
        /// </summary>
        /// <param name="opcAddress">The OpcAddress ID for which the informations are needed</param>
        /// <returns>The formatting decoder and type for use in the subscription</returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AddressFormattingProperties ReadDecodersForSubscription(OpcAddress opcAddress)
        {
            AddressFormattingProperties result;
            Core.Lib.Interface.IDataItem dataItem;
            DriveParameterAttributes attributes;

            // The connection check comes before the reload test, so a disconnected connector
            // throws even while a reload is flagged.
            AssertValidConnection();
            if (m_bReloadingParameters) { return null; }

            result = new AddressFormattingProperties();
            // Single throws InvalidOperationException when no board, or more than one board,
            // matches the node and channel. Unlike in GetParameterProperties, nothing here catches
            // it.
            var board = m_boards.Single(x => x.Channel.NodeNumber == opcAddress.NodeNumber && x.Channel.ChannelNumber == opcAddress.ChannelNumber);
            result.Decoder = board.Channel.DisplayFormatDecoder;

            // Decoders that do not need a display format value are answered without asking the
            // server: format 0 and no canonical type.
            if (!result.Decoder.IsDisplayFormatValueRequired)
            {
                result.DisplayFormat = 0;
                result.CanonicalType = null;
                return result;
            }

            // Only a decoder that needs the format reaches the server. A missing leaf gives null
            // rather than a partly filled result.
            dataItem = (IDataItem)OpcServer.GetLeaf(opcAddress.GetFullAddress());
            if (dataItem == null)
            {
                return null;
            }

            attributes = new DriveParameterAttributes(dataItem);
            result.DisplayFormat = attributes.DisplayFormatValue;
            result.CanonicalType = attributes.CanonicalType;
            return result;
        }

        /// <summary>
        /// Set the default channel to the first <see cref="DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.IChannelInfo"/> from <see cref="m_channels">m_channels.</see>
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDefaultChannel()
        {
            // FirstOrDefault gives null when m_channels is empty, which clears DefaultChannel.
            SetDefaultChannel(m_channels.FirstOrDefault());
        }

        /// <summary>
        /// Sets the default channel to the passed channel.
        /// </summary>
        /// <param name="channel">Channel to be used as default channel.</param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDefaultChannel(IChannelInfo channel)
        {
            // Any channel, including null or one not in m_channels, is accepted as is.
            DefaultChannel = channel;
        }

        /// <summary>
        ///     Sets a drive language as default for a chanel
        /// </summary>
        /// <param name="ch">the chanell</param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void SetDriveLanguageForChannel(IChannelInfo ch, IDriveLanguageSourceItem driveLanguage, object value)
        {
            // Only platforms with a LanguageSwitchParameter are written to. The value is written
            // raw to that parameter's address on this channel.
            if (specialParameters[ch.BoardPlatform].LanguageSwitchParameter != null)
            {
                TryWriteRaw((OpcAddress)specialParameters[ch.BoardPlatform].LanguageSwitchParameter.ToOpcFormat(ch), value);
            }
        }

        /// <summary>
        /// Write a value to a drive parameter
        /// Return the value that was sucessfully written.
        /// </summary>
        /// <param name="opcAddress"></param>
        /// <param name="value">The value to write with it's type inferred from the input. Must be a primitive(int, uint, float, etc) or string type.</param>
        /// <param name="channel"></param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Write(OpcAddress opcAddress, FormattedValue value, IChannelInfo channel)
        {
            object convertedValue;
            IDataItem dataItem;
            object result;

            // Throws InvalidOperationException when no device is connected. Throws
            // ConnectionLostException when the channel is marked lost or its status word has a
            // connection-lost bit.
            AssertValidConnection(channel, Constants.TheConnectionToTheDeviceHaveBeenInterrupted);
            // A write during a parameter reload is refused with WriteFailedException, which
            // carries the value as a string and the full address.
            if (m_bReloadingParameters) { throw new WriteFailedException((string)value.Value, opcAddress.GetFullAddress()); }

            // The value is encoded with the channel's encoder before either write path, so both
            // paths send the same converted value. The method returns that converted value, not
            // the result the server writes back.
            convertedValue = m_displayFormatConverter.Encode(channel.DisplayFormatEncoder, value);
            dataItem = value != null ? value.DataItem : null;

            // Without a data item, the write goes by address through TryWriteRaw, where any
            // nonzero result or an active reload counts as failure. With a data item, the server
            // writes to the item directly and only a Failed result is an error.
            if (dataItem == null)
            {
                if (!TryWriteRaw(opcAddress, convertedValue)) { throw new WriteFailedException((string)value.Value, opcAddress.GetFullAddress()); }
                return convertedValue;
            }

            result = null;
            if (((IServer)OpcServer).WriteValue(dataItem, convertedValue, out result) == ParameterWriteResult.Failed)
            {
                throw new WriteFailedException((string)value.Value, opcAddress.GetFullAddress());
            }
            return convertedValue;
        }

        /// <summary>
        /// Write a value to a drive parameter.
        /// </summary>
        /// <param name="opcAddress"></param>
        /// <param name="value">A primitive (int, uint, float) or string type</param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteValue(OpcAddress opcAddress, string value, IChannelInfo channel)
        {
            string addressString;
            object convertedValue;
            Core.Lib.Interface.IDataItem taggedData;
            DriveParameterAttributes attributes;
            FormattedValue formatedValue;
            object result;

            AssertValidConnection(channel, Constants.TheConnectionToTheDeviceHaveBeenInterrupted);
            // During a reload the write is skipped without an error, unlike Write, which throws.
            if (m_bReloadingParameters) { return; }
            addressString = opcAddress.GetFullAddress();
            // Addresses without the separator send the string unchanged; only addresses containing
            // the separator are encoded.
            convertedValue = value;
            if (addressString.Contains(Constants.OPC_ADDRESS_SEPARATOR))
            {
                taggedData = (IDataItem)OpcServer.GetLeaf(addressString);
                if (taggedData != null)
                {
                    attributes = new DriveParameterAttributes(taggedData);
                    // The string is wrapped in a FormattedValue whose display unit comes from the
                    // item's canonical type and display format. The item is attached, and the
                    // result is encoded for the channel.
                    formatedValue = new FormattedValue(
                        new DisplayUnit(attributes.CanonicalType, (DisplayFormatEnum)attributes.DisplayFormatValue), value);
                    formatedValue.DataItem = taggedData;
                    convertedValue = m_displayFormatConverter.Encode(channel.DisplayFormatEncoder, formatedValue);
                }
                else
                {
                    // A missing item and a failed server write both end in the same translated
                    // 'not available' message, with the value and address filled in.
                    throw new Exception(string.Format(ResourcesLib.Languages.Translator.Translate(Constants.CannotWriteTheValueTheParameterIsNotAvailable), value, addressString));
                }

                result = null;
                if (((IServer)OpcServer).WriteValue(taggedData, convertedValue, out result) == ParameterWriteResult.Failed)
                {
                    throw new Exception(string.Format(ResourcesLib.Languages.Translator.Translate(Constants.CannotWriteTheValueTheParameterIsNotAvailable), value, addressString));
                }
                return;
            }
            // A nonzero result from the address-based write throws the same translated message.
            if (!TryWriteRaw(opcAddress, convertedValue))
            {
                throw new Exception(string.Format(ResourcesLib.Languages.Translator.Translate(Constants.CannotWriteTheValueTheParameterIsNotAvailable), value, addressString));
            }
        }
        #endregion

        #endregion

        #region Protected Methods and Members
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void AssertValidConnection()
        {
            // Only the device check is made here. The overload that takes a channel also tests the
            // channel's lost state and status bits.
            if (!IsConnectedToDevice) { throw new InvalidOperationException(ResourcesLib.Languages.Translator.Translate(Constants.CantPerformOperationBoardNotOpened)); }
        }

        /// <summary>
        ///     Gets DriveLanguageSource for selected channel 
        /// </summary>
        /// <param name="ch">the channel</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected IDriveLanguageSource FetchDriveLanguageSourceForChannel(IChannelInfo ch)
        {
            IDriveLanguageSource driveLanguageSource = null;

            // BCU channels get a Unicos language source; every other platform gets the
            // unknown-board source. Both are constructed with this connector, the channel and the
            // logger.
            if (ch.BoardPlatform == BoardPlatformType.BCU)
            {
                driveLanguageSource = new UnicosDriveLanguagesSource((IDriveConnectivityService)this, ch, m_loggerManager);
            }
            else
            {
                driveLanguageSource = new UnknownBoardDriveLanguagesSource((IDriveConnectivityService)this, ch, m_loggerManager);
            }
            return driveLanguageSource;
        }

        /// <summary>
        /// Gets a parameter with Value populated - queried from the device (returns null if the channel connection is lost)
        /// </summary>
        /// <param name="parameter">Parameter definition</param>
        /// <param name="opcAddress">Address of the parameter</param>
        /// <param name="channel">Channel</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected IParameter GetParameterInternal(IParameter parameter, OpcAddress opcAddress, IChannelInfo channel)
        {
            Core.Lib.Interface.IDataItem taggedData;
            DriveParameterAttributes attributes;
            FormattedValue formattedValue;
            string defaultValue;
            // Returns null rather than throwing while reloading, when the channel reports
            // ConnectionLost, or when the server has no leaf at the address.
            if (m_bReloadingParameters) { return null; }

            if (channel.ChannelStatus == ChannelStatus.ConnectionLost) { return null; }

            taggedData = (IDataItem)OpcServer.GetLeaf(opcAddress.GetFullAddress());
            if (taggedData == null) 
            { 
                return null; 
            }
            attributes = new DriveParameterAttributes(taggedData);
            formattedValue = (FormattedValue)m_displayFormatConverter.Decode(
                channel.DisplayFormatDecoder, attributes, taggedData.Value, taggedData);
            // The default value is decoded with the display format and data type taken from the
            // decoded current value. Inside DecodeDefaultValue, a null default from the item
            // becomes the type's zero value or an empty string.
            defaultValue = DecodeDefaultValue(taggedData.DefaultValue, channel.DisplayFormatDecoder,
                (int)formattedValue.DisplayUnit.DisplayFormat, formattedValue.DisplayUnit.DataType);

            // The factory combines the template parameter, the decoded value, the item's
            // attributes and the decoded default into the returned parameter.
            return (IParameter)m_parameterFactory.CreateParameter(
                channel, formattedValue, attributes, parameter, defaultValue, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnConnectionStatusChanged(EventArgs e)
        {
            // A handler exception is logged and rethrown, so it reaches whatever triggered the
            // notification, such as the finally block of InitializeCommunication.
            try
            {
                if (EnableRaisingEvents)
                {
                    m_loggerManager.DebugLog("DriveConnector - OnConnectionStatusChanged");
                    if (ConnectionStatusChanged == null) { return; }

                    this.ConnectionStatusChanged(this, e);
                }
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, "Error raising ConnectionStatusChanged event");
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnDisconnecting(EventArgs e)
        {
            // In this class it is raised from ResetConnection, before language sources, channels
            // and boards are cleared.
            if (EnableRaisingEvents)
            {
                m_loggerManager.DebugLog("DriveConnector - OnConnectionStatusChanged");
                if (Disconnecting != null)
                {
                    Disconnecting(this, e);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnReloadParametersFinished()
        {
            try
            {
                // Exceptions from listeners are logged with a translated message and rethrown to
                // the caller.
                if (EnableRaisingEvents)
                {
                    if (ReloadParametersFinished != null)
                    {
                        ReloadParametersFinished(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e, Api.Events.ReloadParametersEvent.Translator.Translate(Api.Events.ReloadParametersEvent.ErrorInFunction));
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnReloadSubscriptionRequest(EventArgs e)
        {
            if (EnableRaisingEvents)
            {
                EventsExtensions.Raise(ReloadSubscriptionRequest, this, e);
            }
        }

        /// <summary>
        /// Reads a value from the device. The function parameters are primitives (int, float, string). 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected object ReadRaw(OpcAddress opcAddress, IChannelInfo channel)
        {
            // Checks the connection and the channel first. ReadValue still returns null during a
            // reload or when no server is held.
            AssertValidConnection(channel, Api.Constants.TheConnectionToTheDeviceHaveBeenInterrupted);
            return ReadValue(opcAddress);
        }

        /// <summary>
        /// Registers DriveLanguageSource for all available channels
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RegisterDriveLanguageSourceForAllChannels()
        {
            // Each channel gets its own source, registered with the language service.
            // ResetConnection later removes the sources that are OpcDriveLanguagesSource
            // instances.
            foreach (var ch in m_channels)
            {
                RegisterDriveLanguageSourceForChannel(ch);
            }

        }

        /// <summary>
        ///     Register DriveLanguageSource for specified channel
        /// </summary>
        /// <param name="ch"></param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RegisterDriveLanguageSourceForChannel(IChannelInfo ch)
        {
            IDriveLanguageSource ldl = FetchDriveLanguageSourceForChannel(ch);
            m_driveLanguageService.AddLangaugeSource(ldl);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void RiseChannelStatusChanged(ChannelStatusChangedEventArgs e)
        {
            // The handler is copied to a local before the null test, so an unsubscribe on another
            // thread between the test and the call cannot leave a null delegate to invoke.
            if (!EnableRaisingEvents) { return; }
            EventHandler<ChannelStatusChangedEventArgs> channelEvent = this.ChannelStatusChanged;
            if (channelEvent == null) { return; }
            channelEvent(this, e);
        }

        /// <summary>
        ///     Sets default drive language for all channels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void SetDriveLanguageOnAllChannels()
        {
            // get selected DriveLanguage from the service
            this.DefaultDriveLanguage = (IDriveLanguageSourceItem)m_driveLanguageService.GetDriveDefaultLanguage();
            // The service's default language is stored in DefaultDriveLanguage before it is
            // applied, so the property matches the last language pushed to the sources.
            SetDriveLanguageOnAllChannels(this.DefaultDriveLanguage);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void SetDriveLanguageOnAllChannels(IDriveLanguageSourceItem driveLanguage)
        {
            // Nothing is applied when there is no default or the language is CUST. Only sources
            // that are OpcDriveLanguagesSource instances receive the new language.
            if (driveLanguage == null) { return; }
            if (driveLanguage.DriveLanguageEnum == DriveLanguageEnum.CUST) { return; }

            m_driveLanguageService.ListLangaugeSources().
                       Where(sds => sds is OpcDriveLanguagesSource).
                       ForEach(ds => ds.SetCurrentDriveLanguage(driveLanguage));
        }

        /// <summary>
        /// Used to write a value to the drive without protentially unwanted conversions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void WriteRaw(OpcAddress opcAddress, object value, IChannelInfo channel)
        {

            // Throws on a missing connection or lost channel before writing. Also throws a
            // translated 'not available' exception when the server returns nonzero or a reload is
            // active.
            AssertValidConnection(channel, Constants.TheConnectionToTheDeviceHaveBeenInterrupted);
            if (!TryWriteRaw(opcAddress, value)) { throw new Exception(string.Format(ResourcesLib.Languages.Translator.Translate(Constants.CannotWriteTheValueTheParameterIsNotAvailable), value, opcAddress.GetFullAddress())); }
        }
        #endregion

        #region Private Methods and Members
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateBoards()
        {
            // Builds a board for each non-null drive the server reports, skipping drives for which
            // the factory returns no board. Each kept board gets its drive handlers attached
            // before it joins m_boards.
            IList<Core.Lib.Interface.IDeviceDrive> ep2sDrive = null;
            if (OpcServer != null)
            {
                ep2sDrive = (OpcServer as IOpcServer)?.GetDrives();
            }
            if (ep2sDrive == null) { return; }

            foreach (Core.Lib.Interface.IDeviceDrive drive in ep2sDrive)
            {
                if (drive == null) { continue; }
                Board board = (Board) m_boardFactory.CreateBoard(drive, OpcServer);
                if (board == null) { continue; }

                AttachDriveEvents(board.Drive, true);
                m_boards.Add(board);
            }

        }

        /// <summary>
        /// Detaches the event handlers of all boards and removes the boards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearBoards()
        {
            // A null entry passes through as a null drive, which AttachDriveEvents ignores.
            foreach (Board board in m_boards)
            {
                AttachDriveEvents(board?.Drive, false);
            }
            m_boards.Clear();
        }

        #region PubSubEvent - SetDefaultLanguage
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void AttachEventHandler_SetDefaultLanguage()
        {
            // Detaching first keeps a single subscription per source when this method is called
            // again.
            DetachEventHandler_SetDefaultLanguage();
            if (m_driveService != null)
            {
                // When the drive service finishes refreshing all drives, ReloadDrives runs and the
                // event is republished on the aggregator.
                m_driveService.RefreshAllDrivesFinished += OnRefreshAllDrivesFinished;
            }
            if (m_eventAgregator != null)
            {
                var defaultLanguageChanged = m_eventAgregator.GetEvent<DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveDefaultLanguageChangedEvent>();
                if (defaultLanguageChanged != null)
                {
                    defaultLanguageChanged.Subscribe(OnDriveLanguageChanged);
                }
            }
            if (m_driveLanguageList != null)
            {
                // A default-language change from the language list is forwarded to the drive
                // language service.
                m_driveLanguageList.DefaultLanguageChanged += OnDefaultLanguageChanged;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void DetachEventHandler_SetDefaultLanguage()
        {
            if (m_driveLanguageList != null)
            {
                m_driveLanguageList.DefaultLanguageChanged -= OnDefaultLanguageChanged;
            }
            if (m_eventAgregator != null)
            {
                m_eventAgregator.GetEvent<DriveDefaultLanguageChangedEvent>().Unsubscribe(OnDriveLanguageChanged);
            }
            if (m_driveService != null)
            {
                m_driveService.RefreshAllDrivesFinished -= OnRefreshAllDrivesFinished;
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRefreshAllDrivesFinished(object sender, EventArgs e)
        {
            // The aggregator event is published after the reload and does not depend on
            // EnableRaisingEvents. If ReloadDrives throws, nothing is published.
            ReloadDrives();
            this.m_eventAgregator.GetEvent<DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.RefreshAllDrivesFinishedEvent>().Publish(e);
        }

        /// <summary>
        /// Attaches or detaches the connection and item change handlers of the <paramref name="drive"/> and of its parameter source.
        /// </summary>
        /// <param name="drive"></param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AttachDriveEvents(Core.Lib.Interface.IDeviceDrive drive, bool attach)
        {
            // A null drive is ignored, which ClearBoards relies on for null board entries.
            if (drive == null) { return; }
            Core.Lib.Interface.IDriveParameterSource drivePrmSource = drive.GetParameterSource();
            if (attach)
            {
                drive.ConnectionChanged += OnDriveConnectionChanged;
                drive.DriveItemChanged += OnDriveItemChanged;
                // For the parameter source, the handler is removed before it is added, so
                // attaching the same source twice still leaves one subscription.
                drivePrmSource.ConnectionChanged -= OnParameterSourceConnectionChanged;
                drivePrmSource.ConnectionChanged += OnParameterSourceConnectionChanged;
            }
            else
            {
                drive.ConnectionChanged -= OnDriveConnectionChanged;
                drive.DriveItemChanged -= OnDriveItemChanged;
                drivePrmSource.ConnectionChanged -= OnParameterSourceConnectionChanged;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private String DecodeDefaultValue(object value, Api.DisplayFormat.IDisplayFormatDecoder dfDecoder, int displayFormatValue, Type type)
        {
            // A null value is replaced before decoding. A value type gets its default instance, so
            // an int becomes 0; a reference type or a missing type becomes an empty string.
            if (value == null)
            {
                if (type != null && type.IsValueType)
                {
                    value = Activator.CreateInstance(type);
                }
                else
                {
                    value = string.Empty;
                }
            }
            // A null decode result is returned as null; otherwise the decoded value is cast to
            // string.
            FormattedValue decoded = (FormattedValue)m_displayFormatConverter.Decode(dfDecoder, displayFormatValue, type, value, null);
            if (decoded == null)
            {
                return null;
            }
            return (string)decoded.Value;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DriveLanguageSourceItem ToDriveLanguageSourceItem(string value)
        {
            int l;
            Api.DriveLanguageEnum driveLanguageEnum;
            // Example: "abc" fails to parse and gives null. A number is cast to DriveLanguageEnum,
            // mapped to a culture and mapped back by culture name, so the result is whatever
            // ToEnum gives for that name, not the parsed number itself.
            if (!int.TryParse(value, out l)) { return null; }
            driveLanguageEnum = DriveLanguageMapper.ToEnum(DriveLanguageMapper.ToCultureInfo((DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLanguageEnum)l).Name);
            // Results that map to CUST are dropped. The new language's flag is set only when the
            // enum is RTL.
            if (driveLanguageEnum == DriveLanguageEnum.CUST) { return null; }
            return new DriveLanguageSourceItem(
                new DriveLanguage(
                    driveLanguageEnum, driveLanguageEnum == DriveLanguageEnum.RTL));
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReloadDrives()
        {
            // With a serial connection option, no automatic connect is attempted.
            if (Core.Utils.InstanceContainer.ConnectionOptions == ConnectionEnum.Serial) { return; }
            // Example: with no server, or with a null or empty drive list, the count defaults to 0
            // and nothing happens. With three drives, InitializeCommunication runs, and it throws
            // NoDriveFoundException if none of them yields a channel.
            int? driveCount = OpcServer?.GetDrives()?.Count;
            if (driveCount.GetValueOrDefault() == 0) { return; }
            InitializeCommunication();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetConnection()
        {
            // Disconnecting is raised while channels and boards still exist. After they are
            // cleared, IsConnectedToDevice is false, and that is the state ConnectionStatusChanged
            // listeners then observe.
            OnDisconnecting(EventArgs.Empty);
            RemoveOpcDriveLanguageSources();
            m_channels.Clear();
            ClearBoards();
            OnConnectionStatusChanged(EventArgs.Empty);
            m_loggerManager.LogImportantInfo("Error communicating with the device, resetting");
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDefaultLanguageChanged(object sender, DriveDefaultLanguageChangeEventArgs e)
        {
            m_driveLanguageService.SetDriveDefaultLanguage(e.DriveDefaultLanguage);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDriveConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Only DriveDestroy events refresh a board. The board is found by the event's node and
            // channel, and SingleOrDefault throws if more than one board matches.
            if (e == null) { return; }
            if (e.EventType == ConnectionEventType.DriveDestroy)
            {
                Board foundBoard = m_boards?.SingleOrDefault(x => x.Channel.NodeNumber == e.Node && x.Channel.ChannelNumber == e.Channel);
                if (foundBoard != null) { RefreshBoardStatus(foundBoard); }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDriveItemChanged(object sender, DriveItemChangedEventArgs e)
        {
            // The board is found from the sending drive's own node and channel, not from the event
            // arguments.
            Core.Lib.Interface.IDeviceDrive drive = sender as Core.Lib.Interface.IDeviceDrive;
            if (drive == null || e == null) { return; }
            Board foundBoard = m_boards?.SingleOrDefault(x => x.Channel.NodeNumber == drive.DriveNode && x.Channel.ChannelNumber == drive.Channel);
            if (foundBoard != null)
            {
                RefreshBoardStatus(foundBoard);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDriveLanguageChanged(DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLanguageChangedEventArgument e)
        {
            // Re-reads the default language from the language service and applies it to the OPC
            // language sources.
            this.SetDriveLanguageOnAllChannels();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemoveOpcDriveLanguageSources()
        {
            // ToList takes a snapshot of the matching sources, so removing them does not change
            // the sequence being enumerated.
            this.m_driveLanguageService.ListLangaugeSources().
                                        Where(sds => sds is OpcDriveLanguagesSource).
                                        ToList().ForEach(ds => this.m_driveLanguageService.RemoveLangaugeSource(ds));
        }


        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnParameterSourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {

            // CommonConnect starts a reload only while a device is connected: the flag is set and
            // subscribers are asked to reload their subscriptions.
            if (e.EventType == ConnectionEventType.CommonConnect)
            {
                if (!IsConnectedToDevice) { return; }
                m_bReloadingParameters = true;
                OnReloadSubscriptionRequest(EventArgs.Empty);
                return;
            }
            if (e.EventType == ConnectionEventType.CommonDisconnect)
            {
                // CommonDisconnect matters only while a reload is in progress. The flag is cleared
                // first, so handlers of ReloadParametersFinished and ConnectionStatusChanged can
                // already read and write.
                if (!m_bReloadingParameters) { return; }
                m_bReloadingParameters = false;
                OnReloadParametersFinished();
                OnConnectionStatusChanged(EventArgs.Empty);
                return;
            }
            if (e.EventType == ConnectionEventType.RescanRequest)
            {
                // A rescan request ends any reload and, through ResetConnection, tears down
                // boards, channels and OPC language sources.
                m_bReloadingParameters = false;
                ResetConnection();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ReadDisplayFormatValue(OpcAddress address)
        {
            int displayFormat;
            try
            {
                // The display format is read from the same address with the _DataInternalFormatRaw
                // suffix. Example: a raw value of 5 or "5" gives 5. A null read gives 0, and a
                // value Convert.ToInt32 cannot handle is caught and also gives 0.
                object rawFormat = ReadValue((OpcAddress)address.Suffix("_DataInternalFormatRaw"));
                if (rawFormat == null) { return 0; }
                displayFormat = Convert.ToInt32(rawFormat);
            }
            catch (Exception)
            {
                displayFormat = 0;
            }
            return displayFormat;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object ReadValue(Api.Drive.OpcAddress address)
        {
            if (m_bReloadingParameters)
            {
                return null;
            }
            // Without a server or an address, the read is skipped, the address and server state
            // are written to the debug log, and null is returned.
            if (OpcServer != null && address != null)
            {
                return OpcServer.ReadValue(address.GetFullAddress());
            }
            m_loggerManager.DebugLog("Skipping read operation for address '{0}' since a PC initiated writing operation has been detected.", new object[]
            {
                (address != null) ? address.GetFullAddress() : "null", (OpcServer != null) ? "In use" : "null"
            });
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RebuildChannels()
        {
            // The channel list is rebuilt from scratch in board order, leaving out boards without
            // a channel, so the first entry later becomes DefaultChannel.
            m_channels.Clear();
            foreach (Board board in m_boards)
            {
                if (board != null && board.Channel != null)
                {
                    m_channels.Add(board.Channel);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateChannelStatus(Board source, int status)
        {
            if (source == null)
            {
                return;
            }
            IChannelInfo channel = source.Channel;
            if (channel == null)
            {
                return;
            }
            // The raw status word and the ChannelStatus translated from the drive are stored
            // together on the channel.
            channel.Status = status;
            channel.ChannelStatus = m_driveStatusTranslator.Translate(source.Drive);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshBoardStatus(Board board)
        {
            if (board == null)
            {
                return;
            }
            // Previous values are captured before the update, so the event can report both the old
            // and the new state.
            ChannelStatus previousChannelStatus = board.Channel.ChannelStatus;
            int previousStatus = board.Channel.Status;
            uint? statusWord = board.Drive.GetDriveStatusWord();
            // A drive that returns no status word counts as 0. Only a change in the status word
            // updates the channel and raises ChannelStatusChanged. Example: a previous status of
            // 0x10 and a null word give 0, which differs, so the event is raised; a previous 0 and
            // a null word change nothing.
            int currentStatus = (int)statusWord.GetValueOrDefault();
            if (previousStatus == currentStatus)
            {
                return;
            }
            UpdateChannelStatus(board, currentStatus);
            RiseChannelStatusChanged(new ChannelStatusChangedEventArgs(board.Channel, previousStatus, currentStatus, previousChannelStatus));
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AssertValidConnection(IChannelInfo channel, string operation)
        {
            // When no device is connected, the operation text is inserted into the translated
            // message.
            if (!IsConnectedToDevice)
            {
                throw new InvalidOperationException(string.Format(ResourcesLib.Languages.Translator.Translate(Constants.CantPerformOperationOnChannel), operation));
            }
            if (channel.ChannelStatus == ChannelStatus.ConnectionLost)
            {
                throw new ConnectionLostException(channel.BoardType);
            }
            // Example: a status of 0x41 against a mask of 0x40 leaves a nonzero result and throws;
            // against a mask of 0x02 it passes.
            if ((channel.Status & specialParameters[channel.BoardPlatform].ConnectionLostMask) != 0)
            {
                throw new ConnectionLostException(channel.BoardType);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool TryWriteRaw(OpcAddress address, object value)
        {
            // Success requires both that no reload is in progress and that the server result is
            // exactly 0. The reload test comes first, so nothing is sent to the server during a
            // reload.
            return !m_bReloadingParameters && OpcServer.WriteValue(address.GetFullAddress(), value) == 0;
        }
        #endregion
    }
}
