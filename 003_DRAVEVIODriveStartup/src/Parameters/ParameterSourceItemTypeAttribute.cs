/*
 * Declares an attribute that carries one Type, read back through ItemType. The constructor stores
 * whatever Type it receives, null included, and nothing outside the constructor can change it.
 */
using System;

namespace DRAVEVIO.DriveStartup.Parameters
{
    /// <summary>
    /// No AttributeUsage is declared, so the System.Attribute defaults apply: any target, one use
    /// per target, inherited.
    /// </summary>
    public class ParameterSourceItemTypeAttribute : Attribute
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ParameterSourceItemTypeAttribute(Type type)
        {
            ItemType = type;
        }
        public Type ItemType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private set; }
    }
}
