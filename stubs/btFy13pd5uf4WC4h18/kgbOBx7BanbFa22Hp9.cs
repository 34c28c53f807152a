// Stand-in for the obfuscator's encrypted-string helper, which is not in the tree (hidden content).
// It decodes nothing and makes up no text: every read of a hidden string throws.
namespace btFy13pd5uf4WC4h18
{
    using System;

    internal static class kgbOBx7BanbFa22Hp9
    {
        internal static object ol99ukmDA(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " is not in the source tree.");
        }
    }
}
