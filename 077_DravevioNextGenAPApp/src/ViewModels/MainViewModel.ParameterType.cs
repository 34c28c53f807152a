/*
 * Nests a ushort-backed enum inside the partial MainViewModel that names three parameter kinds.
 */
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.Interface;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public partial class MainViewModel : ProgressViewModel, IPrintable, IPrintableContentSelection, IPrintableUserParameters
    {
        /// <summary>
        /// Numbering starts at 1, so default(ParameterType) is 0 and matches no named member.
        /// </summary>
        public enum ParameterType : ushort
        {
            Parameter = 1,
            ParameterPointer = 2,
            ParameterBitPointer = 3,
        }
    }
}
