/*
 * Presents a tile whose Enabled flag reads and writes parameter 200, 21 through the base class
 * helpers, where 1 means enabled and 0 disabled.
 */
namespace SafetySetting2.ViewModel
{
    using Interfaces;
    using Models;
    using ViewModel.Attributes;

    [RequiredParameter( 200, 21 )]
    class Sls1TileViewModel : TileViewModel, ISlsTileViewmodel
    {
        public Sls1TileViewModel( ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel )
            : base( mainViewModel,
                  cardViewModel,
                  TileFilterTypes.SpeedLimit | TileFilterTypes.All )
        {
            // Empty
        }


        public override string AutomationId
        {
            get { return "Sls1Tile"; }
        }


        public override string ButtonAutomationId
        {
            get { return "Sls1TileButton"; }
        }


        public override bool Enabled
        {
            get
            {
                return IsParameterSetTo( GetParameter( 200, 21 ), 1 );
            }
            set
            {
                // Writes only on a real change, so assigning the current state skips SetParameter,
                // yet the notification below is raised either way.
                if ( Enabled != value )
                {
                    SetParameter( 200, 21, value ? 1 : 0 );
                }
                OnPropertyChanged( "Enabled" );
            }
        }
    }
}
