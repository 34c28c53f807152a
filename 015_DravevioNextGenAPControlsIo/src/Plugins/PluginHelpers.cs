/*
 * Reflection helpers that load an assembly from a name and resolve type names against the assembly
 * that holds BlockElement.
 */
using Dravevio.NextGenAP.Controls.BlockElements;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dravevio.NextGenAP.Controls.Io.Plugins
{
    static class PluginHelpers
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Assembly GetLoadableAssembly(this AssemblyName assemblyName)
        {
            return Assembly.LoadFile(assemblyName.FullName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type ResolveBlockElementTypeFromGenericAssembly(object owner, string typeName, bool throwOnError)
        {
            // The owner argument is ignored, and throwOnError chooses between an exception and
            // null when a name is unknown.
            var asm = Assembly.GetAssembly(typeof(BlockElement));
            return asm.GetType(typeName, throwOnError);
        }
    }
}
