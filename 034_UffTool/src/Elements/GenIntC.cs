/*
 * A VirtualRealC element that adds only its GenIntC type tag and node name, leaving all field
 * handling to the base class.
 */
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    public class GenIntC : VirtualRealC
    {
        public GenIntC()
        {
            Type = UffSections.eElementType.GenIntC;
        }

        public GenIntC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
            Type = UffSections.eElementType.GenIntC;
            // Type is assigned before FillData, so anything FillData builds from Type carries the
            // GenIntC tag.
            FillData();
        }

        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)LoadString(2192);
            }
        }
        /// <summary>
        /// Returns whatever ol99ukmDA yields for the id; NodeName casts it to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object LoadString(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
