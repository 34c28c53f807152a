using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    /// <summary>
    /// A tree node type whose only behaviour of its own is its display name.
    /// </summary>
    public class FloatingPointC : VirtualRealC
    {
        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The name comes from the shared string table at id 2156.
                return (string)LoadString(2156);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object LoadString(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
