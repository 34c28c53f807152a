namespace Core.Wibu
{
	internal partial class ProtectionRuntime
	{
		/// <summary>
		/// Hands the instance to the protection library, which is not in the tree: nothing is
		/// attached and isInitialized stays false, so the protection never counts as running.
		/// </summary>
		private static void AttachInstance(ProtectionRuntime instance)
		{
		}
	}
}
