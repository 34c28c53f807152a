/*
 * Each new instance is passed to AttachInstance during construction, and the static Initialize
 * method has an empty body. Every method is marked NoInlining, so the JIT keeps each one a
 * separate call.
 */
namespace Core.Wibu
{
	using System.Runtime.CompilerServices;

	internal partial class ProtectionRuntime
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProtectionRuntime()
		{
			AttachInstance(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ProtectionRuntime()
		{
		}

		private static bool isInitialized;
	}
}
