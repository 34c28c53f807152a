/*
 * Expiry dialog with a bindable Message text that is empty by default, and a setup step that
 * aligns the thread's formatting culture with its UI language before starting localization.
 */
using System.Globalization;
using System.Threading;
using System.Windows;

namespace Core.UserControls.Dialogs
{
	/// <summary>
	/// Interaction logic for ProgramExpiryDialog.xaml
	/// </summary>
	public partial class ProgramExpiryDialog : ModalDialogControl
	{
		public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ProgramExpiryDialog), new UIPropertyMetadata(string.Empty));
		private readonly Lib.Localization.LocalizationProvider loc;

		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}

		private void Initialize()
		{
			// The UI culture name, such as "de-DE", is rebuilt as a CultureInfo so that numbers
			// and dates are formatted in the display language.
			var lang = Thread.CurrentThread.CurrentUICulture.Name;
			var cultureInfo = new CultureInfo(lang);
			Thread.CurrentThread.CurrentCulture = cultureInfo;

			loc.Initialize(Utils.InstanceContainer.EventAggregator, this);
		}
	}
}
