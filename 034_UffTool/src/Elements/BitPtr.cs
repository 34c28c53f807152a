/*
 * Reuses the VirtualRealC record under the BitPtr type tag; the parameterized constructor retags
 * and reruns FillData because the base constructor has already encoded the VirtualRealC tag.
 */
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
	public class BitPtr : VirtualRealC
	{
		public BitPtr()
		{
			Type = UffSections.eElementType.BitPtr;
		}

		public BitPtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
			: base(intVarMemCr, parIdx, flags, varOffset, defaultVal)
		{
			Type = UffSections.eElementType.BitPtr;
			FillData();
		}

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
