/*
 * Raw32 variant differing only in element type; the body layout and Size 8 are inherited.
 */
namespace UffTool.Elements
{
    public class Raw16 : Raw32
    {
        public Raw16()
        {
            Type = UffSections.eElementType.Raw16;
        }

        public Raw16(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset)
            : base(intVarMemCr, parIdx, flags, varOffset)
        {
            Type = UffSections.eElementType.Raw16;
            // Rebuilds the header word, which the base constructor packed with the Raw32 type.
            FillData();
        }

        public override string NodeName
        {
            get
            {
                return "16位内存";
            }
        }
    }
}
