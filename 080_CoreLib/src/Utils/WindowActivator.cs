/*
 * Tracks one window per key and opens, retitles and closes it through the window manager. Each key
 * is built from the module name, either an identifier or a drive/channel/node triple, and the
 * view-model type name, then hashed to a GUID by WindowHelper. On first activation the view model
 * is resolved from the Unity container, may be adjusted by a caller's updater, and is stored with
 * its title data. Close methods only ask the window manager to close; the entry is disposed and
 * removed when the manager calls back OnWindowCloseRequest. Initialize should run before any
 * activation, because the module name is part of every key.
 */
namespace Core.Lib.Utils
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Core.Lib.Events;
	using Core.Lib.Extensions;
	using Core.Lib.Interface;
	using Core.Lib.ViewModel.Events;
	using Microsoft.Practices.Prism.PubSubEvents;
	using Unity;

	/// <inheritdoc cref="IWindowActivator" />
	public partial class WindowActivator : IWindowActivator, IDisposable
	{
		/// <summary>
		/// Used only to trace drive close requests received from the event aggregator.
		/// </summary>
		private readonly ICustomLogger _logger;

		/// <summary>
		/// Runs the log-on UI when a drive is not yet authenticated, before a drive window may
		/// open.
		/// </summary>
		private readonly IUserAuthenticationLogOnUIProcess _userAuthenticationLogOnUIProcess;

		/// <summary>
		/// Checked both before and after the log-on attempt in ActivateWindow.
		/// </summary>
		private IDriveAuthenticationResolver _driveAuthenticationResolver;

		private IEventAggregator _eventAggregator;

		/// <summary>
		/// Makes a second Dispose call return at once.
		/// </summary>
		private bool _isDisposed;

		private ILocalizationProvider _localizationProvider;

		/// <summary>
		/// Set by Initialize. It is prefixed to every identifier before hashing and passed to the
		/// window manager, so a null value is concatenated as empty and yields keys that differ
		/// from those computed after Initialize.
		/// </summary>
		private string _moduleName;

		private IUnityContainer _unityContainer;

		private WindowHelper _windowHelper;

		private IWindowManager _windowManager;

		/// <summary>
		/// Keyed by the GUID from GetWindowId. Entries are added on first activation, removed in
		/// OnWindowCloseRequest and cleared in Dispose.
		/// </summary>
		private Dictionary<Guid, WindowData> _windows;

		public WindowActivator(
			IUnityContainer container,
			IWindowManager manager,
			ILocalizationProvider localizationProvider,
			WindowHelper windowHelper,
			IEventAggregator eventAggregator,
			ICustomLogger logger,
			IDriveAuthenticationResolver driveAuthenticationResolver,
			IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess)
		{
			this._logger = logger;
			this._unityContainer = container;
			this._windowManager = manager;
			this._localizationProvider = localizationProvider;
			this._windowHelper = windowHelper;
			this._driveAuthenticationResolver = driveAuthenticationResolver;
			this._userAuthenticationLogOnUIProcess = userAuthenticationLogOnUIProcess;

			this._windows = new Dictionary<Guid, WindowData>();

			// Update title on language change
			if (this._localizationProvider != null)
			{
				// A language change retitles every tracked window.
				this._localizationProvider.LanguageChanging += this.OnLanguageChanged;
			}

			this._eventAggregator = eventAggregator;
			// Without an aggregator no close events are received, and Dispose skips unsubscribing.
			if (this._eventAggregator == null)
			{
				return;
			}

			// Subscribe to eventAggregator in order to close windows when devices is disconnected
			var driveViewModelCloseRequestedEvent = eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>();
			if (driveViewModelCloseRequestedEvent != null)
			{
				// Unsubscribing first keeps the same handler from being registered twice for this
				// instance.
				driveViewModelCloseRequestedEvent.Unsubscribe(this.OnDriveViewModelCloseRequested);
				driveViewModelCloseRequestedEvent.Subscribe(this.OnDriveViewModelCloseRequested);
			}

			var viewModelCloseRequestEvent = eventAggregator.GetEvent<ViewModelCloseRequestEvent>();
			if (viewModelCloseRequestEvent != null)
			{
				viewModelCloseRequestEvent.Unsubscribe(this.OnViewModelCloseRequested);
				viewModelCloseRequestEvent.Subscribe(this.OnViewModelCloseRequested);
			}
		}

		/// <inheritdoc />
		public T ActivateWindow<T>(string drive, int channel, int drivenode, string translationKey,
			ViewModelUpdater updateViewModel = null) where T : class, IDriveViewModel
		{
			// If the drive is not authenticated, the log-on UI runs and the check repeats; if it
			// still fails, null is returned and no window is created.
			if (!this._driveAuthenticationResolver.IsAuthenticated(channel, drivenode))
			{
				this._userAuthenticationLogOnUIProcess.Authenticate(channel, drivenode);

				if (!this._driveAuthenticationResolver.IsAuthenticated(channel, drivenode))
				{
					return null;
				}
			}

			// The type name is part of the key, so two view-model types on the same drive, channel
			// and node get separate windows.
			var id = this.GetWindowId(drive, channel, drivenode, typeof(T).ToString());

			// Only the first activation resolves a view model and calls the updater. Later calls
			// reuse the stored entry, and their translationKey and updater are ignored.
			if (!this._windows.ContainsKey(id))
			{
				var viewModel = this._unityContainer.Resolve<T>();
				// Attached before the updater runs, so the updater sees a drive-bound view model.
				viewModel.AttachToDrive(channel, drivenode);

				// The updater may rewrite translationKey by ref. Returning false abandons the new
				// view model without storing it.
				if (updateViewModel != null && !updateViewModel(viewModel, ref translationKey))
				{
					return null;
				}

				this._windows[id] = new WindowData(viewModel, translationKey, drive);
			}

			// An entry whose view model has no View yields null but stays in the dictionary, so
			// IsExist still reports it.
			if (this._windows[id]?.ViewModel?.View == null)
			{
				return null;
			}

			this._windows[id].ViewModel.View.ModuleName = this._moduleName;

			// The lambdas read the dictionary when the manager invokes them, so the manager always
			// gets the current state and view; closing is routed to OnWindowCloseRequest.
			this._windowManager.Activate(id, this._windows[id].GetTitle(this._localizationProvider), this._moduleName, () => this._windows[id].ViewModel.SerializedState, () => this._windows[id].ViewModel.View, this.OnWindowCloseRequest);

			return this._windows[id].ViewModel as T;
		}

		/// <inheritdoc />
		public T ActivateWindow<T>(string identifier, string translationKey, bool useIDInWindowTitle = true,
			ViewModelUpdater updateViewModel = null) where T : class, IViewModel
		{
			var id = this.GetWindowId(identifier, typeof(T).ToString());

			if (!this._windows.ContainsKey(id))
			{
				var viewModel = this._unityContainer.Resolve<T>();

				if (updateViewModel != null && !updateViewModel(viewModel, ref translationKey))
				{
					return null;
				}

				// The flag only affects the title. The identifier is part of the key either way.
				if (useIDInWindowTitle)
				{
					this._windows[id] = new WindowData(viewModel, translationKey, identifier.ToString());
				}
				else
				{
					this._windows[id] = new WindowData(viewModel, translationKey);
				}
			}

			if (this._windows[id]?.ViewModel?.View == null)
			{
				return null;
			}

			this._windows[id].ViewModel.View.ModuleName = this._moduleName;
			this._windowManager.Activate(id, this._windows[id].GetTitle(this._localizationProvider), this._moduleName, () => this._windows[id].ViewModel.SerializedState, () => this._windows[id].ViewModel.View, this.OnWindowCloseRequest);

			return this._windows[id].ViewModel as T;
		}

		/// <inheritdoc />
		public void CloseWindow<T>(T viewModel) where T : IViewModel
		{
			var window = this.GetViewModelWindow(viewModel);

			if (!window.HasValue)
			{
				return;
			}

			// Removal and disposal happen later, in OnWindowCloseRequest.
			this._windowManager.CloseWindow(window.Value.Key);
		}

		/// <inheritdoc />
		public void CloseWindow<T>(string identifier) where T : IViewModel
		{
			// The id is sent to the manager without checking whether such a window is tracked.
			var id = this.GetWindowId(identifier, typeof(T).ToString());
			this._windowManager.CloseWindow(id);
		}

		/// <inheritdoc />
		public void CloseWindow<T>(string driveName, int channel, int drivenode) where T : IDriveViewModel
		{
			this.CloseWindow(typeof(T), driveName, channel, drivenode);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <inheritdoc />
		public T GetViewModel<T>(string identifier) where T : IViewModel
		{
			var id = this.GetWindowId(identifier, typeof(T).ToString());

			if (this._windows.ContainsKey(id))
			{
				// The key includes typeof(T), so the stored view model was resolved as T.
				return (T)this._windows[id].ViewModel;
			}

			return default(T);
		}

		/// <inheritdoc />
		public T GetViewModel<T>(string drive, int channel, int drivenode) where T : IDriveViewModel
		{
			var id = this.GetWindowId(drive, channel, drivenode, typeof(T).ToString());

			if (this._windows.ContainsKey(id))
			{
				return (T)this._windows[id].ViewModel;
			}

			return default(T);
		}

		/// <inheritdoc />
		public IList<T> GetViewModels<T>() where T : IViewModel
		{
			IList<T> viewModels = new List<T>();
			var items = this._windows.Values;

			foreach (var item in items)
			{
				// Requires an exact runtime type match: GetViewModels<IViewModel>() returns an
				// empty list, because no runtime type equals an interface type.
				var itemType = item?.ViewModel?.GetType();
				if (itemType == typeof(T))
				{
					viewModels.Add((T)item?.ViewModel);
				}
			}

			return viewModels;
		}

		/// <inheritdoc />
		public void Initialize(string moduleName)
		{
			this._moduleName = moduleName;
		}

		/// <inheritdoc />
		public bool IsExist<T>(T viewModel) where T : IViewModel
		{
			var window = this.GetViewModelWindow(viewModel);
			// Null only when the view model is null or not tracked.
			return window != null;
		}

		/// <inheritdoc />
		public bool IsExist<T>(string drive, int channel, int drivenode) where T : IDriveViewModel
		{
			var id = this.GetWindowId(drive, channel, drivenode, typeof(T).ToString());
			return this._windows.ContainsKey(id);
		}

		/// <inheritdoc />
		public bool IsExist<T>(string identifier) where T : IViewModel
		{
			var id = this.GetWindowId(identifier, typeof(T).ToString());
			return this._windows.ContainsKey(id);
		}

		protected void CloseWindow(Type viewType, string driveName, int channel, int driveNode)
		{
			if (viewType == null)
			{
				return;
			}

			// viewType.ToString() equals typeof(T).ToString() for the same type, so this id
			// matches the one built in ActivateWindow<T>.
			var id = this.GetWindowId(driveName, channel, driveNode, viewType.ToString());

			this._windowManager.CloseWindow(id);
		}

		protected void CloseWindow(Type viewType, string windowIdentifier)
		{
			if (viewType == null)
			{
				return;
			}

			var id = this.GetWindowId(windowIdentifier, viewType.ToString());

			this._windowManager.CloseWindow(id);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (this._isDisposed)
			{
				return;
			}

			// With disposing false the method only marks the instance disposed.
			if (disposing)
			{
				if (this._eventAggregator != null)
				{
					this._eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Unsubscribe(this.OnDriveViewModelCloseRequested);
					this._eventAggregator.GetEvent<ViewModelCloseRequestEvent>().Unsubscribe(this.OnViewModelCloseRequested);
					this._eventAggregator = null;
				}

				if (this._localizationProvider != null)
				{
					this._localizationProvider.LanguageChanging -= this.OnLanguageChanged;
					this._localizationProvider = null;
				}

				// Each remaining view is disposed before its view model. The cast requires every
				// stored view model to implement IDisposable.
				foreach (var window in this._windows)
				{
					if (window.Value?.ViewModel?.View != null)
					{
						window.Value.ViewModel.View.Dispose();
					}

					if (window.Value?.ViewModel != null)
					{
						((IDisposable)window.Value.ViewModel).Dispose();
					}
				}

				// After the fields are nulled, later calls on this instance cannot reach the
				// dictionary or the manager.
				this._windows.Clear();

				this._windows = null;
				this._windowManager = null;
				this._unityContainer = null;
				this._windowHelper = null;
				this._driveAuthenticationResolver = null;
			}

			this._isDisposed = true;
		}

		private Guid GetWindowId(string drive, int channel, int drivenode, string typeName)
		{
			// The resource format string combines drive, channel, node and type name into a single
			// identifier.
			return this.GetWindowId(string.Format(Resources.WindowActivator.GetWindowIdFormat, drive, channel, drivenode, typeName));
		}

		private Guid GetWindowId(string identifier, string typeName)
		{
			// The resource separator joins the identifier and the type name.
			return this.GetWindowId(identifier + Resources.WindowActivator.GetWindowIdSeperator + typeName);
		}

		private void OnWindowCloseRequest(Guid id)
		{
			// Ignores ids that are not tracked, such as a repeated close request.
			if (!this._windows.ContainsKey(id))
			{
				return;
			}

			var window = this._windows[id];

			var vm = window?.ViewModel;
			if (vm != null)
			{
				((IDisposable)vm).Dispose();
			}

			// The view model is disposed before the entry is removed, so no tracked entry refers
			// to a disposed view model.
			this._windows.Remove(id);
		}

		private void OnDriveViewModelCloseRequested(DriveViewModelCloseRequestedEventArgs e)
		{
			// Logs the request details, then closes by type and drive address.
			this._logger.Debug(Resources.WindowActivator.DriveViewModelCloseRequestedEventHandler + $" viewModelType:{e.ViewModelType},DriveName:{e.DriveName},Channel:{e.Channel},Drivenode:{e.DriveNode}");
			this.CloseWindow(e.ViewModelType, e.DriveName, e.Channel, e.DriveNode);
		}

		private void OnViewModelCloseRequested(ViewModelCloseRequestEventArgs e)
		{
			// Ignores requests without arguments or without a view model.
			if (e == null)
			{
				return;
			}

			var viewModel = e.ViewModel;
			if (viewModel != null)
			{
				this.CloseWindow(viewModel);
			}
		}

		private KeyValuePair<Guid, WindowData>? GetViewModelWindow<T>(T viewModel)
			where T : IViewModel
		{
			// A null view model can never be tracked, so the search is skipped.
			if (viewModel == null)
			{
				return null;
			}

			// Matches with object.Equals and returns the first match in dictionary enumeration
			// order.
			var window =
				this._windows.FirstOrDefault(
					x => object.Equals(x.Value?.ViewModel, viewModel));

			// When nothing matches, FirstOrDefault returns the default pair (empty GUID, null
			// value), so equality with that default means not found.
			var default1 = default(KeyValuePair<Guid, WindowData>);
			if (object.Equals(window, default1))
			{
				return null;
			}

			return window;
		}

		private Guid GetWindowId(string identifier)
		{
			// The module-name prefix gives equal identifiers from different modules different
			// input strings.
			return this._windowHelper.GetWindowId(this._moduleName + identifier);
		}

		/// <summary>
		/// Entries without a view model are skipped. The layout is updated once, after all titles
		/// are set.
		/// </summary>
		private void OnLanguageChanged(object outer, LanguageChangedEventArgs e)
		{
			foreach (var win in this._windows)
			{
				if (win.Value?.ViewModel == null)
				{
					continue;
				}

				this._windowManager.SetTitle(win.Value.GetTitle(this._localizationProvider), win.Key, this._moduleName);
			}

			this._windowManager.UpdateLayout();
		}

		private partial class WindowData
		{
			public WindowData(IViewModel viewModel, string translationKey, string identifier)
			{
				this.ViewModel = viewModel;
				this.TranslationKey = translationKey;
				this.Identifier = identifier;
			}

			public string Identifier { get; private set; }

			public IViewModel ViewModel { get; private set; }

			public string TranslationKey { get; private set; }

			/// <summary>
			/// With no provider, the title is the key, the separator and the identifier, even if
			/// the identifier is empty. Otherwise an empty translation falls back to the key. For
			/// example, key "K" with no translation and an empty identifier gives "K".
			/// </summary>
			public string GetTitle(ILocalizationProvider localizationProvider)
			{
				if (localizationProvider == null)
				{
					return this.TranslationKey + Resources.WindowActivator.TitleSeparator + this.Identifier;
				}

				var title = localizationProvider.GetTranslation(this.TranslationKey);
				if (string.IsNullOrEmpty(title))
				{
					title = this.TranslationKey;
				}

				if (string.IsNullOrEmpty(this.Identifier))
				{
					return title;
				}

				return title + Resources.WindowActivator.TitleSeparator + this.Identifier;
			}
		}
	}
}
