/*
 * Partial class whose static Initialize method and static constructor have empty bodies here; each
 * instance constructor passes the new object to FHD6DyXrcfIfvFvov2P.
 */
using System.IO.Abstractions;

namespace ModuleSupport
{
    internal partial class ModuleInitializer
    {
		static bool initialized;

		/// <summary>
		/// NoInlining keeps this method a real call of its own rather than letting the JIT fold it
		/// into its callers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ModuleInitializer ()
		{
			FHD6DyXrcfIfvFvov2P (this);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static ModuleInitializer ()
		{
		}

	}
}
