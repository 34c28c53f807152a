/*
 * Presents a tile whose Enabled flag reads and writes parameter 200, 31 through the base class
 * helpers, where 1 means enabled and 0 disabled.
 */
namespace SafetySetting2.ViewModel
{
    using Interfaces;
    using Models;
    using ViewModel.Attributes;

    [RequiredParameter( 200, 31 )]
    class Sls2TileViewModel : TileViewModel, ISlsTileViewmodel
    {
        public Sls2TileViewModel( ISafetySettingsViewModel mainViewModel, ICardViewModel cardViewModel )
            : base( mainViewModel,
                  cardViewModel,
                  TileFilterTypes.SpeedLimit | TileFilterTypes.All )
        {
            // Empty
        }


        public override string AutomationId
        {
            get { return "Sls2Tile"; }
        }


        public override string ButtonAutomationId
        {
            get { return "Sls2TileButton"; }
        }


        public override bool Enabled
        {
            get
            {
                return IsParameterSetTo( GetParameter( 200, 31 ), 1 );
            }
            set
            {
                // The parameter is written only when the state differs, so setting the current
                // value causes no write, while the change notification still fires.
                if ( Enabled != value )
                {
                    SetParameter( 200, 31, value ? 1 : 0 );
                }
                OnPropertyChanged( "Enabled" );
            }
        }
    }
}
