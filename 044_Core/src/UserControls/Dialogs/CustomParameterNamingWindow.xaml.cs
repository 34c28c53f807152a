/*
 * Prompts for a custom parameter name in a window tied to its owner. When DialogResult becomes
 * true, callers check IsUseDefaultName; if it is false, Nameofwindow holds the typed text.
 * Pressing Escape sets DialogResult to false instead. The InitializeControl handler fills the
 * labels with localized text and moves keyboard focus to the text box.
 */
using Core.Lib;
using Core.Lib.Localization;
using Core.Utils;
using System.Windows;
using System.Windows.Input;

namespace Core.UserControls.Dialogs
{
	/// <summary>
	/// Interaction logic for CustomParameterNamingWindow.xaml
	/// </summary>
	public partial class CustomParameterNamingWindow : Window
	{
		public bool IsUseDefaultName { get; private set; } = false;

		public string Nameofwindow { get; private set; }

		public CustomParameterNamingWindow(Window owner)
		{
			InitializeComponent();
			// Starts empty, so a cancelled or default-name result leaves it empty rather than
			// null.
			Nameofwindow = string.Empty;
			this.Owner = owner;
			this.PreviewKeyDown += CustomNameDialog_PreviewKeyDown;
		}

		private void CustomNameDialog_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				// Setting DialogResult closes a window shown with ShowDialog, so Escape acts as
				// cancel.
				DialogResult = false;
			}
		}

		private void InitializeControl(object sender, RoutedEventArgs e)
		{
			WindowNameText.Text = InstanceContainer.Localization.GetTranslation(Localization.ReportParameterNameQuestion);
			Usedefaultbtn.Content = InstanceContainer.Localization.GetTranslation(Localization.ReportParameterNameOk);
			Okbtn.Content = InstanceContainer.Localization.GetTranslation(Localization.ParameterNameOk);
			FocusManager.SetFocusedElement(this, WindowText);
			WindowText.Focus();
			Keyboard.Focus(WindowText);
			WindowText.SelectionStart = 0;
		}

		private void OkButtonAction(object sender, RoutedEventArgs e)
		{
			IsUseDefaultName = false;
			Nameofwindow = WindowText.Text;

			DialogResult = true;
		}

		private void UseDefaultNameAction(object sender, RoutedEventArgs e)
		{
			// Nameofwindow is not updated on this path, so callers should use the default name
			// instead of reading it.
			IsUseDefaultName = true;
			DialogResult = true;
		}
	}
}
