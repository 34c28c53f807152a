/*
 * A partial class whose constructor passes each new instance to InitializeInstance; Initialize and
 * the static constructor do nothing.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport
{
	internal partial class RuntimeInitializer
	{
		/// <summary>
		/// NoInlining keeps the JIT from inlining these members, so each stays a distinct call.
		/// </summary>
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

		private static bool initialized;
	}
}
