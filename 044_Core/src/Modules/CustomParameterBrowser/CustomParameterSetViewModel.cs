/*
 * Keeps a user-built set of drive parameters for a parameter browser window, and saves or restores
 * that set as serialized text. Parameters come in through AddOffLineParameter or, when a layout is
 * restored, through AddParameter. Each one is stored twice under one string key: as a
 * VirtualParameterAdapter in ParameterList and as a BrowserParameterItem in the Parameters
 * collection that the view shows. SerializedState turns ParameterList, the view's visible columns
 * and the window title into text, and rebuilds them from that text. Changes to the view's title
 * and columns go through the dispatcher proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Modules.ParameterBrowser.Views;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.CustomParameterBrowser;

public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
{
    private readonly IUnityContainer _container;

    private readonly IDispatcherProxy _dispatcherProxy;

    private readonly IEventAggregator _eventAggregator;

    private readonly ILocalizationProvider _localizationProvider;

    private readonly ICustomLogger _logger;

    private readonly IMessageWindowService _messageWindowService;

    private readonly ObservableCollection<BrowserParameterItem> _parameters;

    private readonly IParameterBrowserView _parameterSetView;

    /// <summary>
    /// Set to true while the SerializedState setter adds restored parameters, and set back to false
    /// once they are all added.
    /// </summary>
    private bool _setOnlineMode;

    private IDriveAccessibilityService _driveAccessibilityService;

    private IDriveParameterSource _driveParameterSource;

    private IBluetoothConnection _bluetoothConnection;

    private bool _showOpcReconnectInfo;

    private IServer _opcServer;

    private string _windowTitle;

    public event EventHandler<ParameterEventArgs> CopyWindow;

    private IDriveParameterSource _virtualParameterSource;

    private Dictionary<string, VirtualParameterAdapter> _parameterList;

    private Guid windowId;

    /// <summary>
    /// Wraps the field that the constructor fills with a new VirtualParameterSourceAdapter; the
    /// setter replaces it and does nothing else.
    /// </summary>
    public IDriveParameterSource DriveParameterSource
    {
        get
        {
            return _virtualParameterSource;
        }
        set
        {
            _virtualParameterSource = value;
        }
    }

    /// <summary>
    /// Keyed by the "address, type.group.index" string built in AddOffLineParameter; the dictionary
    /// is created once in the constructor, and its setter is private.
    /// </summary>
    public Dictionary<string, VirtualParameterAdapter> ParameterList
    {
        get
        {
            return _parameterList;
        }
        private set
        {
            _parameterList = value;
        }
    }

    public ObservableCollection<BrowserParameterItem> Parameters => _parameters;

    public string SerializedState
    {
        get
        {
            List<CustomParameterDTO> list = new List<CustomParameterDTO>();
            // Each parameter of the set is written out with its drive address, type, group and
            // index, and with the offline value it holds, so a restored layout shows the same
            // values.
            foreach (VirtualParameterAdapter virtualParameterAdapter in ParameterList.Values)
            {
                // The online view model is preferred for name, type, value names and decimals. If
                // neither view model exists, Name and ValueNames stay null, Type becomes Unknown
                // and DisplayDecimals becomes 0.
                ParameterViewModel shown = virtualParameterAdapter.OnlineParameterViewModel ?? virtualParameterAdapter.OfflineParameterViewModel;
                list.Add(new CustomParameterDTO
                {
                    DriveAddress = virtualParameterAdapter.DriveAddress,
                    ParameterType = virtualParameterAdapter.ParameterType,
                    Group = virtualParameterAdapter.Group,
                    Index = virtualParameterAdapter.Index,
                    Name = shown?.Name,
                    OfflineValue = virtualParameterAdapter.OfflineValue,
                    OfflineObjectValue = virtualParameterAdapter.OfflineValueObject,
                    Type = shown?.Type ?? DriveParameterType.Unknown,
                    ValueNames = shown?.ValueList,
                    DisplayDecimals = shown?.Parameter?.DisplayDecimals ?? 0
                });
            }

            CustomParamterBrowserState customParamterBrowserState = new CustomParamterBrowserState
            {
                VisibleColumns = _parameterSetView.VisibleColumns,
                ParameterList = list
            };
            // The state carries the window title, so a restored layout gets back its title.
            customParamterBrowserState.Title = WindowTitle;
            return ClassSerializer.Serialize(customParamterBrowserState);
        }
        set
        {
            // Null or empty text leaves the current set, title and columns unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            CustomParamterBrowserState state = new CustomParamterBrowserState();
            try
            {
                state = (CustomParamterBrowserState)ClassSerializer.Deserialize(value, state.GetType());
            }
            catch (ClassSerializationException)
            {
                // If the text cannot be read, the user is shown a dialog and the setter returns
                // before the title, parameters or columns change.
                _messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(_localizationProvider.GetTranslation("IDS_MODULE_PARAMETERBROWSER_LOADLAYOUTERROR_HEADER"), _localizationProvider.GetTranslation("IDS_MODULE_PARAMETERBROWSER_LOADLAYOUTERROR_TEXT"), new Guid("D766EE13-1C1B-4EC7-93B6-6C81C2DDC6D6")));
                return;
            }

            WindowTitle = state.Title;
            // The flag is raised only around the AddParameter calls for the restored parameters.
            SetOnlineMode(true);
            // A state without a parameter list still restores the title and columns.
            if (state.ParameterList != null)
            {
                foreach (CustomParameterDTO parameter in state.ParameterList)
                {
                    AddParameter(parameter);
                }
            }

            SetOnlineMode(false);
            // Columns are applied on the view through the dispatcher proxy, after every restored
            // parameter has been added.
            _dispatcherProxy.Invoke(delegate
            {
                _parameterSetView.VisibleColumns = state.VisibleColumns;
            });
        }
    }

    public IView View => _parameterSetView;

    public Guid WindowId
    {
        get
        {
            return windowId;
        }
        set
        {
            windowId = value;
        }
    }

    public string WindowTitle
    {
        get
        {
            return _windowTitle;
        }
        set
        {
            _windowTitle = value;
            // The field is updated at once; the view gets the title through the dispatcher proxy,
            // and the delegate reads the field at the moment it runs.
            _dispatcherProxy.Invoke(delegate
            {
                _parameterSetView.Title = _windowTitle;
            });
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CustomParameterSetViewModel(IServer opc, IParameterBrowserView view, IEventAggregator eventAggregator, IDriveAccessibilityService driveAccessibilityService, IMessageWindowService messageWindowService,IDispatcherProxy dispatcherProxy, ICustomLogger logger,ILocalizationProvider localizationProvider,IUnityContainer container
,IBluetoothConnection bluetoothConnection)
    {
        // Every instance gets a fresh window id; SerializedState neither stores nor restores it.
        WindowId = Guid.NewGuid();
        _container = container;
        _localizationProvider = localizationProvider;
        _logger = logger;
        _messageWindowService = messageWindowService;
        _driveAccessibilityService = driveAccessibilityService;
        _dispatcherProxy = dispatcherProxy;
        _bluetoothConnection = bluetoothConnection;
        _opcServer = opc;
        // The server may be null. When one is given, it must also implement IAuthenticatedServer,
        // or the cast throws.
        if (_opcServer != null)
        {
            ((IAuthenticatedServer)_opcServer).UserAuthenticationStateChanged += OnUserAuthenticationStateChanged;
        }
        _eventAggregator = eventAggregator;
        DriveParameterSource = new VirtualParameterSourceAdapter();
        ParameterList = new Dictionary<string, VirtualParameterAdapter>();
        _parameters = new ObservableCollection<BrowserParameterItem>();
        _parameterSetView = view;
        // Runs last, after the view, the parameter source and both collections have been assigned.
        RegisterViewEvents();
    }

    private void SetOnlineMode(bool onlineMode)
    {
        _setOnlineMode = onlineMode;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOffLineParameter(string driveAddress, string type, int group, int index, ParameterData parameterData)
    {
        // An address that OpcAddressParser cannot split into drive and parameter parts is ignored
        // without any notice.
        if (!OpcAddressParser.TryParse(driveAddress, out var driveAddress2, out var parameterAddress))
        {
            return;
        }

        // The key is built from address, type, group and index. For example, address A with type T,
        // group 5 and index 1 gives "A, T.5.1".
        string key = string.Format("{0}, {1}.{2}.{3}", driveAddress ,type,group,index);
        // A key that is already present is not added again, so a second call with the same
        // address, type, group and index changes nothing.
        if (ParameterList.ContainsKey(key))
        {
            return;
        }
        IServer opcServer = _opcServer;
        if (opcServer != null)
        {
            // Any live monitoring of this drive on the OPC server is stopped before the parameter
            // is shown with offline data.
            opcServer.StopMonitoring(new[] { driveAddress });
        }
        IDriveParameterSource driveParameterSource = CreateProxyForDrive(driveAddress);
        // The view model is built from the offline data that was passed in, not read from a drive;
        // parameterData is dereferenced, so it must not be null.
        ParameterViewModel parameterViewModel = CreateMissingParameterViewModel(group, index, parameterData.Name, parameterData.OfflineObjectValue, parameterData.ParameterType, parameterData.DisplayDecimals, parameterData.ValueNames, driveParameterSource);
        OfflineParameterViewModel offlineParameterViewModel = new OfflineParameterViewModel(parameterViewModel);
        OfflineParameterViewModel offlineParameter = offlineParameterViewModel;
        BrowserParameterItem item = CreateBrowserParameterItem(driveAddress2, parameterAddress, parameterViewModel, offlineParameter, key, true);
        VirtualParameterAdapter virtualParameterAdapter = new VirtualParameterAdapter(new DataItem()) { DriveAddress = driveAddress, ParameterType = type, Group = group, Index = index };
        virtualParameterAdapter.OfflineParameterViewModel = offlineParameter;
        // The same view model serves as the online model and, wrapped, as the offline model, so
        // SerializedState takes the name, type and decimals from it.
        virtualParameterAdapter.OnlineParameterViewModel = parameterViewModel;
        // The item and the adapter are added together under the same key, which keeps Parameters
        // and ParameterList in step; the view is refreshed after both are in.
        _parameters.Add(item);
        ParameterList.Add(key, virtualParameterAdapter);
        _parameterSetView.RefreshView(true);
    }
}
