namespace SafetySetting2 {
    using Unity;
    
    
    /// <summary>
    /// SafetyConstants
    /// </summary>
    public static class SafetyConstants {
        
        public static string SafetySettingFileName;
        
        public static string LedaHash;
        
        static SafetyConstants() {
            SafetySettingFileName = "<safety-setting-file-name>";
            LedaHash = "<leda-hash-file-name>";
        }
    }
    
    
    /// <summary>
    /// SafetySettingBootstrapperExtension
    /// </summary>
    public class SafetySettingBootstrapperExtension : Microsoft.Practices.Prism.UnityExtensions.UnityBootstrapperExtension {
        protected override void Initialize() {
            base.Initialize();
            Container.RegisterType<SafetySetting2.Interfaces.ILimitedValueModelManager, SafetySetting2.Managers.LimitedValueModelManager>();
            Container.RegisterType<SafetySetting2.Interfaces.ICollectionModelManager, SafetySetting2.Managers.CollectionModelManager>();
            Container.RegisterType<SafetySetting2.Interfaces.ITileViewModelFactory, SafetySetting2.ViewModel.Factories.TileViewModelFactory>();
            Container.RegisterType<SafetySetting2.Interfaces.IFilterViewModelFactory, SafetySetting2.ViewModel.Factories.FilterViewModelFactory>();
            Container.RegisterType<SafetySetting2.Interfaces.ICurveFactory, SafetySetting2.ViewModel.Factories.CurveFactory>();
            Container.RegisterType<SafetySetting2.Interfaces.IGeometryHelper, SafetySetting2.Managers.GeometryHelper>();
            Container.RegisterType<SafetySetting2.Interfaces.IWelcomeWindowProvider, SafetySetting2.ViewModel.Factories.WelcomeWindowProvider>();
            Container.RegisterType<Core.UserControls.IGridViewEditionHandler, Core.UserControls.GridViewEditionHandler>();
            Container.RegisterType<SafetySetting2.ViewModel.Printing.ISafetyConfigurationReader, SafetySetting2.ViewModel.Printing.SafetyConfigurationReader>();
            Container.RegisterType<SafetySetting2.ViewModel.Printing.ISafetyPrinter, SafetySetting2.ViewModel.Printing.SafetyPrinter>();
            Container.RegisterType<SafetySetting2.View.IMainView, SafetySetting2.View.MainView>();
            Container.RegisterType<SafetySetting2.Interfaces.ISafetySettingsViewModel, SafetySetting2.ViewModel.MainViewModel>();
            Container.RegisterType<SafetySetting2.Managers.ISafetySettingsFileManager, SafetySetting2.Managers.SafetySettingsFileManager>();
            Container.RegisterType<SafetySetting2.Managers.ISafetySettingsViewModelFactory, SafetySetting2.Managers.SafetySettingsViewModelFactory>();
            Container.RegisterType<SafetySetting2.Providers.ISafetyModuleTypeAndSwVersionProvider, SafetySetting2.Providers.SafetyModuleTypeAndSwVersionProvider>();
            Container.RegisterType<SafetySetting2.ViewModel.Printing.ISafetyPrintWizardSelectorFactory, SafetySetting2.ViewModel.Printing.SafetyPrintWizardSelectorFactory>();
            Container.RegisterType<SafetySetting2.View.Printing.ISafetyPrintWizardFactory, SafetySetting2.View.Printing.SafetyPrintWizardFactory>();
            Container.RegisterType<SafetySetting2.ViewModel.Printing.ISafetyWizardParametersFactory, SafetySetting2.ViewModel.Printing.SafetyWizardParametersFactory>();
        }
    }
}

namespace SafetySetting2.View {
    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    
    
    /// <summary>
    /// BaseCardView
    /// </summary>
    public class BaseCardView : System.Windows.Controls.UserControl, Core.Lib.Interface.ILocalizationProviderContainer {
        protected Microsoft.Practices.Prism.PubSubEvents.IEventAggregator m_eventAggregator;
        
        public BaseCardView() {
            MinHeight = 600d;
            MinWidth = 800d;
        }
        
        public BaseCardView(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator) {
            m_eventAggregator = eventAggregator;
            MinHeight = 600d;
            MinWidth = 800d;
        }
        
        public Core.Lib.Interface.ILocalizationProvider Localization {
            get {
                return TryFindResource("<localization-resource-key>") as Core.Lib.Interface.ILocalizationProvider;
            }
        }
        
        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator) {
            Core.Lib.Interface.ILocalizationProvider localization = Localization;
            if (localization == null) {
                return;
            }
            localization.Initialize(eventAggregator, this);
        }
    }
}
