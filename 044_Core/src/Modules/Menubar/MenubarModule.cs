using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Modules.Menubar.View;

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.Menubar {
    [Module(ModuleName = "MenubarModule")]
    public class MenubarModule : IModule {
        private readonly IEventAggregator eventAggregator;
        private readonly IRegionManager regionManager;
        private readonly IShell shell;
        private readonly IUnityContainer unityContainer;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        private MenubarView menubarView;
        private MenuBarViewModel viewModel;

        public MenubarModule(IEventAggregator e, IUnityContainer container, IShell shell, IUsageAnalyticsCollector usageAnalyticsCollector) {
            // The region manager is resolved from the container rather than injected directly.
            this.regionManager = container.Resolve<IRegionManager>();
            this.eventAggregator = e;
            this.unityContainer = container;
            this.shell = shell;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
        }

        public void Initialize() {
            this.menubarView = new MenubarView(this.eventAggregator);
            this.viewModel = new MenuBarViewModel(this.menubarView,
                                                  this.shell,
                                                  this.eventAggregator,
                                                  this.usageAnalyticsCollector,
                                                  this.unityContainer.Resolve<ILocalizationProvider>());
            // Registers the already-built instance, so anything resolving IMenuBar from this
            // container gets this same view model, bound to the view placed in the region below.
            this.unityContainer.RegisterInstance<IMenuBar>(this.viewModel);

            // Adds the view only after the view model exists and is registered, so the menu bar is
            // wired to its view model before it is placed in the global menu region.
            this.regionManager.Regions[RegionNames.GlobalMenuRegion].Add(this.menubarView);
        }
    }
}
