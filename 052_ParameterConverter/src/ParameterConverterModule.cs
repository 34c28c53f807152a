/*
 * Registers the parameter converter as a Prism module that adds a Tools menu entry and a
 * Ctrl+Alt+P shortcut. Both run one shared command, which creates an EntryPoint with the injected
 * usage analytics collector. The constructor only stores the injected services, and Initialize
 * builds the command and menu entry after the base setup.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.UsageAnalytics;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using ParameterConverter.View;

namespace ParameterConverter
{
    /// <summary>
    /// Prism loads MenubarModule before this module, so the menu bar service already exists when
    /// Initialize adds its entry.
    /// </summary>
    [ModuleDependency("MenubarModule")]
    [Module(ModuleName = "ParameterConverterModule")]
    public class ParameterConverterModule : ModuleBase
    {
        private readonly IUnityContainer unitycontainer;
        private readonly IMenuBar menubar;
        private readonly IDriveNavigationRegisterCallback navigation;
        private readonly IDriveService driveservice;
        private readonly IWindowManager windowmanager;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;

        /// <summary>
        /// Stays null until Initialize runs. The menu entry and the key binding then share this one
        /// instance.
        /// </summary>
        private DelegateCommand<object> OpenParameterConvertor;

        public ParameterConverterModule(IUnityContainer unityContainer,
                                        IDriveNavigationRegisterCallback navigationRegisterCallback,
                                        IDriveService driveService, IMenuBar menuBar, IWindowManager windowManager, IUsageAnalyticsCollector usageAnalyticsCollector)
            : base(unityContainer, "ParameterConverterModule")
        {
            this.unitycontainer = unityContainer;
            this.menubar = menuBar;
            this.navigation = navigationRegisterCallback;
            this.driveservice = driveService;
            this.windowmanager = windowManager;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            // The menu bar entry is registered under this name, and the log messages are prefixed
            // with it.
            this.ModuleName = "ParameterConverterModule";
        }

        public override void Initialize()
        {
            base.Initialize();
            // The command parameter is ignored, and every execution constructs a fresh EntryPoint.
            OpenParameterConvertor = new DelegateCommand<object>(e =>
            {
                new EntryPoint(usageAnalyticsCollector);
            }) { IsActive = true };

            // The gesture is handed to the menu bar with the command rather than attached to a
            // window here.
            InputBinding key = new InputBinding(OpenParameterConvertor, new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Alt));
            // The first string is a localization key for the menu text, not the text itself. The
            // entry is placed under the Tools category.
            this.menubar.Add(this.ModuleName, "/Localization/CorePro/Modules/ParameterConverter/OpenDialog", OpenParameterConvertor, key, MenubarCategory.Tools, null, "98121ECB-A501-4185-85DE-B1C339DA0CDF");
        }

        public override void ShutDown()
        {
            base.ShutDown();
        }

        /// <summary>
        /// Builds a MainWindow tagged with the module name, then asks for a window id keyed on the
        /// module name plus the translated header.
        /// </summary>
        private void ActivateMainWindow()
        {
            MainWindow mainwindow = new MainWindow { ModuleName = this.ModuleName };

            Logger.Instance.Debug(ModuleName + ": Drive Parameter Conversion");
            string header = FactoryInstanceContainer.Localization.GetTranslation("/Localization/CorePro/Modules/ParameterConverterOpenDialog");
            FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + header);
        }

        /// <summary>
        /// Only writes a debug log entry.
        /// </summary>
        private void Dispose(Guid id)
        {
            Logger.Instance.Debug(ModuleName + ": Dispose, clean up parameters");
        }
    }
}
