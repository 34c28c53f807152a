/*
 * Opens, caches and closes view-model windows for one module and hands them to the window manager
 * for display. Each ActivateWindow variant gets a GUID for the request, resolves a new view model
 * from the Unity container only if that GUID is not already in the windows map, stores it with its
 * title data, and passes it to the window manager together with the RemoveWindow callback. Close
 * requests arrive as direct calls or through event aggregator events, and all of them end in
 * windowManager.CloseWindow by GUID. Initialize should run before any activation, because the
 * module name is part of every GUID. A language change re-titles every cached window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.ViewModel.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.WindowManager
{
	public class WindowActivator : IWindowActivator, IDisposable
	{
		#region private members

		private readonly ICustomLogger logger;
		private readonly IServer opcserver;
		private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
		private readonly IUserAuthenticationLogOnUIProcess driveLogOnUIProcess;
		private IDriveAuthenticationResolver driveAuthenticationResolver;
		private IEventAggregator eventAggregator;
		private bool disposed;
		private ILocalizationProvider localizationProvider;
		/// <summary>
		/// Null until Initialize runs. It is passed into every GUID lookup and stamped on each
		/// view, so calls made before Initialize use a null module name.
		/// </summary>
		private string nameOfTheModule;
		private IUnityContainer unityContainer;
		private IWindowMetadataCollector windowMetadataCollector;
		private IWindowManager windowManager;
		/// <summary>
		/// Cache of open windows keyed by the GUID from the metadata collector. ActivateWindow*
		/// adds entries, RemoveWindow drops them, and Dispose clears the map and sets it to null.
		/// </summary>
		private Dictionary<Guid, WindowData> windows;

		#endregion

		#region ctor

		public WindowActivator(IUnityContainer unityContainer, IWindowManager windowManager, ILocalizationProvider localizationProvider, IWindowMetadataCollector windowHelper, IEventAggregator eventAggregator,
			ICustomLogger logger, IServer opcserver, IDriveAuthenticationResolver driveAuthenticationResolver, IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess,
			IUsageAnalyticsCollector usageAnalyticsCollector)
		{
			this.logger = logger;
			this.opcserver = opcserver;
			this.driveAuthenticationResolver = driveAuthenticationResolver;
			this.driveLogOnUIProcess = userAuthenticationLogOnUIProcess;
			this.unityContainer = unityContainer;
			this.windowMetadataCollector = windowHelper;
			this.windowManager = windowManager;
			this.usageAnalyticsCollector = usageAnalyticsCollector;

			this.localizationProvider = localizationProvider;
			if (this.localizationProvider != null)
			{
				this.localizationProvider.LanguageChanging += this.LocalizationProvider_LanguageChanging;
			}

			this.eventAggregator = eventAggregator;
			if (this.eventAggregator != null)
			{
				// Unsubscribing before subscribing leaves this handler registered only once on the
				// shared event, even if it was already subscribed.
				DriveViewModelCloseRequestedEvent driveRequestCloseViewModelEvent = this.eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>();
				driveRequestCloseViewModelEvent?.Unsubscribe(this.OnDriveRequestToCloseWindow);
				driveRequestCloseViewModelEvent?.Subscribe(this.OnDriveRequestToCloseWindow);

				ViewModelCloseRequestEvent requestCloseViewModelEvent = eventAggregator.GetEvent<ViewModelCloseRequestEvent>();
				requestCloseViewModelEvent?.Unsubscribe(this.OnRequestToCloseWindow);
				requestCloseViewModelEvent?.Subscribe(this.OnRequestToCloseWindow);
			}

			this.windows = new Dictionary<Guid, WindowData>();
		}

		#endregion

		#region IWindowActivator implementation

		/// <summary>
		/// A connected drive that is not authenticated gets the logon UI, and is checked again
		/// afterwards. If it is still unauthenticated, null is returned and nothing is cached. A
		/// drive that is not connected skips authentication completely.
		/// </summary>
		public T ActivateWindow<T>(string drive, int channel, int drivenode, string translationKey, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null)
			where T : class, IDriveViewModel
		{
			if (this.opcserver.DriveConnected(channel, drivenode) && !this.driveAuthenticationResolver.IsAuthenticated(channel, drivenode))
			{
				this.driveLogOnUIProcess.Authenticate(channel, drivenode);

				if (!this.driveAuthenticationResolver.IsAuthenticated(channel, drivenode))
				{
					return null;
				}
			}

			// The GUID depends on module, drive, channel, node and the full type name, so
			// activating the same type for the same drive twice reuses the cached view model.
			Guid id = this.GetDriveWindowId(drive, channel, drivenode, typeof(T).ToString());
			if (!this.windows.ContainsKey(id))
			{
				T viewModel = this.unityContainer.Resolve<T>();
				viewModel.AttachToDrive(channel, drivenode);

				// The updater may rewrite translationKey by ref before it is stored. If it returns
				// false, the freshly resolved view model is dropped and never cached.
				if (updateViewModel != null && !updateViewModel(viewModel, ref translationKey))
				{
					return null;
				}

				this.windows[id] = new WindowData(viewModel, translationKey, drive, tabTooltipXPath);
			}

			// A cached model that has no view returns null, but its entry stays in the map.
			if (this.windows[id]?.Model?.View == null)
			{
				return null;
			}

			this.windows[id].Model.View.ModuleName = this.nameOfTheModule;
			
			this.usageAnalyticsCollector.PublishFormData(typeof(T).Name);
			// The lambdas read the map when they are invoked, so the window manager gets the
			// current serialized state and view rather than values captured now. RemoveWindow lets
			// it drop the entry by GUID.
			this.windowManager.Activate(id, this.windows[id].GetTitle(this.localizationProvider), this.nameOfTheModule, () => this.windows[id].Model.SerializedState, () => this.windows[id].Model.View, this.RemoveWindow, this.windows[id].GetTabTooltip(this.localizationProvider));

			return this.windows[id].Model as T;
		}

		public T ActivateWindow<T>(string identifier, string translationKey, bool useIdInWindowTitle = true, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null) where T : class, IViewModel
		{
			// A null identifier is treated as empty, so ActivateWindow(null, …) and
			// ActivateWindow("", …) resolve to the same GUID.
			if (identifier == null)
			{
				identifier = string.Empty;
			}

			Guid id = this.GetGenericWindowId(identifier, typeof(T).ToString());
			if (!this.windows.ContainsKey(id))
			{
				T viewModel = this.unityContainer.Resolve<T>();

				if (updateViewModel != null && !updateViewModel(viewModel, ref translationKey))
				{
					return null;
				}

				// When useIdInWindowTitle is false, WindowData receives null in place of the
				// identifier.
				if (useIdInWindowTitle)
				{
					this.windows[id] = new WindowData(viewModel, translationKey, identifier, tabTooltipXPath); ;
				}
				else
				{
					this.windows[id] = new WindowData(viewModel, translationKey, null, tabTooltipXPath);
				}
			}

			if (this.windows[id]?.Model?.View == null)
			{
				return null;
			}

			this.windows[id].Model.View.ModuleName = this.nameOfTheModule;
			
			this.usageAnalyticsCollector.PublishFormData(typeof(T).Name);
			this.windowManager.Activate(id, this.windows[id].GetTitle(this.localizationProvider), this.nameOfTheModule, () => this.windows[id].Model.SerializedState, () => this.windows[id].Model.View, this.RemoveWindow, this.windows[id].GetTabTooltip(this.localizationProvider));

			return this.windows[id].Model as T;
		}
		
		/// <summary>
		/// Same flow as the drive overload but with no connection or authentication check. The view
		/// model is attached through AttachToBluetoothDrive. It uses the same GUID scheme, so a
		/// cached window of the same type and drive is reused.
		/// </summary>
		public T ActivateWindowBluetoothDrive<T>(string drive, int channel, int drivenode, string translationKey, bool isBluetoothDrive = true, ViewModelUpdater updateViewModel = null, string tabTooltipXPath = null)
			where T : class, IDriveViewModel
		{
			Guid id = this.GetDriveWindowId(drive, channel, drivenode, typeof(T).ToString());
			if (!this.windows.ContainsKey(id))
			{
				T viewModel = this.unityContainer.Resolve<T>();
				viewModel.IsBluetoothDrive = true;
				viewModel.AttachToBluetoothDrive(channel, drivenode);

				if (updateViewModel != null && !updateViewModel(viewModel, ref translationKey))
				{
					return null;
				}

				this.windows[id] = new WindowData(viewModel, translationKey, drive, tabTooltipXPath);
			}

			if (this.windows[id]?.Model?.View == null)
			{
				return null;
			}

			this.windows[id].Model.View.ModuleName = this.nameOfTheModule;
			
			this.usageAnalyticsCollector.PublishFormData(typeof(T).Name);
			this.windowManager.Activate(id, this.windows[id].GetTitle(this.localizationProvider), this.nameOfTheModule, () => this.windows[id].Model.SerializedState, () => this.windows[id].Model.View, this.RemoveWindow, this.windows[id].GetTabTooltip(this.localizationProvider));

			return this.windows[id].Model as T;
		}

		/// <summary>
		/// Finds the window by matching the view model instance. An unknown or null view model is a
		/// no-op.
		/// </summary>
		public void CloseWindow<T>(T viewModel) where T : IViewModel
		{
			KeyValuePair<Guid, WindowData>? window = this.GetWindow(viewModel);
			if (!window.HasValue)
			{
				return;
			}

			this.windowManager.CloseWindow(window.Value.Key);
		}

		public void CloseWindow<T>(string identifier) where T : IViewModel
		{
			// The GUID is computed and sent to the window manager whether or not this activator
			// has cached it.
			Guid id = this.GetGenericWindowId(identifier, typeof(T).ToString());
			this.windowManager.CloseWindow(id);
		}

		public void CloseWindow<T>(string driveName, int channel, int drivenode) where T : IDriveViewModel
		{
			this.CloseWindow(typeof(T), driveName, channel, drivenode);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Casts the cached model to T. Returns default(T) when the identifier and type were never
		/// activated.
		/// </summary>
		public T GetViewModel<T>(string identifier) where T : IViewModel
		{
			Guid id = this.GetGenericWindowId(identifier, typeof(T).ToString());
			if (this.windows.ContainsKey(id))
			{
				return (T)this.windows[id].Model;
			}

			return default(T);
		}

		public T GetViewModel<T>(string drive, int channel, int drivenode) where T : IDriveViewModel
		{
			Guid id = this.GetDriveWindowId(drive, channel, drivenode, typeof(T).ToString());
			if (this.windows.ContainsKey(id))
			{
				return (T)this.windows[id].Model;
			}

			return default(T);
		}

		public IList<T> GetViewModels<T>() where T : IViewModel
		{
			// OfType skips null models and any model not assignable to T.
			return this.windows.Values
				.Select(x => x.Model)
				.OfType<T>()
				.ToList();
		}

		public void Initialize(string nameOfTheModule)
		{
			this.nameOfTheModule = nameOfTheModule ?? string.Empty;
		}

		public bool IsExist<T>(T viewModel) where T : IViewModel
		{
			return this.GetWindow<T>(viewModel) != null;
		}

		public bool IsExist<T>(string drive, int channel, int drivenode) where T : IDriveViewModel
		{
			Guid id = this.GetDriveWindowId(drive, channel, drivenode, typeof(T).ToString());

			return this.windows.ContainsKey(id);
		}

		public bool IsExist<T>(string identifier) where T : IViewModel
		{
			Guid id = this.GetGenericWindowId(identifier, typeof(T).ToString());

			return this.windows.ContainsKey(id);
		}

		#endregion

		#region methods

		protected void CloseWindow(Type viewType, string driveName, int channel, int driveNode)
		{
			if (viewType == null)
			{
				return;
			}

			Guid window = this.GetDriveWindowId(driveName, channel, driveNode, viewType.ToString());
			this.windowManager.CloseWindow(window);
		}

		protected void CloseWindow(Type viewType, string windowIdentifier)
		{
			if (viewType == null)
			{
				return;
			}

			Guid window = this.GetGenericWindowId(windowIdentifier, viewType.ToString());
			this.windowManager.CloseWindow(window);
		}

		/// <summary>
		/// The disposed flag makes repeated calls no-ops. For each window the view is disposed
		/// before its model, then the map and injected references are cleared.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.disposed)
			{
				return;
			}

			if (disposing)
			{
				if (this.eventAggregator != null)
				{
					this.eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Unsubscribe(this.OnDriveRequestToCloseWindow);
					ViewModelCloseRequestEvent requestCloseViewModelEvent = this.eventAggregator.GetEvent<ViewModelCloseRequestEvent>();
					requestCloseViewModelEvent.Unsubscribe(this.OnRequestToCloseWindow);
					this.eventAggregator = null;
				}

				if (this.localizationProvider != null)
				{
					this.localizationProvider.LanguageChanging -= this.LocalizationProvider_LanguageChanging;
					this.localizationProvider = null;
				}

				if (this.windows != null)
				{
					foreach (KeyValuePair<Guid, WindowData> window in this.windows)
					{
						if (window.Value?.Model != null)
						{
							window.Value.Model.View?.Dispose();
							window.Value.Model.Dispose();
						}
					}

					this.windows.Clear();
					this.windows = null;
				}

				this.windowManager = null;
				this.unityContainer = null;
				this.windowMetadataCollector = null;
				this.driveAuthenticationResolver = null;
			}

			this.disposed = true;
		}

		/// <summary>
		/// The cache, lookups and close calls all depend on the collector returning the same GUID
		/// for the same inputs.
		/// </summary>
		private Guid GetDriveWindowId(string driveName, int channel, int drivenode, string viewmodelFullTypeName)
		{
			return this.windowMetadataCollector.CreateOrGetDriveWindowGuid(this.nameOfTheModule, driveName, channel, drivenode, viewmodelFullTypeName);
		}

		private Guid GetGenericWindowId(string identifier, string viewmodelFullTypeName)
		{
			return this.windowMetadataCollector.CreateOrGetGenericWindowGuid(this.nameOfTheModule, identifier, viewmodelFullTypeName);
		}

		/// <summary>
		/// A missing id or null model only removes the key, and Remove on an absent key does
		/// nothing. Otherwise the model is disposed and then removed. The view is not disposed
		/// here, unlike in Dispose.
		/// </summary>
		private void RemoveWindow(Guid id)
		{
			WindowData window = null;
			if (this.windows.ContainsKey(id))
			{
				window = this.windows[id];
			}

			if (window?.Model == null)
			{
				this.windows.Remove(id);
				return;
			}

			window.Model.Dispose();
			this.windows.Remove(id);
		}

		/// <summary>
		/// Forwards to the protected CloseWindow, which ignores a null ViewModelType.
		/// </summary>
		private void OnDriveRequestToCloseWindow(DriveViewModelCloseRequestedEventArgs args)
		{
			this.logger.Debug("Window " + args.ViewModelType + " on " + args.DriveName + " \\ " + args.Channel + " \\ " + args.DriveNode + " will be closed.");
			this.CloseWindow(args.ViewModelType, args.DriveName, args.Channel, args.DriveNode);
		}

		private KeyValuePair<Guid, WindowData>? GetWindow<T>(T viewModel) where T : IViewModel
		{
			if (viewModel == null)
			{
				return null;
			}

			// When nothing matches, FirstOrDefault yields the default pair (Guid.Empty, null).
			// Comparing against that default is how "not found" is detected and returned as null.
			KeyValuePair<Guid, WindowData> window = this.windows.FirstOrDefault(x => Equals(x.Value?.Model, viewModel));

			if (Equals(window, default(KeyValuePair<Guid, WindowData>)))
			{
				return null;
			}

			return window;
		}

		/// <summary>
		/// Recomputes title and tooltip for every window with a model, then calls UpdateLayout once
		/// after the loop instead of once per window.
		/// </summary>
		private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			foreach (KeyValuePair<Guid, WindowData> item in this.windows)
			{
				if (item.Value?.Model == null)
				{
					continue;
				}

				this.windowManager.SetTitle(item.Value.GetTitle(this.localizationProvider), item.Key, this.nameOfTheModule);
				this.windowManager.SetTabToolTip(item.Value.GetTabTooltip(this.localizationProvider), item.Key);
			}

			this.windowManager.UpdateLayout();
		}

		private void OnRequestToCloseWindow(ViewModelCloseRequestEventArgs obj)
		{
			// Payloads whose ViewModel is not an IViewModel, or a null args object, are ignored.
			var viewModel = obj?.ViewModel as IViewModel;
			if (viewModel is null)
			{
				return;
			}

			this.CloseWindow(viewModel);
		}
		#endregion
	}
}
