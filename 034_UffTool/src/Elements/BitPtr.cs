using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
	/// <summary>
	/// This class reuses the VirtualRealC record layout and changes only the display name.
	/// </summary>
	public class BitPtr : VirtualRealC
	{
		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StringTable.Get(932);
			}
		}
	}
}
