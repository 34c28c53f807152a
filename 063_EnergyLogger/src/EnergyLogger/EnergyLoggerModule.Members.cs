/*
 * Constructs the energy logger module. The shared module services and the name
 * "EnergyLoggerModule" go to the base class, and the drive service and logger are kept in get-only
 * properties set only here.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Unity;

namespace EnergyLogger
{
    /// <summary>
    /// The module's constructor and the members Initialize, StartUp, Dispose and OnLanguageChanging use (written from them).
    /// </summary>
    public partial class EnergyLoggerModule
    {
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _disposedValue;
        private string _navigationItem;

        /// <summary>
        /// The module name is a literal rather than nameof, so it does not follow a class rename.
        /// </summary>
        public EnergyLoggerModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, IDriveService driveService, ICustomLogger customLogger)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, "EnergyLoggerModule")
        {
            DriveService = driveService;
            CustomLogger = customLogger;
        }

        private IDriveService DriveService { get; }

        private ICustomLogger CustomLogger { get; }
    }
}
