/*
 * Internal partial class whose static Initialize method and static constructor are empty. The
 * instance constructor passes the new object to c5A0Jh7xZmkq3LeEy1Q. NoInlining keeps the JIT from
 * inlining these methods.
 */
using System.Runtime.CompilerServices;

namespace ModuleRuntime;

internal partial class ModuleInitializer
{
	private static bool isEnabled;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Initialize()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ModuleInitializer()
	{
		c5A0Jh7xZmkq3LeEy1Q(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static ModuleInitializer()
	{
	}
}
