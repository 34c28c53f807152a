/*
 * Stores the services the dependency container passes to the module's constructor in fields that
 * the module's other members read. It also subscribes the module to language changes as soon as
 * the module is built.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using Unity;

namespace DCTx80_Assistant
{
    /// <summary>
    /// The module's services, handed in by the container that creates it (written from the members
    /// Initialize, ShowDCTx80_Assistant, AttachToDrive and LanguageChanged use).
    /// </summary>
    public partial class DCTx80_AssistantModule
    {
        /// <summary>
        /// Created with the module rather than injected, and starts empty.
        /// </summary>
        private readonly DriveDictionary Drives = new DriveDictionary();
        private readonly IRepository ParameterRepository;
        private readonly IDriveNavigationRegisterCallback MenuBarManager;
        private readonly IWindowManager WindowManager;
        private readonly IDriveService DriveService;
        private IDriveParameterSource ParameterSource;
        private string GeneratedMenubarTitle;

        public DCTx80_AssistantModule(IUnityContainer container, IRepository repository,
            IDriveNavigationRegisterCallback driveNavigation, IWindowManager windowManager, IDriveService driveService)
            : base(container, "DCTx80_AssistantModule")
        {
            ParameterRepository = repository;
            MenuBarManager = driveNavigation;
            WindowManager = windowManager;
            DriveService = driveService;
            // Subscribed before Initialize runs, so LanguageChanged can be raised for a module
            // that is not yet initialized.
            FactoryInstanceContainer.Localization.LanguageChanging += LanguageChanged;
        }
    }
}
