/*
 * Declares a delegate type that takes a list of parameter objects and returns a list of them.
 */
namespace Core.Lib.Utils
{
    using System.Collections.Generic;
    using Core.Lib.BaseClass;

    public delegate List<ParameterBaseDTO> LaunchSelectionDialog(List<ParameterBaseDTO> original);
}
