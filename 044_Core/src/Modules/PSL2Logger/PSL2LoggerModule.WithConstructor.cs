/*
 * Adds a Tools menu item that opens a PSL2 logger dialog. Initialize registers a command with no
 * key binding. Each time the command runs, it resolves the server, drive, dispatcher, localization
 * and logger services from the container and builds a fresh dialog at a fixed size. It then
 * reports the form to the injected analytics collector and shows the window.
 */
using System.Timers;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Lib.ViewModel;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Core.Modules.PSL2Logger
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [Module(ModuleName = MODULE_NAME)]
    public class PSL2LoggerModule : ModuleBase
    {
        private const string MODULE_NAME = nameof(PSL2LoggerModule);

        #region Methods

        /// <summary>
        /// Injected in the constructor and used only to report each opening of the dialog.
        /// </summary>
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;

        public PSL2LoggerModule(IUnityContainer container, IUsageAnalyticsCollector usageAnalyticsCollector)
            : base(container, MODULE_NAME)
        {
            this.usageAnalyticsCollector = usageAnalyticsCollector;
        }

        /// <summary>Hands the command to the menu (registered by the menubar module).</summary>
        public override void Initialize()
        {
            // Passes null for the input binding, so this entry has no keyboard shortcut.
            Container.Resolve<IMenuBar>().Add(ModuleName, "$Core.MenuBar.Tools.PSL2Logger", new DelegateCommand<object>(ExecuteRunPSL2Logger), null, MenubarCategory.Tools, null);
        }

        private void RunPSL2Logger()
        {
            // A new dialog is built on every menu click, with services resolved at that moment
            // rather than cached in the module.
            var dialog = new PSL2LoggerDialog(
                Container.Resolve<IServer>(),
                Container.Resolve<IDriveService>(),
                Container.Resolve<IDispatcherProxy>(),
                Container.Resolve<ILocalizationProvider>(),
                Container.Resolve<ICustomLogger>());
            // The size is set before CreateCustomWindow, which builds the window.
            dialog.DialogWidth = 550;
            dialog.DialogHeight = 500;
            // The usage event is published before the window is created, so it is recorded even if
            // showing the dialog fails.
            usageAnalyticsCollector.PublishFormData(ModuleName);
            dialog.CreateCustomWindow();
        }

        private void ExecuteRunPSL2Logger(object parameter)
        {
            // The menu parameter is ignored.
            RunPSL2Logger();
        }
        #endregion
    }
}
