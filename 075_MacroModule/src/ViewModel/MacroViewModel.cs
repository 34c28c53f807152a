/*
 * The view model opens macro windows through the window manager and keeps the ids of the windows
 * it registered, so their titles can follow language changes. ActivateWindow stores the drive,
 * channel and drive node, prunes ids the manager no longer reports open, and hands CreateView to
 * the manager as the factory that builds a MacroWindow from those fields and the injected
 * services. The constructor subscribes to the localization provider's LanguageChanging event, and
 * Dispose removes that subscription. Initialize sets the module name that keys every
 * window-manager call.
 */
using Core.Lib.Constants;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using System.Collections.Generic;
using System;
using MacroModule.View;

namespace MacroModule.ViewModel
{
    public partial class MacroViewModel : IDisposable
    {
        private readonly IDriveService _driveService;
        private readonly ICustomLogger _logger;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;

        #region Injected Dependencies
        private readonly IMacroCompiler _macroCompiler;
        private readonly IMacroRun _macroRun;
        private readonly IMenuBar _menuBar;
        private readonly IDriveNavigationRegisterCallback _navigationRegisterCallback;
        private readonly IRepository _repository;
        private readonly IServer _server;
        #endregion
        /// <summary>
        /// Ids of windows registered here; closed ones are removed lazily, on each activation or
        /// language change, not when the window closes.
        /// </summary>
        private readonly List<Guid> _openWindows = new List<Guid>();
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// Channel, drive and drive node keep the values from the latest ActivateWindow call;
        /// CreateView reads them when it is called.
        /// </summary>
        private int _channel;
        private bool _disposed = false;
        private string _drive;
        private int _drivenode;
        private ILocalizationProvider _localization;
        private string _moduleName;

        public MacroViewModel(
            IMenuBar menuBar,
            IDriveNavigationRegisterCallback navigationRegisterCallback,
            IWindowManager windowManager,
            IRepository repository,
            IServer server,
            IMacroCompiler macroCompiler,
            IMacroRun macroRun,
            IDriveService driveService,
            ILocalizationProvider localization,
            ICustomLogger logger,
            IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            InitializeInstance(this);

            _menuBar = menuBar;
            _navigationRegisterCallback = navigationRegisterCallback;
            _repository = repository;
            _server = server;
            _logger = logger;
            _macroCompiler = macroCompiler;
            _macroRun = macroRun;
            _driveService = driveService;
            _windowManager = windowManager;
            _localization = localization;
            _usageAnalyticsCollector = usageAnalyticsCollector;

            if (_localization != null)
            {
                _localization.LanguageChanging += OnLanguageChanging;
            }
        }

        private string ModuleName
        {
            get => this._moduleName;
            set => this._moduleName = value;
        }

        public void ActivateWindow(string drive, int channel, int drivenode)
        {
            this._channel = channel;
            this._drivenode = drivenode;
            this._drive = drive;

            // Pruning before adding keeps the list from filling with ids of windows that are
            // already closed.
            this.RemoveClosedWindows();

            // Each call uses a fresh id, so the list gains one new entry per activation.
            Guid v = Guid.NewGuid();

            this._usageAnalyticsCollector.PublishFormData(this.ModuleName, null);

            var localization = this._localization;

            // If there is no localization provider, or the translation is null, the title falls
            // back to "Macro".
            object v2 = localization == null
                ? null
                : (object)localization.GetTranslation("Macro");

            string windowTitle = (string)(v2 ?? "Macro");

            this._windowManager.Activate(
                v,
                windowTitle,
                this.ModuleName,
                GetEmptyString,
                CreateView,
                OnWindowClosed,
                (string)null);

            // The id is tracked after Activate so that later language changes can retitle this
            // window.
            this._openWindows.Add(v);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Initialize(string moduleName) => this.ModuleName = moduleName;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose Managed Resources
                    if (_localization != null)
                    {
                        // Unsubscribing stops the provider from calling back into a disposed
                        // instance.
                        _localization.LanguageChanging -= OnLanguageChanging;
                        // With the reference cleared, a later ActivateWindow uses the untranslated
                        // "Macro" title.
                        _localization = null;
                    }
                }

                _disposed = true;
            }
        }

        private void OnLanguageChanging(object _, LanguageChangedEventArgs __)
        {
            this.RemoveClosedWindows();
            // This runs after pruning, so SetTitle is only called for ids the manager still
            // reports open.
            this._openWindows.ForEach(UpdateWindowTitle);
        }

        private void RemoveClosedWindows() => this._openWindows.RemoveAll(IsWindowClosed);

        private void OnWindowClosed(Guid closedWindowTitle) { }

        private IView CreateView()
        {
            return new MacroWindow(this._macroCompiler, this._macroRun, this._repository, this._server, this._drive, this._channel, this._drivenode, this._driveService, this._localization, this._logger)
            {
                ModuleName = this.ModuleName,
                IsActive = true,
            };
        }

        private string GetEmptyString() => string.Empty;

        private void UpdateWindowTitle(Guid e)
        {
            // Reached only from OnLanguageChanging, which is subscribed only when _localization
            // was non-null.
            this._windowManager.SetTitle(this._localization.GetTranslation("Macro"), e, this.ModuleName);
        }

        /// <summary>
        /// RemoveAll predicate: it is true when the manager no longer reports this id open under
        /// the current module name.
        /// </summary>
        private bool IsWindowClosed(Guid e) => !this._windowManager.IsWindowOpen(e, this.ModuleName);
    }
}
