using System.Windows.Input;

namespace DRAVEVIO.DriveStartup.WpfControls.ViewModels
{
    /// <summary>
    /// What the lineup selection control reads from its data context.
    /// </summary>
    public interface ISelectLineupCommonViewModel
    {
        ICommand AddSelectedPackage { get; }

        LineUpViewModel SelectedLineup { get; }
    }
}
