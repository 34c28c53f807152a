/*
 * Keeps a user-set view model working against a parameter source read from a file path rather than
 * a connected drive. All constructor services go unchanged to the base class. SetParameterSource
 * stores the source and path, then calls the base Initialize. CreateMasterSource builds the master
 * parameters source from those two values. Until both a non-empty path and a source have been
 * supplied, it falls back to an empty master source.
 */
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.VirtualDrive;
using Core.Utils.Interfaces;
using Core.Modules.ParameterBrowser.UserSets.Providers;
using Core.Modules.ParameterBrowser.UserSets;
using System.IO;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class OfflineUserSetViewModel : BaseUserSetViewModel, IOfflineUserSetViewModel
    {
        /// <summary>
        /// Path handed to the master source factory together with the parameter source; null until
        /// SetParameterSource is first called.
        /// </summary>
        private string _filePath;
        private IDriveParameterSource _driveParameterSource;

        public OfflineUserSetViewModel(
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

        public void SetParameterSource(IDriveParameterSource driveParameterSource, string path)
        {
            // Both fields are assigned before Initialize runs, so an override of
            // CreateMasterSource reached from there reads the new source and path instead of the
            // previous ones.
            _filePath = path;

            _driveParameterSource = driveParameterSource;
            Initialize();
        }

        /// <summary>
        /// Chooses the master source from the stored fields, with the path checked first. A null or
        /// "" path gives an empty source even when a parameter source is set. A set path with a
        /// null source also gives an empty one. Only when both are present does the factory get the
        /// source and the path.
        /// </summary>
        protected override IMasterParametersSource CreateMasterSource()
        {
            if (string.IsNullOrEmpty(_filePath))
            {
                return MasterParametersSourceFactory.CreateEmpty();
            }
            if (_driveParameterSource == null)
            {
                return MasterParametersSourceFactory.CreateEmpty();
            }
            return MasterParametersSourceFactory.Create(_driveParameterSource, _filePath);
        }
    }
}
