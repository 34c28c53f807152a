using System.Windows;

namespace Core.UserControls.Dialogs
{
	public partial class GeneralErrorDialog : ModalDialogControl
	{
		private readonly Lib.Localization.LocalizationProvider loc;

		/// <summary>
		/// The same alarm text is shown whether or not the application closes afterwards.
		/// </summary>
		public GeneralErrorDialog(bool willCloseApplication)
		{
			InitializeComponent();
			loc = new Lib.Localization.LocalizationProvider();
			Initialize();
		}

		private void Initialize()
		{
			// Initializes the provider before the alarm text is looked up.
			loc.Initialize(Utils.InstanceContainer.EventAggregator, this);

			// Friendly error message explanation
			tbMessage.Text = (string)loc.GetTranslation("#Dialog.MotorRunning.GeneralAlarmMessage");
		}
	}
}
