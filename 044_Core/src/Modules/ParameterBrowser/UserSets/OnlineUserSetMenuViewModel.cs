/*
 * Keeps a user-set view model bound to a connected drive. All constructor services go unchanged to
 * the base class. SetDrive stores the drive, then calls the base Initialize. CreateMasterSource
 * builds the master parameters source from that drive's name, channel and drive node. With no
 * drive stored, it returns an empty source instead.
 */
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Utils.Interfaces;
using Core.Modules.ParameterBrowser.UserSets.Providers;
using Core.Lib.VirtualDrive;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.UserSets;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class OnlineUserSetMenuViewModel : BaseUserSetViewModel, IOnlineUserSetViewModel
    {
		/// <summary>
		/// Drive whose name, channel and node feed the master source; null until SetDrive is
		/// called, and SetDrive also accepts null.
		/// </summary>
		private IDeviceDrive _drive;
		public OnlineUserSetMenuViewModel(
			ICustomLogger logger,
			IDispatcherProxy dispatcherProxy,
			IMessageWindowService messageWindowService,
			IActionWithProgressProvider actionWithProgressProvider,
			IVirtualUserSetsManager virtualUserSetsManager,
			ILocalizationProvider localizationProvider,
			IVirtualDriveAccessibilityChecker virtualDriveAccessibilityChecker,
			IVirtualDriveFirmwareCompatibilityChecker virtualDriveFirmwareCompatibilityChecker,
			IUserSetsRepositoryFactory userSetViewModelFactory,
			IAddNewUserSetWindowProvider addNewUserSetWindowProvider,
			ICopyParametersWindowProvider copyParametersWindowProvider,
			IRemoveUserSetsProvider removeUserSetsProvider,
			IUserSetsConfigurationReader userSetsSettings,
            IParametersCopier parametersCopier,
            IUserSetModifiedStateTracker modifiedStateTracker,
			IMasterParametersSourceFactory masterParametersSourceFactory,
			IUserSetFlowInteractor flowInteractor,
			IUserSetLimiter userSetLimiter)
			: base(
			logger,
			dispatcherProxy,
			messageWindowService,
			actionWithProgressProvider,
			virtualUserSetsManager,
			localizationProvider,
			virtualDriveAccessibilityChecker,
			virtualDriveFirmwareCompatibilityChecker,
			userSetViewModelFactory,
			addNewUserSetWindowProvider,
			copyParametersWindowProvider,
			removeUserSetsProvider,
            userSetsSettings,
            parametersCopier,
            modifiedStateTracker,
            masterParametersSourceFactory,
            flowInteractor,
            userSetLimiter)
        {

	    }

		public void SetDrive(IDeviceDrive drive)
		{
			// Stored before Initialize so that CreateMasterSource, if reached during
			// initialization, sees this drive.
			_drive = drive;
			Initialize();
		}

		protected override IMasterParametersSource CreateMasterSource()
		{
			// A null drive, either never set or set to null, yields an empty master source rather
			// than a null dereference on its properties.
			return _drive==null?MasterParametersSourceFactory.CreateEmpty():MasterParametersSourceFactory.Create(_drive.Name,_drive.Channel,_drive.DriveNode);
		}
    }
}
