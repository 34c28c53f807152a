/*
 * Reports the encoder tile as enabled only when parameters (200, 231) and (89, 1) both exist and
 * neither is set to 0. Setting Enabled writes the same 1 or 0 to both parameters. Turning it off
 * also clears (50, 1), the parameter SdiTileViewModel reads as its enabled state, and (200, 232).
 */
namespace SafetySetting2.ViewModel
{
    // This code changes enabled using parameter

    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;
    using SafetySetting2.ViewModel.Attributes;

    [RequiredParameter(89, 1)]
    [RequiredParameter(200, 231)]
    internal class EncoderTileViewModel : TileViewModel
    {
        public EncoderTileViewModel(ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel)
            : base(mainViewModel, cardViewModel, TileFilterTypes.All)
        {
        }

        public override string AutomationId => Resources.TileViewModels.AutomationIdEncoderTileTextBlock;

        public override string ButtonAutomationId => Resources.TileViewModels.AutomationIdEncoderTileHorizontalTile;

        public override bool Enabled
        {
            get
            {
                var encoderParameter = this.GetParameter(200, 231);
                // A missing or zero (200, 231) returns false before (89, 1) is read.
                if (encoderParameter == null || IsParameterSetTo(encoderParameter, 0))
                {
                    return false;
                }

                var parameter = this.GetParameter(89, 1);
                if (parameter == null)
                {
                    return false;
                }

                return !IsParameterSetTo(parameter, 0);
            }

            set
            {
                if (Enabled != value)
                {
                    // Captured before the writes, because Enabled re-reads the parameters and
                    // would already report the new state afterwards; true only for an on-to-off
                    // change.
                    var disableDependents = Enabled && !value;
                    this.SetParameter(200, 231, value ? 1 : 0);
                    this.SetParameter(89, 1, value ? 1 : 0);

                    if (disableDependents)
                    {
                        // Clearing (50, 1) makes the SDI tile read as disabled once the encoder is
                        // off.
                        this.SetParameter(50, 1, 0);
                        this.SetParameter(200, 232, 0);
                    }
                }

                // Raised even when nothing was written, so listeners still re-read the state.
                this.OnPropertyChanged(nameof(Enabled));
            }
        }
    }
}
