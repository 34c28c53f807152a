/*
 * Holds the saved state of one sequence element (identifier, display name, order, type text, X/Y
 * position and an attached diagram host state) as plain settable properties with no validation or
 * logic.
 */
using System;
 
using System.Runtime.CompilerServices;
namespace Dravevio.NextGenAP.Controls.Io.StateProvider.Entities
{
/// <summary>
/// Runtime serialization of a populated instance also requires DiagramHostState to be serializable,
/// unless that property is null.
/// </summary>
[Serializable()]
    public class SequenceStateElementState
    {
        public string Id
        {
            // NoInlining keeps every accessor a real method call instead of letting the JIT inline
            // it.
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        public string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        /// <summary>
        /// Nothing here enforces uniqueness or range; unset elements all share order 0.
        /// </summary>
        public int Order
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        public string Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        public double Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        public DiagramHostState DiagramHostState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
get;
            [MethodImpl(MethodImplOptions.NoInlining)]
set;
        }

        /// <summary>
        /// Leaves the strings and DiagramHostState null and the numbers zero until callers assign
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public SequenceStateElementState()
        {
        }
    }
}
