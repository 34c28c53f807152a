/*
 * Asks the user how to start: each button handler stores Connect, Demo, Offline or Close in the
 * shared choice field and closes the dialog. ShowDialog resets that field, sets up the window and
 * returns whatever choice holds once CreateCustomWindow returns.
 */
using System.Windows;

namespace Core.UserControls.Dialogs
{
	public partial class ConnectionSelectionDialog : ModalDialogControl, IConnectionSelectionDialog
	{
		private IConnectionDialogViewModel connection;
		private ConnectionEnum choice = ConnectionEnum.Close;
		private readonly Core.Lib.Interface.ILocalizationProvider _localization = null;

		public ConnectionSelectionDialog()
		{
			InitializeComponent();
		}

		public ConnectionEnum ShowDialog(int height)
		{
			// Reset on every call so a pick from an earlier showing isn't returned if the dialog
			// closes without a button press.
			choice = ConnectionEnum.Close;
			DialogCanResizeWithGrip = false;
			ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.None;
			DialogHeight = height;
			CreateCustomWindow();

			return choice;
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			choice = ConnectionEnum.Close;
			this.Close();
		}

		private void Connect1206_Click(object sender, RoutedEventArgs e)
		{
			choice = ConnectionEnum.Connect;
			this.Close();
		}

		private void ButtonStartDemo_Click(object sender, RoutedEventArgs e)
		{
			choice = ConnectionEnum.Demo;
			this.Close();
		}

		private void OfflineButton_Click(object sender, RoutedEventArgs e)
		{
			choice = ConnectionEnum.Offline;
			this.Close();
		}
		/// <summary>
		/// Explicit interface member that forwards to the control's own DataContext, so callers
		/// holding only the interface can set the view model.
		/// </summary>
		object IConnectionSelectionDialog.DataContext
		{
			get =>
				this.DataContext;
			set =>
				this.DataContext = value;
		}
	}
}
