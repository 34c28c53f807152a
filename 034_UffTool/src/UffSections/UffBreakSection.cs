/*
 * Represents a section with no data of its own. The constructor tags it as a break-execution
 * section. In the tree display it shows only the section type name, with empty info text.
 */
using System.Runtime.CompilerServices;
using static System.Environment;

using static System.Runtime.CompilerServices.MethodImplOptions;

namespace UffTool.UffSections
{
    public class UffBreakSection : UFFBase
    {
        public UffBreakSection()
        {
            sectionType = eUFFSectionType.UFFSEC_BREAK_EXECUTION;
        }

        public override string NodeName
        {
            [MethodImpl(NoInlining)]
            get
            {
                return (sectionType.ToString());
            }
        }

        public override string NodeInfo
        {
            [MethodImpl(NoInlining)]
            get
            { 
                return ("");
            }
        }

        [MethodImpl(NoInlining)]
        public override UffTreeNode GetNode()
        {
            // The node has no children, unlike sections that attach a detail child.
            return (new UffTreeNode(NodeName, ""));
        }
    }

}
