/*
 * Runs the user-facing dialogs and progress-wrapped steps that save, enable and disable the
 * virtual user sets of a master parameters source. Initialize must supply the repository provider
 * before EnableUserSetsAsync can build anything; without it that method returns null.
 * GetCompatibleFirmwareNameAsync lazily initializes the firmware checker and returns a firmware
 * name or an empty string, and EnableUserSetsAsync treats an empty name as having no user sets.
 * Each long step runs through the progress provider, and its boolean result decides whether the
 * next step runs or an error dialog is shown.
 */
namespace Core.Modules.ParameterBrowser.UserSets
{
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.VirtualDrive;
    using Core.Utils.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    public class UserSetFlowInteractor : IUserSetFlowInteractor
    {
        private readonly IActionWithProgressProvider actionWithProgressProvider;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;
        /// <summary>
        /// Fixed at construction and later used as a format string, with the master's name filling
        /// its placeholder.
        /// </summary>
        private readonly string saveMessageKey;
        private readonly IVirtualDriveFirmwareCompatibilityChecker virtualDriveFirmwareCompatibilityChecker;
        private readonly IVirtualUserSetsManager virtualUserSetsManager;

        /// <summary>
        /// The only field not set in the constructor. It stays null until Initialize is called, and
        /// EnableUserSetsAsync returns null while it is null.
        /// </summary>
        private IRepositoryProvider repositoryViewModelProvider;

        public UserSetFlowInteractor(ICustomLogger logger, ILocalizationProvider localizationProvider, IActionWithProgressProvider actionWithProgressProvider,
            IMessageWindowService messageWindowService, IVirtualUserSetsManager virtualUserSetsManager,
            IVirtualDriveFirmwareCompatibilityChecker virtualDriveFirmwareCompatibilityChecker)
        {
            this.logger = logger;
            this.localizationProvider = localizationProvider;
            this.actionWithProgressProvider = actionWithProgressProvider;
            this.messageWindowService = messageWindowService;
            this.saveMessageKey = LocalizationKeys.UserSetsRepositorySaveMessage;
            this.virtualUserSetsManager = virtualUserSetsManager;
            this.virtualDriveFirmwareCompatibilityChecker = virtualDriveFirmwareCompatibilityChecker;
        }

        /// <summary>
        /// Returns true when there is nothing unsaved or the user declines to save, so callers may
        /// go on. Only a Yes answer makes the result depend on SaveUserSetAsync, which receives
        /// calledBeforeDisable so that a failed save can still let the user continue.
        /// </summary>
        public async Task<bool> AskAndSaveUserSetsAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel,
            IMasterParametersSource masterParametersSource, bool calledBeforeDisable = false)
        {
            if (userSetViewModel != null && userSetViewModel.IsAnyUserSetNotSaved)
            {
                // The master's name is formatted into the question, or an empty string when no
                // source is given. A true return from the dialog leads to saving.
                var result = this.messageWindowService.ShowDialog(DialogType.GeneralInfo,
                    new DialogConfiguration(
                        string.Format((string)this.localizationProvider.GetTranslation(this.saveMessageKey),
                            masterParametersSource != null ? masterParametersSource.Name : string.Empty),
                        string.Empty, new Guid(IdGuids.UserSetsSaveMessageBoxId), MessageBoxButton.YesNo,
                        null, null, ContentDisplayMethod.ScrollableMessage, null, null), (System.Collections.Generic.IList<TaskResult>)null, parent);

                if (result)
                {
                    return await this.SaveUserSetAsync(parent, userSetViewModel, calledBeforeDisable).ConfigureAwait(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the disable on the virtual user sets manager under a progress window and passes its
        /// boolean straight back. A false result additionally shows a critical dialog before
        /// returning.
        /// </summary>
        public async Task<bool> DisableUserSetAsync(Window parent, string masterIdentifier)
        {
            var taskResult = await actionWithProgressProvider.ShowProgress(token => virtualUserSetsManager.DisableVirtualUserSets(masterIdentifier),
                localizationProvider.GetTranslation(LocalizationKeys.UpdatingProgress), localizationProvider.GetTranslation(LocalizationKeys.UpdatingUserSetsProgress), false).ConfigureAwait(true);

            if (!taskResult)
            {
                messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(localizationProvider.GetTranslation(LocalizationKeys.ProblemWithUserSetsSavingAndUpdate),
                        localizationProvider.GetTranslation(LocalizationKeys.UpdatingProgress),
                        new Guid(IdGuids.UserSetsDisableMessageBox), MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);
            }

            return taskResult;
        }

        /// <summary>
        /// Returns null when no provider is set, and the provider's empty view model when there is
        /// no source or no firmware name. Otherwise three gated steps run: enable on the virtual
        /// drive, create the view model, then load its sets. A false from any step, or any
        /// exception, goes to DisableAfterFailedEnableAsync, which yields the empty view model.
        /// </summary>
        public async Task<IUserSetRepositoryViewModel> EnableUserSetsAsync(Window parent, IMasterParametersSource masterParametersSource, string compatibleFirmwareName)
        {
            if (repositoryViewModelProvider == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(compatibleFirmwareName) || masterParametersSource == null)
            {
                // In this branch we do not have master parameters so we can't have user sets.
                // Or we do not have master's compatible firmware version in config storage,
                // so we have not MSW user sets file. Either way we will take empty user sets.
                return (IUserSetRepositoryViewModel)repositoryViewModelProvider.EmptyViewModel;
            }

            // Both the local function and the load lambda capture this variable, so the view model
            // assigned inside the progress callback is the one that later gets loaded and
            // returned.
            var newUserSet = (IUserSetRepositoryViewModel)repositoryViewModelProvider.EmptyViewModel;

            try
            {
                // Counts as success only when the provider hands back an object other than its
                // empty view model. This is a reference comparison.
                bool UserSetViewModelLoading(CancellationToken token)
                {
                    newUserSet = (IUserSetRepositoryViewModel)repositoryViewModelProvider.CreateUserSetViewModel();
                    return newUserSet != repositoryViewModelProvider.EmptyViewModel;
                }

                // Enables the sets on the virtual drive for this master, using its identifier, the
                // chosen firmware name and the master's maximum user set count.
                var taskResult = await actionWithProgressProvider.ShowProgress(token =>
                    virtualUserSetsManager.EnableVirtualUserSets(masterParametersSource.Identifier, compatibleFirmwareName, masterParametersSource.MaxUserSetsCount),
                    localizationProvider.GetTranslation(LocalizationKeys.WaitingProgress),
                    localizationProvider.GetTranslation(LocalizationKeys.EnablingMasterUserSets), false).ConfigureAwait(true);

                // Each later step runs only if every earlier one returned true. For example, a
                // false from enabling skips both loading steps and goes to the fallback.
                if (taskResult)
                {
                    taskResult = await actionWithProgressProvider.ShowProgress(UserSetViewModelLoading,
                        localizationProvider.GetTranslation(LocalizationKeys.WaitingProgress),
                        localizationProvider.GetTranslation(LocalizationKeys.LoadingMasterUserSets), false).ConfigureAwait(true);
                }

                if (taskResult)
                {
                    // Loads the sets into the view model that the previous step created.
                    taskResult = await actionWithProgressProvider.ShowProgress(token => newUserSet.LoadUserSets(),
                        localizationProvider.GetTranslation(LocalizationKeys.WaitingProgress),
                        localizationProvider.GetTranslation(LocalizationKeys.LoadingMasterUserSets), false).ConfigureAwait(true);
                }

                if (taskResult)
                {
                    // Reached only when all three steps succeeded, and shows an informational
                    // dialog with the master's name formatted in.
                    messageWindowService.ShowDialog(DialogType.GeneralInfo,
                        new DialogConfiguration(string.Format((string)localizationProvider.GetTranslation(LocalizationKeys.ProblemWithUserSetsEnableAndShowTitle),
                                masterParametersSource.Name), string.Empty, new Guid(IdGuids.UserSetsEnableMessageBox), MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);
                }
                else
                {
                    newUserSet = await this.DisableAfterFailedEnableAsync(parent, masterParametersSource).ConfigureAwait(true);
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any step are logged in full and then handled like a failed step,
                // through the same disable fallback.
                logger.Error(exception.ToString());
                newUserSet = await this.DisableAfterFailedEnableAsync(parent, masterParametersSource).ConfigureAwait(true);
            }

            return newUserSet;
        }

        /// <summary>
        /// An empty string means user sets should not be enabled. It is returned for a null source,
        /// a checker that could not be initialized, an incompatible result, or a user who declines.
        /// Any non-incompatible state other than Compatible returns the firmware name without
        /// asking.
        /// </summary>
        public async Task<string> GetCompatibleFirmwareNameAsync(Window parent, IMasterParametersSource masterParametersSource)
        {
            if (masterParametersSource == null)
            {
                return string.Empty;
            }

            // The checker is initialized at most once. Later calls skip the drive type search
            // because IsInitialized is already true.
            var taskResult = await EnsureFirmwareCheckerInitializedAsync(parent).ConfigureAwait(true);
            if (!taskResult)
            {
                this.logger.Debug(LocalizationKeys.UserSetFlowInteractorNotInitializedDebugMessage);
                return string.Empty;
            }

            // Looks up a firmware by the master's drive kind and system software version.
            var result = this.virtualDriveFirmwareCompatibilityChecker.FindCompatibleFirmware(
                masterParametersSource.DriveProperties.Kind, masterParametersSource.DriveProperties.SystemSoftwareVersion);
            if (VirtualDriveFirmwareCompatibilityResult.IsIncompatible(result))
            {
                // There is no compatible version found.
                // We will not enable virtual user sets.
                this.logger.Debug(LocalizationKeys.UserSetFlowInteractorExDebugMessage
                    + masterParametersSource.DriveProperties.Kind + ' '
                    + masterParametersSource.DriveProperties.SystemSoftwareVersion + " ...");

                messageWindowService.ShowDialog(DialogType.CriticalInfo,
                   new DialogConfiguration(
                       localizationProvider.GetTranslation(LocalizationKeys.UserSetsCompatibleFirmwareNotFoundMessage),
                       localizationProvider.GetTranslation(LocalizationKeys.Warning),
                       new Guid(IdGuids.UserSetCompatibleFirmwareNotFoundMessageBox), MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);
                return string.Empty;
            }

            // Logs the found state and firmware name, using the localization key constant as the
            // format string, followed by the drive kind and version.
            this.logger.Debug(string.Format(LocalizationKeys.UserSetFlowInteractorFoundDebugMessage, result.State, result.FirmwareName)
                + LocalizationKeys.UserSetFlowInteractorCheck
                + masterParametersSource.DriveProperties.Kind + ' '
                + masterParametersSource.DriveProperties.SystemSoftwareVersion + " ...");

            // Because of the short-circuit, the question dialog appears only for the Compatible
            // state. Answering No there discards the found name and returns an empty string.
            if (result.State == FirmwareCompatibilityState.Compatible
                && !messageWindowService.ShowDialog(DialogType.GeneralInfo,
                    new DialogConfiguration(
                        localizationProvider.GetTranslation(LocalizationKeys.UserSetsCompatibleFirmwareQuestionMessage),
                        string.Empty, new Guid(IdGuids.UserSetCompatibleFirmwareQuestionMessageBox), MessageBoxButton.YesNo,
                        null, localizationProvider.GetTranslation(LocalizationKeys.UserSetsCompatibleFirmwareQuestionDetails)), (System.Collections.Generic.IList<TaskResult>)null, parent))
            {
                return string.Empty;
            }

            return result.FirmwareName;
        }

        /// <summary>
        /// Stores the provider that EnableUserSetsAsync and the failure fallback use to create and
        /// return view models. A later call replaces it.
        /// </summary>
        public void Initialize(IRepositoryProvider repositoryViewModelProvider)
        {
            this.repositoryViewModelProvider = repositoryViewModelProvider;
        }

        /// <summary>
        /// Disabling runs only when asking and saving report true. That includes the user declining
        /// to save, or choosing to continue after a failed save. masterParametersSource must be
        /// non-null once the disable step is reached, because its Identifier is read there.
        /// </summary>
        public async Task<bool> SaveAndDisableAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel,
            IMasterParametersSource masterParametersSource)
        {
            if (await this.AskAndSaveUserSetsAsync(parent, userSetViewModel, masterParametersSource, true).ConfigureAwait(true))
            {
                return await this.DisableUserSetAsync(parent, masterParametersSource.Identifier).ConfigureAwait(true);
            }

            return false;
        }

        /// <summary>
        /// Returns true when there is nothing unsaved. Otherwise it saves under a progress window;
        /// success shows a confirmation and returns true.
        /// </summary>
        public async Task<bool> SaveUserSetAsync(Window parent, IUserSetRepositoryViewModel userSetViewModel, bool calledBeforeDisable = false)
        {
            if (userSetViewModel != null && userSetViewModel.IsAnyUserSetNotSaved)
            {
                bool UserSetViewModelSave(CancellationToken token)
                {
                    if (userSetViewModel == null || !userSetViewModel.SaveUserSets())
                    {
                        return false;
                    }
                    return true;
                }

                var savingResult = await actionWithProgressProvider.ShowProgress(UserSetViewModelSave,
                        localizationProvider.GetTranslation(LocalizationKeys.SavingProgress),
                        localizationProvider.GetTranslation(LocalizationKeys.UserSetsSavingProgress), false).ConfigureAwait(true);

                if (savingResult)
                {
                    messageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(localizationProvider.GetTranslation(LocalizationKeys.UserSetsRepositorySaved),
                            string.Empty,
                            new Guid(IdGuids.UserSetsSavedMessageBox),
                            MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);

                    return true;
                }

                // When a disable follows, a failed save does not simply stop the flow. The user is
                // asked whether to continue anyway.
                if (calledBeforeDisable)
                {
                    messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(localizationProvider.GetTranslation(LocalizationKeys.UserSetsRepositoryNotSavedContinueMessage),
                            localizationProvider.GetTranslation(LocalizationKeys.Warning),
                            new Guid(IdGuids.UserSetsNotSavedContinueMessageBox),
                            MessageBoxButton.YesNo), (System.Collections.Generic.IList<TaskResult>)null, parent);

                    // The answer is read from the service's Result property rather than from
                    // ShowDialog's return value. Only Yes lets SaveAndDisableAsync go on to
                    // disable.
                    return messageWindowService.Result == MessageBoxResult.Yes;
                }

                // Used when no disable follows: a failed save only shows a warning and returns
                // false.
                messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(localizationProvider.GetTranslation(LocalizationKeys.UserSetsRepositoryNotSaved),
                        localizationProvider.GetTranslation(LocalizationKeys.Warning),
                        new Guid(IdGuids.UserSetsNotSavedMessageBox),
                        MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes a best-effort attempt to disable the virtual user sets after a failed enable. The
        /// disable result is ignored and its exceptions are logged and swallowed. The error dialog
        /// is then always shown and the provider's empty view model is always returned.
        /// </summary>
        private async Task<IUserSetRepositoryViewModel> DisableAfterFailedEnableAsync(Window parent, IMasterParametersSource masterParametersSource)
        {
            try
            {
                await actionWithProgressProvider.ShowProgress(token => virtualUserSetsManager.DisableVirtualUserSets(masterParametersSource.Identifier)
                    , localizationProvider.GetTranslation(LocalizationKeys.UpdatingProgress), localizationProvider.GetTranslation(LocalizationKeys.UpdatingUserSetsProgress), false, false, false, false).ConfigureAwait(true);
            }
            catch (Exception exception)
            {
                logger.Error(exception.ToString());
            }

            messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(localizationProvider.GetTranslation(LocalizationKeys.UserSetEnableFlowInteractorErrorMessage),
                    localizationProvider.GetTranslation(LocalizationKeys.Warning), new Guid(IdGuids.UserSetsEnableErrorMessageBox), MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);
            return (IUserSetRepositoryViewModel)repositoryViewModelProvider.EmptyViewModel;
        }

        /// <summary>
        /// Returns true at once when the checker is already initialized. Otherwise it collects
        /// available drive types under a progress window and hands them to the checker's
        /// Initialize, whose result is returned.
        /// </summary>
        private async Task<bool> EnsureFirmwareCheckerInitializedAsync(Window parent)
        {
            if (!this.virtualDriveFirmwareCompatibilityChecker.IsInitialized)
            {
                var driveVersions = await this.actionWithProgressProvider.ShowProgress(this.GetAvailableDriveTypes,
                        this.localizationProvider.GetTranslation(LocalizationKeys.WaitingProgress),
                        this.localizationProvider.GetTranslation(LocalizationKeys.SearchingUserSetsFirmwaresProgress), false)
                    .ConfigureAwait(true);

                // A null or empty list cannot initialize the checker, so the code logs, shows a
                // warning and returns false instead.
                if (driveVersions != null && driveVersions.Count > 0)
                {
                    return this.virtualDriveFirmwareCompatibilityChecker.Initialize(driveVersions);
                }

                this.logger.Debug(LocalizationKeys.UserSetFlowInteractorCollectFirm);
                this.messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(
                        this.localizationProvider.GetTranslation(LocalizationKeys.UserSetsFirmwaresNotFoundMessage),
                        this.localizationProvider.GetTranslation(LocalizationKeys.Warning),
                        new Guid(IdGuids.UserSetsFirmwaresNotFoundMessageBox), MessageBoxButton.OK), (System.Collections.Generic.IList<TaskResult>)null, parent);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adapts the manager call to the progress provider's callback shape, which takes a
        /// CancellationToken. The token is not used.
        /// </summary>
        private List<string> GetAvailableDriveTypes(CancellationToken token)
        {
            return this.virtualUserSetsManager.GetAvailableDriveTypes();
        }
    }
}
