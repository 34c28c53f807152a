/*
 * Checks for a newer version through the update checker and reports the outcome in dialogs shown
 * by the message window service. UpdateWithoutRemindOptionAsync shows a dialog in every case,
 * including a failed check and the no-update case. UpdateWithRemindOptionAsync returns early when
 * the user has opted out, and it speaks only when an update exists. Before an update dialog opens,
 * handlers are attached to the service's hyperlink and checkbox events. A link click then opens
 * the download address, and a checkbox click stores the opt-out flag in the core settings.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Properties;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace Core.Modules.UpdateCheck
{
    public class UpdateHandler : IUpdateHandler
    {
        private readonly ICoreSettings _coreSettings;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private readonly IMessageWindowService _messageWindowService;
        private readonly IUpdateChecker _updateChecker;

        public UpdateHandler(IUpdateChecker updateChecker, ICoreSettings coreSettings, IMessageWindowService messageWindowService, ILocalizationProvider localizationProvider, ICustomLogger logger)
        {
            this._updateChecker = updateChecker;
            this._coreSettings = coreSettings;
            this._messageWindowService = messageWindowService;
            _localizationProvider = localizationProvider;
            _logger = logger;
        }

        /// <summary>
        /// Stores the opt-out flag and persists it. A null state counts as false, so it turns
        /// reminders back on. Failures while saving are logged and swallowed, so they do not
        /// propagate out of the dialog's event handler.
        /// </summary>
        protected internal void SaveSettings(Nullable<Boolean> dontRemind)
        {
            try
            {
                _coreSettings.DontRemindVersionUpdate = dontRemind.HasValue ? dontRemind.Value : false;
                _coreSettings.Save();
            }
            catch (Exception ex)
            {
                this._logger.Error(ex.ToString());
            }
        }

        private void CheckBoxClicked(object sender, EventArgs e)
        {
            // The service passes the checkbox state as sender. Anything that is not a boxed bool
            // becomes null here, which SaveSettings stores as false.
            Nullable<Boolean> checkboxChecked = sender as Nullable<Boolean>;

            SaveSettings(checkboxChecked);
        }

        private void HyperLinkClicked(object sender, EventArgs e)
        {
            try
            {
                String updatePackageDownloadLink = _updateChecker.UpdatePackageDownloadLink;
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = updatePackageDownloadLink;
                // Shell execute hands the link to the operating system, which opens it in its
                // default handler, such as a browser for an http address. Any failure to start it
                // is logged.
                processStartInfo.UseShellExecute = true;
                Process.Start(processStartInfo);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.ToString());
            }
        }

        private void ShowFailureMessage()
        {
            String title = _localizationProvider.GetTranslation("UpdateCheckUnavailableCaption");
            // The builder starts with a newline, so the message opens with a blank line before the
            // translated text.
            StringBuilder message = new StringBuilder(Environment.NewLine);
            String secondRow = _localizationProvider.GetTranslation("UpdateCheckUnavailableText");

            _ = message.AppendLine(secondRow);
            // Offers only an OK button, with no checkbox label and no reminder row.
            var dialogConfiguration = new DialogConfiguration(message.ToString(), title, new Guid("{40dd786a-37ec-43c5-9e2f-ffc699a4da2c}"),
                System.Windows.MessageBoxButton.OK, null, null, ContentDisplayMethod.ScrollableMessage, null, null, null);
            _ = _messageWindowService.ShowDialog(DialogType.GeneralInfo, dialogConfiguration, tasks: null);
        }

        private void ShowUpdateCheckMessage(Boolean withRemindOption, Boolean noUpdateAvailable)
        {
            var title = _localizationProvider.GetTranslation(noUpdateAvailable ? "UpdateCheckNoUpdateCaption" : "UpdateCheckNewVersionAvailableCaption");
            var message = new StringBuilder(Environment.NewLine);
            if (noUpdateAvailable)
            {
                // Fills the translated template with the current version using invariant
                // formatting. For example, a template "Current version: {0}" with version 2.1
                // gives "Current version: 2.1".
                var currentVersion = String.Format(CultureInfo.InvariantCulture, _localizationProvider.GetTranslation("UpdateCheckInfoCurrentVersion"), _updateChecker.CurrentDCVersion);
                message.AppendLine(currentVersion);
            }
            else
            {
                var firstRow = _localizationProvider.GetTranslation("UpdateCheckInfoNewVersion");
                message.AppendLine(firstRow);
                message.AppendLine(Environment.NewLine);
                var secondRow = _localizationProvider.GetTranslation("UpdateCheckInfoNewVersionSecondRow");
                message.Append(secondRow);
            }
            var checkbox = _localizationProvider.GetTranslation("UpdateCheckNoRemindit");
            var remindRow = _localizationProvider.GetTranslation("UpdateCheckNoUpdateSecondRow");

            // The checkbox label is passed only when an update exists, and the reminder row only
            // when withRemindOption is true. Otherwise null is passed in its place.
            var dialogConfiguration = new DialogConfiguration(message.ToString(), title, new Guid("{40dd786a-37ec-43c5-9e2f-ffc699a4da2e}"),
                System.Windows.MessageBoxButton.OK, null, null, ContentDisplayMethod.ScrollableMessage, noUpdateAvailable ? null : checkbox, withRemindOption ? remindRow : null, null);
            _ = _messageWindowService.ShowDialog(DialogType.GeneralInfo, dialogConfiguration, tasks: null);
        }

        private void SubscribeEvents()
        {
            // Removing before adding keeps a single handler per event even when checks run
            // repeatedly, so one click saves or opens the link only once.
            _messageWindowService.CheckBoxClicked -= CheckBoxClicked;
            _messageWindowService.CheckBoxClicked += CheckBoxClicked;
        }

        private void SubscribeHyperLinkEvents()
        {
            _messageWindowService.HyperLinkClicked -= HyperLinkClicked;
            _messageWindowService.HyperLinkClicked += HyperLinkClicked;
        }

        #region Methods

        public async Task UpdateWithoutRemindOptionAsync()
        {
            // A null result means the check could not decide; true means a newer version exists
            // and false means this version is current.
            Nullable<bool> isNewerVersionAvailable = await _updateChecker.IsNewerVersionAvailableAsync();
            if (!isNewerVersionAvailable.HasValue)
            {
                ShowFailureMessage();
                return;
            }
            if (isNewerVersionAvailable.Value)
            {
                // Handlers are attached only on the update path, because only that dialog is given
                // the checkbox label.
                SubscribeHyperLinkEvents();
                SubscribeEvents();
                ShowUpdateCheckMessage(false, false);
            }
            else
            {
                ShowUpdateCheckMessage(false, true);
            }
        }

        public async Task UpdateWithRemindOptionAsync()
        {
            // The opt-out stored by SaveSettings skips the check entirely.
            if (_coreSettings.DontRemindVersionUpdate) { return; }
            var isNewerVersionAvailable = await _updateChecker.IsNewerVersionAvailableAsync();
            // A failed check (null) and the no-update case both end silently here, unlike in
            // UpdateWithoutRemindOptionAsync.
            if (isNewerVersionAvailable.HasValue && isNewerVersionAvailable.Value)
            {
                SubscribeHyperLinkEvents();
                SubscribeEvents();
                ShowUpdateCheckMessage(true, false);
            }
        }

        #endregion Methods
    }
}
