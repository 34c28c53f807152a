/*
 * Exposes one on/off tile tied to parameter 200/71 and shown under the All and MaximumSpeed
 * filters; the tile counts as enabled whenever that parameter holds anything other than 0.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Models;

namespace SafetySetting2.ViewModel
{
    using SafetySetting2.ViewModel.Attributes;
    using static SafetySetting2.Resources;

    [RequiredParameter(200, 71)]
    internal class SmsTileViewModel : TileViewModel
    {
        public SmsTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel) : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.MaximumSpeed)
        {
        }

        public override string AutomationId => SafetySettingTileIds.SmsPerformary;

        public override bool Enabled
        {
            get => IsParameterNotSetTo(GetParameter(200, 71), 0);
            set
            {
                // Writes 2 to enable and 0 to disable only on a real change, yet raises
                // TileSettingChanged on every assignment.
                if (Enabled != value)
                {
                    SetParameter(200, 71, value ? 2 : 0);
                }
                OnPropertyChanged(Strings.TileSettingChanged);
            }
        }

        public override string ButtonAutomationId => SafetySettingTileIds.SmsPerformaryButton;
    }
}
