/*
 * Data context for a graph host, made of a parameter source and a navigation command.
 */
using System.Windows.Input;

namespace Core.Lib.Interface {
    public interface IGraphHostDataContext {
        #region Properties

        IDriveParameterSource DataSource { get; }

        ICommand NavigationCommand { get; }
        #endregion Properties
    }
}
