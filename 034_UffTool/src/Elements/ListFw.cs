/*
 * Reuses CScaleFw's behavior with the ListFw element type in both constructors and names the tree
 * node by its target count, e.g. ListFw(3).
 */
using UffTool.UffSections;

namespace UffTool.Elements
{
    public class ListFw : CScaleFw
    {
        public ListFw()
            : base(eElementType.ListFw)
        {
        }

        public ListFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
            : base(targets, srcParIdx, tgtParIdx, eElementType.ListFw)
        {
        }

        public override string NodeName
        {
            get
            {
                return "ListFw(" + Targets + ")";
            }
        }
    }
}
