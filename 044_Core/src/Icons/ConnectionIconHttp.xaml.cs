/*
 * Code-behind for an icon whose httpIcon tooltip is translated from key IconConnectionHttp and
 * refreshed on each LanguageChanging event of the shared provider.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
namespace Core.Icons
{
	public partial class ConnectionIconHttp : IconBase
	{
		private readonly ILocalizationProvider _localizationProvider;
		private void OnCallLanguageChanged ( object sender, LanguageChangedEventArgs e )
		{
			httpIcon.ToolTip = _localizationProvider.GetTranslation ( "IconConnectionHttp" );
		}
		/// <summary>
		/// Leaves the provider unset and subscribes nothing, so this constructor never assigns the
		/// tooltip.
		/// </summary>
		public ConnectionIconHttp () : base ( null )
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The tooltip follows the language through the shared localization provider.
		/// </summary>
		public ConnectionIconHttp ( string automationId ) : base ( automationId )
		{
			InitializeComponent ();
			_localizationProvider = InstanceContainer.Localization;
			if ( _localizationProvider != null )
			{
				_localizationProvider.LanguageChanging += OnCallLanguageChanged;
				// Sets the initial tooltip; the handler ignores its arguments, so null is fine.
				OnCallLanguageChanged ( this, null );
			}
		}
	}
}
