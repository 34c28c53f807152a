/*
 * Named set of parameter groups and parameters keyed by group index, with a dirty flag. Its add
 * and remove calls each return a bool. It also holds a settable macro index, a seed setter and a
 * read-only NameWithMacroIndex.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    public interface IUserParameterSet
    {
        bool IsDirty { get; set; }
        int MacroUIIndex { get; set; }
        string Name { get; set; }
        string NameWithMacroIndex { get; }

        bool AddGroup(IDriveParameterGroup group);
        bool AddParamter(int groupIndex, ParameterViewModel pvm);
        List<IDriveParameterGroup> GetAllGroups();
        IDriveParameterGroup GetGroup(int groupIndex);
        List<ParameterViewModel> GetParameters();
        bool RemoveGroup(int groupIndex);
        bool RemoveParameter(int groupIndex, int parameterIndex);
        void SetDriveMacroIndexSeed(int baseIndex);
    }
}
