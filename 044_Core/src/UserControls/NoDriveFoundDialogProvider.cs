/*
 * Shows a localized question dialog warning that no drive was found. It is built from a translated
 * title and message, a fixed Guid in the dialog configuration, an OK button, and four translated
 * answer strings that become TaskResult entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace Core.UserControls
{
    internal class NoDriveFoundDialogProvider: INoDriveFoundDialogProvider
    {
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IMessageWindowService _messageWindowService;

        /// <summary>
        /// Both services are stored as given and are used only when Show runs.
        /// </summary>
        public NoDriveFoundDialogProvider(ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService)
        {
            _localizationProvider = localizationProvider;
            _messageWindowService = messageWindowService;
        }

        public void Show()
        {
            // This method does not use any result from the service call.
            _messageWindowService.Show(
                DialogType.Question,
                new DialogConfiguration(
                    _localizationProvider.GetTranslation("Warnings"),
                    _localizationProvider.GetTranslation("WarningStatusBarNoDriveFound"),
                    new Guid("d214e27e-097d-4629-81fa-7cc24da66f4a"),
                    MessageBoxButton.OK),
                new List<TaskResult>
                {
                    _localizationProvider.GetTranslation("Yes"),
                    _localizationProvider.GetTranslation("No"),
                    _localizationProvider.GetTranslation("TimerNo"),
                    _localizationProvider.GetTranslation("Later"),
                });
        }
    }
}
