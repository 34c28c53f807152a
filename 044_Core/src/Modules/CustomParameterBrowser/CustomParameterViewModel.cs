/*
 * Both overrides return null, so this view model never supplies a BitPointer, whether or not a raw
 * value is given.
 */
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using Core.Lib.Exceptions;

namespace Core.Modules.CustomParameterBrowser
{
    public class CustomParameterViewModel : ParameterViewModel
    {
        public CustomParameterViewModel() { }

        public override BitPointer NewParameterPointer()
        {
            return null;
        }

        public override BitPointer NewParameterPointer(uint value)
        {
            return null;
        }
    }
}
