/*
 * Builds the localization editor module: the constructor keeps the container and the injected
 * services in fields for the class's other members, and registers the editor's menu entry.
 * Clicking that entry runs OnLocalizationEditorMenuClicked with the command's parameter.
 */
using Core.Lib.Interface;
using LocalizationEditor.Services;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace LocalizationEditor
{
    /// <summary>
    /// The module's constructor and the services its members use (written from them). The editor opens from its
    /// entry in the language menu (OnLocalizationEditorMenuClicked).
    /// </summary>
    public sealed partial class LocalizationEditorModule
    {
        private readonly IUnityContainer unityContainer;
        private IWindowActivator windowActivator;
        private ISelectDriveWindowProvider selectDriveWindowProvider;
        private ILocalizableItemsService localizableItemsService;
        private IMenuBar menubarModuleService;
        private IDriveNavigationRegisterCallback siteExplorerModuleService;

        public LocalizationEditorModule(IUnityContainer container, IWindowActivator windowActivator,
            ISelectDriveWindowProvider selectDriveWindowProvider, IMenuBar menuBar, IDriveNavigationRegisterCallback driveNavigation)
            : base(container, "LocalizationEditorModule")
        {
            unityContainer = container;
            // The activator goes into the field and into AppWindowActivator as well, so code that
            // reads either one gets the same instance.
            this.windowActivator = AppWindowActivator = windowActivator;
            this.selectDriveWindowProvider = selectDriveWindowProvider;
            menubarModuleService = menuBar;
            siteExplorerModuleService = driveNavigation;
            // The entry is registered in the constructor, so it exists as soon as the container
            // has built the module. IsActive = true marks the command active from the start.
            menuBar.Add(ModuleName, "LocalizationEditor/MenuEntry", new DelegateCommand<object>(OnLocalizationEditorMenuClicked) { IsActive = true },
                null, MenubarCategory.EditLanguage, null, "LocalizationEditor");
        }
    }
}
