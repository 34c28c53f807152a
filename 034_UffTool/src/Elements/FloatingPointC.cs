/*
 * A VirtualRealC element that adds only its own FloatingPointC type tag and node name. All field
 * handling, packing and reading stay in the base class.
 */
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    public class FloatingPointC : VirtualRealC
    {
        public FloatingPointC()
        {
            Type = UffSections.eElementType.FloatingPointC;
        }

        public FloatingPointC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
            Type = UffSections.eElementType.FloatingPointC;
            // Type is set after the base constructor and before FillData, so anything FillData
            // derives from Type uses this tag.
            FillData();
        }

        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)LoadString(2156);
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
