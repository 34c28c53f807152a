/*
 * Decides whether another user-set series may be created by comparing the series count held by the
 * virtual user-sets manager against the configured series limit. When the limit is hit, it shows a
 * critical-info dialog with the localized message and reports true, and callers are expected to
 * stop.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Properties;
using System.Windows;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class UserSetLimiter : IUserSetLimiter
    {
        private readonly ICoreSettings _coreSettings;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        private readonly IMessageWindowService _messageWindowService;
        private readonly IVirtualUserSetsManager _virtualUserSetsManager;

        public UserSetLimiter(ICustomLogger logger, ILocalizationProvider localizationProvider,
            IMessageWindowService messageWindowService, IVirtualUserSetsManager virtualUserSetsManager,
            ICoreSettings coreSettings)
        {
            _logger = logger;
            _virtualUserSetsManager = virtualUserSetsManager;
            _coreSettings = coreSettings;
            _localizationProvider = localizationProvider;
            _messageWindowService = messageWindowService;
        }

        public bool IsLimitReached(Window parent = null)
        {
            uint limit = _coreSettings.UserSetSeriesLimit;
            _logger.Debug(string.Format("UserSet limit allowed: {0}", limit));
            // A limit of zero turns the check off, so any count passes: with limit 0 and 50
            // series, it returns false and shows no dialog.
            if (limit == 0)
            {
                _logger.Debug("UserSet limit disabled");
                return false;
            }

            // The >= counts series that already exist: with limit 5 and 5 existing series, 5 >= 5
            // blocks the next one, while 4 existing series are allowed.
            if (_virtualUserSetsManager.UserSetSeriesCount >= limit)
            {
                _logger.Debug("UserSet limit " + string.Format("reached: Actual {0}", _virtualUserSetsManager.UserSetSeriesCount));

                // The localized message needs a {0} placeholder, which is filled with the limit.
                // The parent may be null, which is the default.
                _messageWindowService.ShowDialog(DialogType.CriticalInfo,
                    new DialogConfiguration(
                        string.Format(_localizationProvider.GetTranslation("UserSetLimitInfoMessage"), limit),
                        string.Empty, new System.Guid("68ebbf3a-24e5-4603-9bdf-cb9ed77aa725"), MessageBoxButton.OK),
                    parent: parent);
                return true;
            }

            _logger.Debug("UserSet limit " + string.Format("available: Actual {0}", _virtualUserSetsManager.UserSetSeriesCount));
            return false;
        }
    }
}
