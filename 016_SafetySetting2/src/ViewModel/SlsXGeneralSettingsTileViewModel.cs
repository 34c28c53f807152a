/*
 * Provides the tile for the SLS X general settings, whose enabled state is asked of the main
 * settings view model on every read rather than stored. When the tile is disabled it shows the
 * translated SLS menu text as its tooltip, and when enabled no tooltip text. It also reports that
 * the user may change its enabled state.
 */
using Core.Lib.Interface;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel
{
    internal class SlsXGeneralSettingsTileViewModel : TileViewModel
    {
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ISafetySettingsViewModel _safetySettingsViewModel;

        // Filed under the speed-limit filter like the SLS tiles it configures.
        public SlsXGeneralSettingsTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel, ILocalizationProvider localizationProvider)
            : base(mainViewModel, cardViewModel, TileFilterTypes.SpeedLimit | TileFilterTypes.All)
        {
            _safetySettingsViewModel = mainViewModel;
            _localizationProvider = localizationProvider;
        }

        public override string ActivationTileToolTip
        {
            get
            {
                // Enabled is recomputed here, so the tooltip follows the main view model's current
                // setting without any caching.
                if (Enabled)
                {
                    return string.Empty;
                }
                else
                {
                    return _localizationProvider.GetTranslation(Resources.Strings.SLSmenu);
                }
            }
        }

        public override string AutomationId => Resources.Strings.SlsXGeneralSettingsTileView_AutomationName;

        public override string ButtonAutomationId => Resources.Strings.SlsXGeneralSettingsTileView_ButtonAutomationName;

        public override bool CanUserChangeEnabled => true;

        public override bool Enabled => _safetySettingsViewModel.IsSlsXGeneralSettingEnabled();
    }
}
