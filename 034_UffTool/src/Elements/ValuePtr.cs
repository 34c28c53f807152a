/*
 * Reuses the VirtualRealC record and default value, changing only element type and label.
 */
namespace UffTool.Elements
{
    public class ValuePtr : VirtualRealC
    {
        public ValuePtr()
        {
            Type = UffSections.eElementType.ValuePtr;
        }

        public ValuePtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : base(intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
            Type = UffSections.eElementType.ValuePtr;
            // Runs FillData again after Type is replaced, so data packed by the base constructor
            // is rebuilt with this type.
            FillData();
        }

        public override string NodeName
        {
            get
            {
                return "临界数字量"
                ;
            }
        }
    }
}
