/*
 * Turns double-clicks in the lineup view into view-model commands. A double-click on the lineup
 * grid removes a package, and one on the package tree adds the selected package. Each acts only
 * when the data context implements ISelectLineupCommonViewModel.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;

namespace DRAVEVIO.DriveStartup.WpfControls.Controls
{
	public partial class SelectLineup : UserControl
	{
		public SelectLineup()
		{
			this.InitializeComponent();
		}

		private void LineupGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only double-clicks that land on a TextBlock count, so clicks on empty grid space
			// remove nothing.
			if (e.OriginalSource is TextBlock)
			{
				ICommand command = null;
				if (base.DataContext is ISelectLineupCommonViewModel)
				{
					command = ((ISelectLineupCommonViewModel)base.DataContext).SelectedLineup.RemovePackageCommand;
				}
				if (command == null)
				{
					return;
				}
				// The sender control is passed as the parameter to both CanExecute and Execute,
				// and a command that refuses it is silently skipped.
				if (!command.CanExecute(sender))
				{
					return;
				}
				command.Execute(sender);
			}
		}

		private void PackageTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (base.DataContext is ISelectLineupCommonViewModel)
			{
				ICommand command = ((ISelectLineupCommonViewModel)base.DataContext).AddSelectedPackage;
				// A view model that exposes no add command leaves the double-click without effect.
				if (command == null)
				{
					return;
				}
				if (!command.CanExecute(sender))
				{
					return;
				}
				command.Execute(sender);
			}
		}
	}
}
