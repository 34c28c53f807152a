/*
 * Defines a partial class whose constructor passes each new instance to InitializeInstance, while
 * Prepare and the static constructor have empty bodies.
 */
namespace RuntimeSupport
{
	internal partial class RuntimeInitializer
	{
		private static bool initialized;

		/// <summary>
		/// NoInlining keeps calls to Prepare from being inlined into callers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Prepare()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RuntimeInitializer()
		{
			InitializeInstance(this);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static RuntimeInitializer()
		{
		}
	}
}
