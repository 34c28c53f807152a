/*
 * Static helpers that start the protection runtime, report the calling assembly and return fixed
 * booleans, each marked NoInlining so every use stays a real method call.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Lib.App;
using Unity;
using Protection;

namespace Apps.EntryLevel
{
    /// <summary>
    /// 全局信息.
    /// </summary>
    internal partial class EntryGlobalInfo : ProgramInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            ProtectionRuntime.Initialize();
        }

        /// <summary>
        /// NoInlining keeps this frame intact, so the assembly returned belongs to whoever called
        /// this helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCallingAssembly()
        {
            return Assembly.GetCallingAssembly();
        }

        /// <summary>
        /// Because the call is not inlined, callers cannot constant-fold this result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }
    }
}
