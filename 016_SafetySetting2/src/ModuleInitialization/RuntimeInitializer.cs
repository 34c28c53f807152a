/*
 * Instance construction passes the new object to InitializeInstance, while Initialize and the
 * static constructor have empty bodies; NoInlining keeps each of these from being inlined.
 */
using System.Runtime.CompilerServices;

namespace ModuleInitialization
{
	internal partial class RuntimeInitializer
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeInitializer()
		{
			InitializeInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static RuntimeInitializer()
		{
		}
	}
}
