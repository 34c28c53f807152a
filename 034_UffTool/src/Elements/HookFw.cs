/*
 * Reuses the CScaleFw element with its element type set to HookFw, passing all constructor
 * arguments straight to the base constructor, so only the tree node name differs.
 */
using System;

namespace UffTool.Elements
{
    public class HookFw : CScaleFw
    {
        /// <summary>
        /// Standard
        /// </summary>
        public HookFw() 
            : base(UffSections.eElementType.HookFw)
        {
            // do nothing
        }

        /// <summary>
        /// Custom
        /// </summary>
        public HookFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
            : base(targets, srcParIdx, tgtParIdx, UffSections.eElementType.HookFw)
        {
            // nothing
        }

        public override string NodeName
        {
            get
            {
                // For example, with Targets equal to 3 this returns "HookFw: 3)".
                return this.Type.ToString() + ": " + this.Targets.ToString() + ")";
            }
        }
    }
}
