/*
 * Presents a tile whose Enabled flag reads and writes parameter 200, 41 through the base class
 * helpers, where 1 means enabled and 0 disabled.
 */
namespace SafetySetting2.ViewModel
{
    using Interfaces;
    using Models;
    using ViewModel.Attributes;

    [RequiredParameter( 200, 41 )]
    class Sls3TileViewModel : TileViewModel, ISlsTileViewmodel
    {
        public Sls3TileViewModel( ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel )
            : base( mainViewModel,
                  cardViewModel,
                  TileFilterTypes.SpeedLimit | TileFilterTypes.All )
        {
            // Empty
        }


        public override string AutomationId
        {
            get { return "Sls3Tile"; }
        }


        public override string ButtonAutomationId
        {
            get { return "Sls3TileButton"; }
        }


        public override bool Enabled
        {
            get
            {
                return IsParameterSetTo( GetParameter( 200, 41 ), 1 );
            }
            set
            {
                // Skips SetParameter when the requested state equals the current one;
                // OnPropertyChanged below still runs on every assignment.
                if ( Enabled != value )
                {
                    SetParameter( 200, 41, value ? 1 : 0 );
                }
                OnPropertyChanged( "Enabled" );
            }
        }
    }
}
