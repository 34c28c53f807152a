using System.Windows;


namespace Core.UserControls.Shell.HelpArea
{
	/// <summary>
	/// State of the log on/off toggle button in the help area.
	/// </summary>
	public enum LogOnOffButtonState
	{                       // button in
		LogOn,              // up position, clickable
		LogOff,             // down position, not clickable. Used when logging on to drive.
	}
}

namespace Core.UserControls.Shell.HelpArea.ViewModel
{
	/// <summary>
	/// Bindable state of the help area buttons; all members are read-only.
	/// </summary>
	public interface IHelpAreaViewModel
	{
		LogOnOffButtonState LogOnOffButtonCurrentState { get; }
		/// <summary>
		/// False disables the log on/off button regardless of its state.
		/// </summary>
		bool LogOnOffButtonEnabled { get; }
		string LogOnOffButtonToolTip { get; }

		Visibility LogOnOffButtonVisible { get; }
		bool SupportPackageButtonEnabled { get; }
	}
}
