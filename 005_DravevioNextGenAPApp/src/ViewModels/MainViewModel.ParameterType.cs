/*
 * Nests a ushort ParameterType enum in MainViewModel; its three kinds run 1 to 3, so zero names
 * none.
 */
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.Interface;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        public enum ParameterType : ushort
        {
            Parameter = 1,
            ParameterPointer = 2,
            ParameterBitPointer = 3
        }
    }
}
