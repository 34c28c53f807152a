using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib;
using Core.Properties;
using System.Collections.Generic;
using System.Windows;

namespace Core.UserAuthentication
{
    /// <summary>
    /// Simple service responsible for disabling a possible shared connection
    /// when certain circumstances arises.
    /// </summary>
    public class SharedConnectionDisabler : ISharedConnectionDisabler
    {
        #region Fields

        private readonly ICoreSettings coreSettings;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="coreSettings">An implementation of <see cref="ICoreSettings"/>
        /// which is used internally for persisting the configuration.</param>
        /// <param name="messageWindowService">An implementation of <see cref="IMessageWindowService"/> used for
        /// notifying the user that the shared ble connection has been disabled.</param>
        /// <param name="localizationProvider">An implementation of <see cref="ILocalizationProvider"/> used for
        /// querying localized texts for messages.</param>
        /// <param name="logger">An implementation of <see cref="ICustomLogger"/> used for
        /// logging internal debug information.</param>
        public SharedConnectionDisabler(ICoreSettings coreSettings,
            IMessageWindowService messageWindowService,
            ILocalizationProvider localizationProvider,
            ICustomLogger logger)
        {
            this.coreSettings = coreSettings;
            this.messageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            this.logger = logger;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Disables the shared ble connection if its enabled.
        /// </summary>
        public void DisableSharedConnection()
        {
            // When sharing is already off, nothing is saved and no message is shown, so repeated
            // calls have no further effect.
            if (!coreSettings.ShareCommunication)
            {
                logger.Debug(nameof(SharedConnectionDisabler) + ": Shared connection is already disabled. Leave method.");
                return;
            }

            const string SharedConnectionDisabledTitleKey = "Core.ShareConnection.Disabled.Title";
            const string SharedConnectionDisabledInfoKey = "Core.ShareConnection.Disabled.Info";
            const string UserInformationRequiredKey = "Core.ShareConnection.UserInformationRequired";

            // Only an OK button is offered, so this maps just that result to its text key.
            var dic = new Dictionary<MessageBoxResult, string>()
            {
                { MessageBoxResult.OK,"Core.UserHint.Ok" },
            };

            // The message texts are looked up before the setting is changed.
            var messageConfiguration = new DialogConfiguration(
                caption: localizationProvider.GetTranslation(SharedConnectionDisabledTitleKey),
                message: localizationProvider.GetTranslation(SharedConnectionDisabledInfoKey),
                automationId: default, // the message key (UserInformationRequiredKey) is no Guid
                buttonLayout: MessageBoxButton.OK,
                buttonsText: dic
            );


            logger.Debug(nameof(SharedConnectionDisabler) + ": Disabling shared connection.");
            // The setting is changed and saved before the message is shown, so the user is told
            // about a change that is already persisted.
            coreSettings.ShareCommunication = false;
            coreSettings.Save();

            // Show is used here rather than ShowDialog, and no result is read afterwards; the
            // message is informational only.
            messageWindowService.Show(DialogType.Content, messageConfiguration);
        }

        #endregion
    }
}
