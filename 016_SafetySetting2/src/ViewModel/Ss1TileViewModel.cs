/*
 * Mirrors parameter (21, 1) as the tile's enabled state, reading a value of 1 as on and writing 1
 * or 0 when toggled. The tile is shown under the All and StopCategory1 filters.
 */
namespace SafetySetting2.ViewModel
{
    // This code changes enabled using parameter

    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;
    using SafetySetting2.ViewModel.Attributes;

    [RequiredParameter(21, 1)]
    internal class Ss1TileViewModel : TileViewModel
    {
        public Ss1TileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All | TileFilterTypes.StopCategory1)
        {
        }

        public override string AutomationId => Resources.TileViewModels.AutomationIdSs1TileTextBlock;

        public override bool Enabled
        {
            get
            {
                return IsParameterSetTo(GetParameter(21, 1), 1);
            }
            set
            {
                if (Enabled != value)
                {
                    // Skipped when the value is unchanged, so no parameter write happens; the
                    // notification below is still raised so bindings refresh.
                    SetParameter(21, 1, value ? 1 : 0);
                }
                this.OnPropertyChanged(nameof(Enabled));
            }
        }

        public override string ButtonAutomationId => Resources.TileViewModels.AutomationIdSs1TileHorizontalTile;
    }
}
