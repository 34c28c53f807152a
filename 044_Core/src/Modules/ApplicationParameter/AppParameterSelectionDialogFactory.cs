/*
 * Builds an application parameter selection dialog sized 550 by 500, bound to the given server and
 * to the drives the drive service reports as connected and authenticated; ShowModal builds one
 * through Create and opens it as a modal window.
 */
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Unity;

namespace Core.Modules.ApplicationParameter
{
    class AppParameterSelectionDialogFactory :IAppParameterSelectionDialogFactory
    {
        public AppParameterSelectionDialogFactory(
            ICustomLogger logger,
            Core.Lib.Interface.ILocalizationProvider localizationProvider)
        {
            _logger = logger;
            _localizationProvider = localizationProvider;
        }

        public AppParameterSelectionDialog Create(IOpcServer server, IDriveService driveService)
        {
            AppParameterSelectionDialog appParameterSelectionDialog = new AppParameterSelectionDialog(_localizationProvider, _logger)
            {
                DialogWidth = 550,
                DialogHeight = 500,
                Server = server,
                Drives = driveService?.GetAllConnectedAndAuthenticatedDrives() ?? new System.Collections.Generic.List<IUiDrive>()
            };
            return appParameterSelectionDialog;
        }

        public bool ShowModal(IOpcServer server, IDriveService driveService)
        {
            // Any null along this chain becomes false.
            return Create(server, driveService)?.CreateCustomWindow(null, true, true) ?? false;
        }

        private readonly Core.Lib.Interface.ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
    }
}
