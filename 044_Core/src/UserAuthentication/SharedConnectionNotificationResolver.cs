using Core.Lib;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Core.UserAuthentication
{
    /// <summary>
    /// Class encapsulates logic for notifying the user when a secure shared connection
    /// is required (according to configuration).
    /// </summary>
    public class SharedConnectionNotificationResolver : ISharedConnectionNotificationResolver
    {
        #region Constants

        /// <summary>
        /// Kept as int values because Interlocked operates on int, not bool.
        /// </summary>
        private const int False = 0;
        private const int True = 1;

        #endregion Constants

        #region Fields

        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;
        private readonly ISharedConnectionDisabler sharedConnectionDisabler;
        /// <summary>
        /// Holds False or True. In this class it only ever moves from False to True and is never
        /// reset.
        /// </summary>
        private int notified;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="messageWindowService">An implementation of <see cref="IMessageWindowService"/> used for
        /// showing a <see cref="MessageBoxButton.YesNo"/> question.</param>
        /// <param name="sharedConnectionDisabler">An implementation of <see cref="ISharedConnectionDisabler"/> used for
        /// disabling the shared connection.</param>
        /// <param name="localizationProvider">An implementation of <see cref="ILocalizationProvider"/> used for
        /// querying localized texts for messages.</param>
        /// <param name="logger">An implementation of <see cref="ICustomLogger"/> used for
        /// logging internal debug information.</param>
        public SharedConnectionNotificationResolver(IMessageWindowService messageWindowService,
            ISharedConnectionDisabler sharedConnectionDisabler,
            ILocalizationProvider localizationProvider,
            ICustomLogger logger)
        {
            this.messageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            this.sharedConnectionDisabler = sharedConnectionDisabler;
            this.logger = logger;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if the user has already been notified.
        /// </summary>
        public bool IsNotified
        {
            // Compares with True and writes back the current value, so the field never changes.
            // This gives an atomic read of the flag.
            get => True == Interlocked.CompareExchange(ref notified, notified, True);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prompts the user with a question to disable the shared connection
        /// and disables shared connection in case of <see cref="IMessageWindowService.Result"/> is <see cref="MessageBoxResult.Yes"/>.
        /// </summary>
        public void NotifyAboutUnsecureConnection()
        {
            // Only the first call gets past this point, even when calls overlap. Later calls
            // return at once, even if the user answered No the first time.
            if (Notify())
            {
                return;
            }

            // Subscribe to window close event
            // to invoke proper message box result action
            EventHandler? messageDialogClosed = null;
            // Kept in a variable so the local handler can remove this same delegate from Closed
            // once the window has closed.
            messageDialogClosed = OnMessageDialogClosed;

            // Subscribed before the dialog is shown so that its close is not missed.
            messageWindowService.Closed += messageDialogClosed;

            const string UserInformationRequiredKey = "Core.ShareConnection.UserInformationRequired";
            const string UserInformationTitleKey = "Core.ShareConnection.Info.Title";
            const string UserInformationContentKey = "Core.ShareConnection.Info.Content";

            var messageConfiguration = new DialogConfiguration(
                caption: localizationProvider.GetTranslation(UserInformationTitleKey),
                message: localizationProvider.GetTranslation(UserInformationContentKey),
                automationId: default, // the message key (UserInformationRequiredKey) is no Guid
                buttonLayout: MessageBoxButton.YesNo
            );

            logger.Debug(nameof(SharedConnectionNotificationResolver) + ": Showing unsecure connection notification.");
            messageWindowService.ShowDialog(DialogType.Content, messageConfiguration);

            void OnMessageDialogClosed(object? sender, EventArgs e)
            {
                // Any result other than Yes leaves the shared connection as it is.
                var messageButtonResult= messageWindowService.Result;

                // Unsubscribe from event after message window has been closed
                messageWindowService.Closed -= messageDialogClosed;

                if (MessageBoxResult.Yes != messageButtonResult)
                {
                    return;
                }

                sharedConnectionDisabler.DisableSharedConnection();
            }
        }

        /// <summary>
        /// Returns the current notification value before updating it.
        /// </summary>
        /// <returns>Indicates if the user has already been notified.</returns>
        private bool Notify()
        {
            // Sets the flag and returns its previous value in one atomic step. Only the first call
            // ever returns false.
            return True == Interlocked.Exchange(ref notified, True);
        }

        #endregion
    }
}
