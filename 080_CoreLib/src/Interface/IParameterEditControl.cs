/*
 * Builds a WPF editing control for a given parameter view model.
 */
using Core.Lib.BaseClass;

namespace Core.Lib.Interface {
    using System.Windows;

    public interface IParameterEditControl {
        #region Public Methods

        FrameworkElement GetControl(ParameterViewModel parameterViewModel);
        #endregion Public Methods
    }
}
