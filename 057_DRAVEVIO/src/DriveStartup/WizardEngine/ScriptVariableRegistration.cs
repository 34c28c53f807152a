/*
 * Holds the name and type of one script variable, so ResolveScriptVariables can resolve Type and
 * expose it under Name.
 */
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    internal class ScriptVariableRegistration
    {
        internal string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        internal Type Type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
