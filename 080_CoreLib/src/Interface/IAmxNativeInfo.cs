/*
 * Pairs a native function pointer with a name. An array of these goes to
 * IAssistantMacroRun.RegisterExtensions.
 */
using System;

namespace Core.Lib.Interface
{
    public interface IAmxNativeInfo
    {
        IntPtr Func { get; }
        string Name { get; }
    }
}
