/*
 * Takes the SDI tile's enabled state from parameter (50, 1) alone. Editing is allowed only when
 * neither (200, 231) nor (89, 1) is set to 0, the same pair the encoder tile reads. Toggling
 * writes only (50, 1), and the encoder tile clears that parameter when it is switched off.
 */
namespace SafetySetting2.ViewModel
{
    // This code changes enabled using parameter

    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;
    using SafetySetting2.ViewModel.Attributes;

    [RequiredParameter(89, 1)]
    [RequiredParameter(200, 231)]
    [RequiredParameter(50, 1)]
    internal class SdiTileViewModel : TileViewModel
    {
        public SdiTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All)
        {
        }

        public override string AutomationId => Resources.TileViewModels.AutomationIdSdiTileTextBlock;

        public override string ButtonAutomationId => Resources.TileViewModels.AutomationIdSdiTileHorizontalTile;

        public override bool CanEditTile
        {
            get
            {
                // (200, 231) is tested first, then (89, 1); either one at 0 blocks editing.
                if (IsParameterSetTo(GetParameter(200, 231), 0))
                {
                    return false;
                }

                if (IsParameterSetTo(GetParameter(89, 1), 0))
                {
                    return false;
                }

                return true;
            }
        }

        public override bool Enabled
        {
            get
            {
                // Only a value of 1 counts as on, whereas the encoder tile counts anything other
                // than 0.
                return IsParameterSetTo(GetParameter(50, 1), 1);
            }
            set
            {
                if (Enabled != value)
                {
                    // Written only on a real change; the notification below is raised either way.
                    SetParameter(50, 1, value ? 1 : 0);
                }
                this.OnPropertyChanged(nameof(Enabled));
            }
        }
    }
}
