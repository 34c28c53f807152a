/*
 * Header-only element for the Reset type; Size 2 halfwords means Data is the single header word
 * and NodeInfo stays empty.
 */
namespace UffTool.Elements
{
    public class ResetElem : ElemHeader
    {
        public ResetElem()
        {
            Type = UffSections.eElementType.Reset;
            Size = 2;
            // Size sits in the upper 16 bits: 2 << 16 is 0x20000.
            Data = new uint[] { (uint)Type | (uint)Size << 16 };
        }

        public uint[] Data { get; private set; }
        
        public override string NodeName
        {
            get 
            {
                return "复位存储" ;
            }
        }

        public override string NodeInfo
        {
            get
            {
                return "";
            }
        }
    }
}
