/*
 * Exposes the static EditableParameterControl builder through the IParameterEditControl interface
 * as an instance.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls;
using System.Windows;

namespace Core.Utils
{
    public class EditControlFactory : IParameterEditControl
    {
        public FrameworkElement GetControl(ParameterViewModel parameterViewModel)
        {
                // The factory holds no state, so each call simply delegates to the static builder.
                return EditableParameterControl.GetControl(parameterViewModel);
        }
    }
}
