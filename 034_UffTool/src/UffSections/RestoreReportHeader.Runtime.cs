namespace UffTool.UffSections
{
	public partial class RestoreReportHeader
	{
		/// <summary>
		/// The protector's per-instance hook; its body is not in the tree.
		/// </summary>
		internal static void xfkR65xLa6qXENG3QUR(RestoreReportHeader header)
		{
		}
	}
}
